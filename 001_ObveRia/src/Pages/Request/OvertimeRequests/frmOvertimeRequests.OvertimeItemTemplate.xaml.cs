/*
 * Builds, in code, the list-view cell for one overtime request row. The cell is a grid whose first
 * row holds a round status button beside a stack of details, and whose second row holds a thin
 * separator. Text and some colors come from bindings on the row's binding context, and the
 * remaining colors come from dynamic resources looked up by key. The time row and the type row are
 * bound to per-item flags, so each item decides which of them appear.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    public partial class frmOvertimeRequests
    {
        private sealed partial class OvertimeItemTemplateLoader
        {
            /// <summary>
            /// Each call creates and returns a new, unshared tree of controls, and nothing is
            /// cached between calls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ListViewTemplateCell();

                var grid = new Grid();
                grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // Star sizing gives the first row all the height not used by this fixed 0.5-unit
                // row, which holds only the separator.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });

                var outerLayout = new StackLayout
                {
                    StyleId = "layout_outer",
                    Padding = new Thickness(15, 5, 15, 5),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(outerLayout, 0);

                // The name scope is attached to the cell, so "layout_outer" can be looked up by
                // name from the cell. The registered name matches the layout's StyleId.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                ((INameScope)nameScope).RegisterName("layout_outer", outerLayout);

                var statusLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var statusButton = new RadButton
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    HeightRequest = 42,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 42
                };
                statusButton.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
                // A radius of 21 is half of the 42 by 42 size, so the button is drawn as a circle.
                statusButton.SetValue(Button.CornerRadiusProperty, 21);
                statusButton.SetBinding(Button.TextProperty, "StatusDisplayText");
                statusButton.SetDynamicResource(Button.TextColorProperty, "RadButtonPrimaryTextColor");
                statusLayout.Children.Add(statusButton);
                outerLayout.Children.Add(statusLayout);

                var detailsLayout = new StackLayout
                {
                    Padding = new Thickness(8, 8, 5, 8),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 1
                };

                var timesLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // When OTSetting_0 is false, the whole row of approved and actual times is hidden
                // at once.
                timesLayout.SetBinding(VisualElement.IsVisibleProperty, "OTSetting_0");

                var approveFromLabel = new Label
                {
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                };
                approveFromLabel.SetBinding(Label.TextProperty, new Binding("ApproveFromTime", stringFormat: "{0:HH:mm}"));
                approveFromLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                timesLayout.Children.Add(approveFromLabel);

                var approveToLabel = new Label
                {
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The "to " prefix lives in the format, so with an approve-from of 08:00 and an
                // approve-to of 17:00 the row reads "08:00 to 17:00".
                approveToLabel.SetBinding(Label.TextProperty, new Binding("ApproveToTime", stringFormat: "to {0:HH:mm}"));
                approveToLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                timesLayout.Children.Add(approveToLabel);

                var checkInLabel = new Label
                {
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The opening parenthesis here pairs with the closing one in the check-out format.
                // With the dash shown, the two read as "(08:00 - 17:00)".
                checkInLabel.SetBinding(Label.TextProperty, new Binding("CheckInTimestr", stringFormat: "({0:HH:mm}"));
                checkInLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGreenColor");
                timesLayout.Children.Add(checkInLabel);

                var dashLabel = new Label
                {
                    Margin = new Thickness(0),
                    Text = "-"
                };
                // Only the dash is bound to "start". When it is hidden, the check-in and check-out
                // text sit side by side with nothing between them.
                dashLabel.SetBinding(VisualElement.IsVisibleProperty, "start");
                timesLayout.Children.Add(dashLabel);

                var checkOutLabel = new Label
                {
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                checkOutLabel.SetBinding(Label.TextProperty, new Binding("CheckOutTimestr", stringFormat: "{0:HH:mm})"));
                checkOutLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightRedColor");
                timesLayout.Children.Add(checkOutLabel);
                detailsLayout.Children.Add(timesLayout);

                var typeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
                // OTSetting_1 controls the type row separately from the time row, so either row
                // can appear without the other.
                typeLayout.SetBinding(VisualElement.IsVisibleProperty, "OTSetting_1");

                var overtimeTypeLabel = new Label
                {
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center
                };
                overtimeTypeLabel.SetBinding(Label.TextProperty, "OvertimeType");
                overtimeTypeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                typeLayout.Children.Add(overtimeTypeLabel);
                detailsLayout.Children.Add(typeLayout);

                // This empty layout only adds 4 units of vertical space between the type row and
                // the date.
                var spacer = new StackLayout { HeightRequest = 4 };
                detailsLayout.Children.Add(spacer);

                var dateLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var dateLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                // The format adds a leading space, a two-digit day, an abbreviated month name and
                // a four-digit year.
                dateLabel.SetBinding(Label.TextProperty, new Binding("OtFromDate", stringFormat: " {0:dd-MMM-yyyy}"));
                // This text color is bound to an item property rather than a resource key, so each
                // row can color its own date.
                dateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");
                dateLayout.Children.Add(dateLabel);
                detailsLayout.Children.Add(dateLayout);

                outerLayout.Children.Add(detailsLayout);
                grid.Children.Add(outerLayout);

                // The separator asks for 0.1 in height but sits in the fixed 0.5 row.
                var separator = new BoxView { HeightRequest = 0.1 };
                Grid.SetRow(separator, 1);
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
                grid.Children.Add(separator);

                // The view is assigned only once the grid is fully built, and the same cell is
                // returned.
                cell.View = grid;
                return cell;
            }
        }
    }
}
