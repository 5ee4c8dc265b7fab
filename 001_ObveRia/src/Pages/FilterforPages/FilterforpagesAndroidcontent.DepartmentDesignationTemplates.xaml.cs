/*
 * Builds the item templates for department and designation lists in code. Each item is a centered
 * label inside a rounded, fixed-size frame, wrapped in a stack layout. The two factories differ
 * only in the property path the label text binds to.
 */
namespace ObveRia.Pages.FilterforPages
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class FilterforpagesAndroidcontent : global::Xamarin.Forms.ContentView
    {
        private static DataTemplate CreateDepartmentItemTemplate()
        {
            // The lambda runs once per realized item, so every item gets its own label, frame and
            // stack.
            return new DataTemplate(() => CreateItemView("departmentname"));
        }

        private static DataTemplate CreateDesignationItemTemplate()
        {
            return new DataTemplate(() => CreateItemView("designationname"));
        }

        private static View CreateItemView(string textPath)
        {
            var label = new Label
            {
                FontSize = 10d,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(Label.TextColorProperty, "TextColor");

            var frame = new Frame
            {
                Margin = new Thickness(10d),
                Padding = new Thickness(0d),
                CornerRadius = 22f,
                HeightRequest = 44d,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 180d,
                Content = label
            };
            // Binding paths are case-sensitive, so "Backgroundcolor" must match the item's
            // property name exactly.
            frame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
            // The border color is looked up by resource key, not bound to the item, and updates if
            // that resource is replaced.
            frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var stack = new StackLayout();
            stack.Children.Add(frame);
            return stack;
        }
    }
}
