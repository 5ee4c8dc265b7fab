/*
 * Creates the swipe actions for a DailyTaskView row in code rather than XAML: six translated
 * labels in a right-aligned row, each tap routed to one of the page's existing handlers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView
    {
        /// <summary>
        /// The swipe content of a task row: one tap target per task action, each handing the
        /// row's VisitModel to the page's handler as the tap parameter.
        /// </summary>
        private sealed class ItemSwipeContentTemplateLoader
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because that method reads a handler from
            /// it for every label.
            /// </summary>
            internal DailyTaskView root;

            internal object LoadDataTemplate()
            {
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End };
                layout.Children.Add(Action("CheckIn", root.Check_In_Tapped));
                layout.Children.Add(Action("CheckOut", root.ItemTappedVisitList));
                layout.Children.Add(Action("Doing", root.doing_button_tapped));
                layout.Children.Add(Action("Close", root.close_button_tapped));
                layout.Children.Add(Action("Reschedule", root.rechedule_button_tapped));
                layout.Children.Add(Action("Edit", root.EditEvent));
                return layout;
            }

            static View Action(string key, EventHandler tapped)
            {
                // The key is translated once, when the template loads; ProvideValue is called with
                // no service provider.
                var label = new Label { Text = (string)new Helpers.TranslateExtension { Text = key }.ProvideValue(null), VerticalOptions = LayoutOptions.Center };
                var tap = new TapGestureRecognizer();
                // Binding "." makes CommandParameter the row's item, which each handler receives
                // as the Parameter of its TappedEventArgs.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                tap.Tapped += tapped;
                label.GestureRecognizers.Add(tap);
                return label;
            }
        }
    }
}
