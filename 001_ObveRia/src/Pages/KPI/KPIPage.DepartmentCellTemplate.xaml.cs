/*
 * Builds a Telerik list view cell template that shows one department as a rounded frame holding a
 * centered label inside a grid. Label text, label colour and frame background bind to each item's
 * properties, while the border and grid colours come from resource keys.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace ObveRia.Pages.KPI
{
    public partial class KPIPage : ContentPage
    {
        private static DataTemplate CreateDepartmentTemplate()
        {
            // The factory runs once per cell the list view creates, so each cell gets its own
            // label, frame and grid.
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Binding paths must match the item's property names exactly as written, including
                // case.
                label.SetBinding(Label.TextProperty, "departmentname");
                label.SetBinding(Label.TextColorProperty, "TextColor");

                var frame = new Frame
                {
                    Padding = new Thickness(10, 10, 0, 0),
                    CornerRadius = 22,
                    HasShadow = false,
                    HeightRequest = 42,
                    WidthRequest = 180,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Content = label
                };
                frame.SetBinding(VisualElement.BackgroundColorProperty, "Backgroundcolor");
                // Dynamic resources update when the resource dictionary entry changes, so theme
                // switches recolour existing cells.
                frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

                var grid = new Grid
                {
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                grid.Children.Add(frame);

                return new ListViewTemplateCell { View = grid };
            });
        }
    }
}
