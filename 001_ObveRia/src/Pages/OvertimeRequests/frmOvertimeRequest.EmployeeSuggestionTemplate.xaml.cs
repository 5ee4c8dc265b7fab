/*
 * Builds, in code, the cell template used for employee suggestions. Each cell stacks a row over a
 * thin separator; the row holds a 40x40 circular photo beside the name and the enroll number. Item
 * bindings read EmployeeDefaultImage, EmployeeName and EnrollNumber, while the name label also
 * follows the Text of EmployeeListView so that typed characters are emphasised. Colours come from
 * dynamic resources, so they update when those resource entries change.
 */
namespace ObveRia.Pages.OvertimeRequests
{
    using ImageCircle.Forms.Plugin.Abstractions;
    using Telerik.XamarinForms.DataControls.ListView;
    using Telerik.XamarinForms.Input.AutoCompleteView;
    using Telerik.XamarinForms.Primitives;
    using Xamarin.Forms;

    public partial class frmOvertimeRequest: ContentPage
    {
        private DataTemplate CreateEmployeeSuggestionTemplate()
        {
            // The lambda is a factory that runs once for each cell the control creates, so every
            // cell gets its own controls and bindings instead of sharing one view tree.
            return new DataTemplate(() =>
            {
                var cellLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                cellLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

                var rowLayout = new StackLayout
                {
                    Margin = new Thickness(10),
                    Padding = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                var employeeImage = new CircleImage
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 40
                };
                employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircelImageBorderColor");
                // A path-only binding resolves against the cell's BindingContext, which is the
                // suggestion item shown in that cell.
                employeeImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
                rowLayout.Children.Add(employeeImage);

                var textLayout = new StackLayout
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Start
                };

                var nameLabel = new SuggestionItemLabel
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    FontSize = 15
                };
                // An explicit source overrides the item context, so the highlight follows the
                // typed query. For example, typing "an" highlights those characters inside the
                // bound employee name.
                nameLabel.SetBinding(RadHighlightLabel.HighlightTextProperty, new Binding("Text", source: EmployeeListView));
                nameLabel.SetDynamicResource(RadHighlightLabel.HighlightTextColorProperty, "SuggestionItemLabelRedColor");
                nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                // The highlight label renders this unformatted text with the HighlightText
                // occurrences coloured by the resource set above.
                nameLabel.SetBinding(RadHighlightLabel.UnformattedTextProperty, "EmployeeName");
                textLayout.Children.Add(nameLabel);

                var enrollNumberLabel = new Label
                {
                    Padding = new Thickness(0, 0, 0, 0),
                    FontSize = 13,
                    VerticalOptions = LayoutOptions.Center
                };
                enrollNumberLabel.SetBinding(Label.TextProperty, "EnrollNumber");
                enrollNumberLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
                textLayout.Children.Add(enrollNumberLabel);

                rowLayout.Children.Add(textLayout);
                cellLayout.Children.Add(rowLayout);

                // The 10-unit top margin keeps the 1-unit line clear of the row above it.
                var separator = new BoxView
                {
                    Margin = new Thickness(0, 10, 0, 0),
                    HeightRequest = 1
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                cellLayout.Children.Add(separator);

                // Wrapping the layout in ListViewTemplateCell supplies the cell type that the
                // Telerik list view expects a template to produce.
                return new ListViewTemplateCell { View = cellLayout };
            });
        }
    }
}
