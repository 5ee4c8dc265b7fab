/*
 * Builds in code the Telerik list view template cell for one overtime approval row. The cell is a
 * two-row grid: a fixed 80-unit content row and an auto-height row that holds only a thin divider.
 * The content row runs left to right: a round status badge, the employee photo, a stack of name,
 * enroll number, optional time range, optional overtime type and date, and then a hidden chevron.
 * Every shown value is bound to the row's binding context, and most colors are dynamic resources,
 * so theme changes reach existing cells without rebuilding them. The method keeps no state between
 * calls.
 */
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Connectivity;
using ObveRia.Controls;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// Returns a new, unattached cell on every call. Nothing here connects it to a list view,
        /// so the caller decides where the template is used.
        /// </summary>
        private ListViewTemplateCell CreateOvertimeItemCell()
        {
            var cell = new ListViewTemplateCell();

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The grid style is applied only on iOS. Other platforms keep the grid's default look.
            if (Device.RuntimePlatform == Device.iOS)
            {
                object gridStyle;
                // Looks in the page's resources first and then the application's. Because of the
                // short-circuit, a page-level "GridBGColor" wins. If neither has the key, the
                // style stays unset. The cast below throws if the resource is not a Style.
                if (Resources.TryGetValue("GridBGColor", out gridStyle)
                    || (Application.Current != null && Application.Current.Resources.TryGetValue("GridBGColor", out gridStyle)))
                {
                    grid.Style = (Style)gridStyle;
                }
            }

            var outerLayout = new StackLayout
            {
                StyleId = "layout_outer",
                Padding = new Thickness(13, 0, 13, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Puts the whole content layout in row 0, the fixed 80-unit row. Its height does not
            // grow with the text.
            Grid.SetRow(outerLayout, 0);

            // Status badge
            var statusLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // A CornerRadius of 21 is half of the 42×42 size, which turns the button into a
            // circle.
            var statusButton = new RadButton
            {
                CornerRadius = 21,
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 42
            };
            // Each item supplies its own badge color and text. The text color comes from the
            // theme, so it is the same for all rows.
            statusButton.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
            statusButton.SetBinding(Button.TextProperty, "StatusDisplayText");
            statusButton.SetDynamicResource(Button.TextColorProperty, "RadButtonPrimaryTextColor");
            statusLayout.Children.Add(statusButton);
            outerLayout.Children.Add(statusLayout);

            // Employee photo and details
            var itemLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var employeeImage = new CircleImage
            {
                Margin = new Thickness(4, 0, 4, 0),
                BorderThickness = 0f,
                HeightRequest = 42,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 42
            };
            employeeImage.SetDynamicResource(CircleImage.BorderColorProperty, "CircelImageBorderGrayColor");
            // The photo source comes from the item's EmployeeDefaultImage. The border color is
            // themed and the thickness is 0.
            employeeImage.SetBinding(Image.SourceProperty, "EmployeeDefaultImage");
            itemLayout.Children.Add(employeeImage);

            var detailsLayout = new StackLayout
            {
                Padding = new Thickness(8, 8, 5, 8),
                Orientation = StackOrientation.Vertical,
                Spacing = 1
            };

            var nameLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var nameLabel = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "EmployeeName");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            nameLayout.Children.Add(nameLabel);
            var enrollLabel = new Label
            {
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center
            };
            enrollLabel.SetBinding(Label.TextProperty, "EnrollNumber");
            enrollLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextBlueColor");
            nameLayout.Children.Add(enrollLabel);
            detailsLayout.Children.Add(nameLayout);

            var timeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The time range row's visibility is bound to OTSetting_0, so each item decides
            // whether its times show.
            timeLayout.SetBinding(VisualElement.IsVisibleProperty, "OTSetting_0");
            var fromTimeLabel = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center
            };
            // "HH:mm" gives 24-hour time with two digits each. For example, half past five in the
            // afternoon shows as "17:30". The end time below uses the same format.
            fromTimeLabel.SetBinding(Label.TextProperty, new Binding("ApproveFromTime", stringFormat: "{0:HH:mm}"));
            fromTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            timeLayout.Children.Add(fromTimeLabel);
            var toTimeLabel = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center
            };
            toTimeLabel.SetBinding(Label.TextProperty, new Binding("ApproveToTime", stringFormat: "{0:HH:mm}"));
            toTimeLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            timeLayout.Children.Add(toTimeLabel);
            detailsLayout.Children.Add(timeLayout);

            var typeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The overtime type row is shown or hidden by the item's OTSetting_1, independently of
            // the time row.
            typeLayout.SetBinding(VisualElement.IsVisibleProperty, "OTSetting_1");
            var typeLabel = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center
            };
            typeLabel.SetBinding(Label.TextProperty, "OvertimeType");
            typeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            typeLayout.Children.Add(typeLabel);
            detailsLayout.Children.Add(typeLayout);

            var dateLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var dateLabel = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center
            };
            // Formats as day, abbreviated month name and four-digit year, with a leading space in
            // the output. The month abbreviation follows the current culture.
            dateLabel.SetBinding(Label.TextProperty, new Binding("AttendanceFromDate", stringFormat: " {0:dd-MMM-yyyy}"));
            // Unlike the other labels, the date's text color is bound to the item and not taken
            // from a theme resource, so it can differ per row.
            dateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");
            dateLayout.Children.Add(dateLabel);
            detailsLayout.Children.Add(dateLayout);

            itemLayout.Children.Add(detailsLayout);
            outerLayout.Children.Add(itemLayout);

            // Chevron
            var chevronLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The chevron starts hidden, and this method neither binds nor changes its visibility.
            // EndAndExpand on its parent pushes it to the right edge.
            var chevronImage = new Image
            {
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Source = "chev.png",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };
            chevronLayout.Children.Add(chevronImage);
            outerLayout.Children.Add(chevronLayout);

            // The row was set with Grid.SetRow before adding, so the grid places the layout in row
            // 0.
            grid.Children.Add(outerLayout);

            // Divider
            var divider = new BoxView { HeightRequest = 0.5 };
            // The divider sits in the auto-height row, so that row is only as tall as the 0.5-unit
            // divider.
            Grid.SetRow(divider, 1);
            divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            grid.Children.Add(divider);

            // The grid becomes the cell's view. The bindings are resolved once the cell receives
            // an item as its binding context.
            cell.View = grid;
            return cell;
        }
    }
}
