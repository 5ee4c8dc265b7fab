/*
 * Builds a Xamarin.Forms DataTemplate that draws each item as a fixed-size rounded chip, with its
 * text read from a caller-chosen property path and its colours bound to the item.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests.Filter
{
    public partial class frmClaimFilterAndroidView : ContentView
    {
        private static DataTemplate CreateChipTemplate(string textPath)
        {
            // The factory runs once per templated item, so each item gets its own label, frame and
            // stack.
            return new DataTemplate(() =>
            {
                var chipLabel = new Label
                {
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                chipLabel.SetBinding(Label.TextProperty, textPath);
                chipLabel.SetBinding(Label.TextColorProperty, "TextColor");

                // A corner radius of 22 is half the 44 height, so the ends are fully rounded.
                var chipFrame = new Frame
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(0),
                    CornerRadius = 22,
                    HeightRequest = 44,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 180,
                    Content = chipLabel
                };
                chipFrame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
                // Border colour follows the resource keyed "BorderColor", not the item, and
                // updates when that resource changes.
                chipFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

                var chipStack = new StackLayout();
                chipStack.Children.Add(chipFrame);
                return chipStack;
            });
        }
    }
}
