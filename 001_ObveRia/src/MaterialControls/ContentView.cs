using System.Collections.Generic;
using Xamarin.Forms;

namespace ObveRia.MaterialControls
{
    /// <summary>
    /// A ContentView whose gesture recognizers can be bound (GestureRecognizers="{Binding …}"),
    /// e.g. a transparent layer that takes the taps while a list loads.
    /// </summary>
    public class ContentView : Xamarin.Forms.ContentView
    {
        public static readonly BindableProperty GestureRecognizersProperty =
            BindableProperty.Create("GestureRecognizers", typeof(IEnumerable<IGestureRecognizer>), typeof(ContentView), null,
                propertyChanged: (b, o, n) =>
                {
                    var recognizers = ((View)b).GestureRecognizers;
                    recognizers.Clear();
                    if (n is IEnumerable<IGestureRecognizer> items)
                    {
                        foreach (var item in items)
                            recognizers.Add(item);
                    }
                });
    }
}
