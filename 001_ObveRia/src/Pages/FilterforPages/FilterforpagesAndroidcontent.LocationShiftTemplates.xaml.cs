/*
 * Builds the item view for filter data templates: a rounded, bordered frame holding a small
 * centered label, wrapped in a stack layout. Both nested template classes reuse this builder and
 * differ only in the binding path that supplies the label text.
 */
using Xamarin.Forms;

namespace ObveRia.Pages.FilterforPages
{
    public partial class FilterforpagesAndroidcontent : ContentView
    {
        private static View CreateFilterItem(string textPath)
        {
            var frame = new Frame
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                CornerRadius = 22f,
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200
            };
            // Background and text colors bind to the item, while the border color follows a
            // dynamic resource, so it updates when the resource dictionary changes at runtime.
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var label = new Label
            {
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // textPath is resolved against each item's binding context, for example "locationname"
            // for location items.
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(Label.TextColorProperty, "TextColor");

            frame.Content = label;

            // The frame's 10-unit margin applies inside this wrapper, so each item requests 44 +
            // 10 + 10 = 64 units of height.
            var layout = new StackLayout();
            layout.Children.Add(frame);
            return layout;
        }

        private sealed partial class LocationItemTemplateLoader
        {
            internal object LoadDataTemplate()
            {
                return CreateFilterItem("locationname");
            }
        }

        private sealed class ShiftNameTemplate
        {
            internal object[] parentValues;
            internal FilterforpagesAndroidcontent root;

            internal object LoadDataTemplate()
            {
                return CreateFilterItem("shiftname");
            }
        }
    }
}
