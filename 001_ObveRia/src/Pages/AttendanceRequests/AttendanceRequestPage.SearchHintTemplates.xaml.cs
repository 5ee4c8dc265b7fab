/*
 * Builds two code-defined label templates for the attendance request page. One shows a bound count
 * as "+N more", and the other shows a centred "NoEmployee" translation. Both take their text
 * colour from the PrimaryTextColor dynamic resource, so they follow later changes to that
 * resource.
 */
using ObveRia.Helpers;
using Xamarin.Forms;

namespace ObveRia.Pages.AttendanceRequests
{
    public partial class AttendanceRequestPage : ContentPage
    {
        private DataTemplate MoreItemsTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The "." path binds to the item itself, so a bound value of 3 renders as "+3
                // more".
                label.SetBinding(Label.TextProperty, new Binding(".", stringFormat: "+{0} more"));
                label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                return label;
            });
        }

        private DataTemplate NoEmployeeTemplate()
        {
            return new DataTemplate(() =>
            {
                // The translation is fetched each time the template creates a label and is
                // assigned as a fixed string, not bound.
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Text = (string)new TranslateExtension { Text = "NoEmployee" }.ProvideValue(null),
                    VerticalOptions = LayoutOptions.Center
                };
                label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                return label;
            });
        }
    }
}
