/*
 * Builds, in code, the row layout for a Telerik list of leave requests. Each row has a round
 * status badge, the employee's name and enroll number, the leave name with its type in brackets,
 * and the leave date, with a thin divider below. The text properties are bound by name to the row
 * item. Most colors come from dynamic resources, but the date color is bound to the item.
 * LoadDataTemplate creates a new, independent set of views on every call and returns them wrapped
 * in a template cell.
 */
using ObveRia.Helpers;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmMultiLeaveList : ContentPage
    {
        /// <summary>
        /// Has no fields and keeps no state between calls, so no controls are shared between rows.
        /// </summary>
        private sealed class LeaveItemTemplate
        {
            /// <summary>
            /// Returns object, which fits the Func&lt;object&gt; delegate that a Xamarin.Forms
            /// DataTemplate accepts. Each call creates a new view tree, so every row gets its own
            /// controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // CornerRadius 21 is half of the 42-unit width and height, which rounds the square
                // button into a circle.
                var statusButton = new RadButton
                {
                    CornerRadius = 21,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    HeightRequest = 42,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 42
                };
                // The binding paths are plain strings resolved against the row's binding context.
                // A missing or misspelled property leaves the default value in place and does not
                // throw.
                statusButton.SetBinding(VisualElement.BackgroundColorProperty, "StatusDisplayColor");
                statusButton.SetBinding(Button.TextProperty, "StatusDisplayText");
                // Dynamic resources are looked up by key in the resource dictionaries and
                // reapplied when that resource changes, so theme colors can update live.
                statusButton.SetDynamicResource(Button.TextColorProperty, "LabelTextWhiteColor");

                var employeeNameLabel = new Label
                {
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center
                };
                // The name uses the larger 14-point size; the other text labels use 12 points.
                employeeNameLabel.SetBinding(Label.TextProperty, "EmployeeName");
                employeeNameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

                var enrollNumberLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                enrollNumberLabel.SetBinding(Label.TextProperty, "EnrollNumber");
                enrollNumberLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightBlueColor");

                var leaveNameLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                leaveNameLabel.SetBinding(Label.TextProperty, "LeaveName");
                leaveNameLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

                // These bracket labels hold fixed text and have no binding. Only their color comes
                // from resources, the same gray as the leave name and type.
                var openBracketLabel = new Label
                {
                    FontSize = 12,
                    Text = "(",
                    VerticalOptions = LayoutOptions.Center
                };
                openBracketLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

                var leaveTypeNameLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                leaveTypeNameLabel.SetBinding(Label.TextProperty, "LeaveTypeName");
                leaveTypeNameLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

                var closeBracketLabel = new Label
                {
                    FontSize = 12,
                    Text = ")",
                    VerticalOptions = LayoutOptions.Center
                };
                closeBracketLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");

                var leaveDateLabel = new Label
                {
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                // The format places a space before a two-digit day, an abbreviated month name and
                // a four-digit year, joined by hyphens. The month name follows the current
                // culture.
                leaveDateLabel.SetBinding(Label.TextProperty, new Binding("LeaveDate", stringFormat: " {0:dd-MMM-yyyy}"));
                // Unlike the other labels, the date's text color is bound to the item, so it can
                // differ from row to row.
                leaveDateLabel.SetBinding(Label.TextColorProperty, "LeaderApproveColor");

                // This horizontal stack has three parts in order: the badge column, a details
                // column that expands to fill the width, and a trailing column pushed to the end.
                var layout_outer = new StackLayout
                {
                    StyleId = "layout_outer",
                    Padding = new Thickness(13, 0, 13, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        new StackLayout
                        {
                            // Wrapping the badge in its own stack lets it hold its requested 42x42
                            // size instead of stretching within the outer horizontal layout.
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                statusButton
                            }
                        },
                        new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                new StackLayout
                                {
                                    // StyleId only names the element and has no visual effect. The
                                    // three vertical stacks below sit side by side with 1 unit of
                                    // spacing.
                                    StyleId = "ListViewLeaveApprove",
                                    Padding = new Thickness(8, 8, 5, 8),
                                    Orientation = StackOrientation.Horizontal,
                                    Spacing = 1,
                                    Children =
                                    {
                                        new StackLayout
                                        {
                                            // Name above enroll number, then leave name, bracketed
                                            // type and date in the following columns, each stacked
                                            // top to bottom.
                                            Orientation = StackOrientation.Vertical,
                                            Children =
                                            {
                                                employeeNameLabel,
                                                enrollNumberLabel
                                            }
                                        },
                                        new StackLayout
                                        {
                                            Orientation = StackOrientation.Vertical,
                                            Children =
                                            {
                                                leaveNameLabel,
                                                openBracketLabel,
                                                leaveTypeNameLabel,
                                                closeBracketLabel
                                            }
                                        },
                                        new StackLayout
                                        {
                                            Orientation = StackOrientation.Vertical,
                                            Children =
                                            {
                                                leaveDateLabel
                                            }
                                        }
                                    }
                                }
                            }
                        },
                        new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.EndAndExpand,
                            Orientation = StackOrientation.Vertical,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            Children =
                            {
                                new Image
                                {
                                    // A 20 by 20 image loaded from the chev.png source and created
                                    // hidden.
                                    HeightRequest = 20,
                                    HorizontalOptions = LayoutOptions.End,
                                    IsVisible = false,
                                    Source = "chev.png",
                                    VerticalOptions = LayoutOptions.CenterAndExpand,
                                    WidthRequest = 20
                                }
                            }
                        }
                    }
                };
                // The row is set as an attached property before the view is added to the grid. Row
                // 0 is the fixed-height content row.
                Grid.SetRow(layout_outer, 0);

                var divider = new BoxView
                {
                    HeightRequest = 0.5
                };
                divider.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightColor");
                // Row 1 is auto-sized, so it takes the divider's 0.5-unit height.
                Grid.SetRow(divider, 1);

                var grid = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition
                        {
                            // An absolute height keeps every row's content area 80 units tall,
                            // however much text the labels hold.
                            Height = new GridLength(80, GridUnitType.Absolute)
                        },
                        new RowDefinition
                        {
                            Height = new GridLength(1, GridUnitType.Auto)
                        }
                    },
                    Children =
                    {
                        layout_outer,
                        divider
                    }
                };

                // The Telerik list needs its rows wrapped in a ListViewTemplateCell, with the grid
                // as the cell's View.
                var cell = new ListViewTemplateCell
                {
                    View = grid
                };
                return cell;
            }
        }
    }
}
