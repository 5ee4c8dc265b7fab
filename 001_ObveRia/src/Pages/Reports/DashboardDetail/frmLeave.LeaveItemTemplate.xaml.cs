/*
 * Builds, in code, the row view for one leave entry in a list: a fixed-height cell whose
 * horizontal row holds a three-column grid with the date on the left, a spacer, and the leave text
 * on the right. Each call to LoadDataTemplate creates a fresh view tree, so rows share no
 * controls. Labels bind to the row item's CalculatedDate and Leavestring and take their colours
 * from dynamic resources. CreateFontFamily supplies the per-platform font for each label.
 */
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmLeave : ContentPage
    {
        private sealed partial class LeaveItemTemplateLoader
        {
            internal frmLeave root;
            internal object[] parentValues;
            /// <summary>
            /// Returns a new ViewCell on every call; the labels' bindings resolve against whatever
            /// BindingContext the list assigns to that cell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ViewCell viewCell = new ViewCell
                {
                    Height = 80
                };
                // Attaching a name scope to the cell makes the registered label names resolvable
                // by name lookups within this row only, so repeated rows do not clash on the same
                // names.
                NameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);

                StackLayout rowLayout = new StackLayout
                {
                    Margin = new Thickness(10, 10, 10, 20),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // Position and width are proportional, so the row sits at the top-left and spans
                // the full width; the height of -1 lets the row size itself to its content.
                AbsoluteLayout.SetLayoutBounds(rowLayout, new Rectangle(0, 0, 1, -1));
                AbsoluteLayout.SetLayoutFlags(rowLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                // Star widths split the grid's width in the ratio 4.5 : 0.5 : 5 out of 10. For
                // example, 300 units of width give 135, 15 and 150.
                Grid grid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition
                        {
                            Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("4.5*")
                        },
                        new ColumnDefinition
                        {
                            Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.5*")
                        },
                        new ColumnDefinition
                        {
                            Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("5*")
                        }
                    }
                };

                StackLayout dateLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(dateLayout, 0);

                StackLayout dayLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                // A corner radius of half the 16-unit size turns the box into a round dot.
                BoxView marker = new BoxView
                {
                    CornerRadius = new CornerRadius(8),
                    HeightRequest = 16,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 16
                };
                // Dynamic resources are looked up by key at runtime and follow later changes to
                // that key, so theme colours can be swapped without rebuilding the cell.
                marker.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundYellowColor");
                dayLayout.Children.Add(marker);

                Label lblDayofWeek = new Label
                {
                    StyleId = "lblDayofWeek",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = CreateFontFamily()
                };
                ((INameScope)nameScope).RegisterName("lblDayofWeek", lblDayofWeek);
                // The "dddd" format renders the full weekday name of CalculatedDate. A path that
                // does not match a property on the item leaves the text empty rather than
                // throwing.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
                lblDayofWeek.SetDynamicResource(Label.TextColorProperty, "LabelTextDarkYellowColor");
                dayLayout.Children.Add(lblDayofWeek);
                dateLayout.Children.Add(dayLayout);

                Label lblAttendanceDay = new Label
                {
                    StyleId = "lblAttendanceDay",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 110,
                    FontFamily = CreateFontFamily()
                };
                ((INameScope)nameScope).RegisterName("lblAttendanceDay", lblAttendanceDay);
                // The "d-MMM-yyyy" format gives the day without a leading zero, the abbreviated
                // month name and the four-digit year, joined by hyphens.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
                lblAttendanceDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                dateLayout.Children.Add(lblAttendanceDay);
                grid.Children.Add(dateLayout);

                // Fills the narrow middle column and is kept transparent, so it only separates the
                // date from the leave text.
                StackLayout spacer = new StackLayout
                {
                    WidthRequest = 80
                };
                Grid.SetColumn(spacer, 1);
                spacer.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                grid.Children.Add(spacer);

                StackLayout leaveLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetColumn(leaveLayout, 2);

                Label lblfullorhalfleave = new Label
                {
                    StyleId = "lblfullorhalfleave",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    FontFamily = CreateFontFamily()
                };
                ((INameScope)nameScope).RegisterName("lblfullorhalfleave", lblfullorhalfleave);
                // Shows the item's Leavestring property as it is, with no formatting applied.
                lblfullorhalfleave.SetBinding(Label.TextProperty, new Binding("Leavestring"));
                lblfullorhalfleave.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                leaveLayout.Children.Add(lblfullorhalfleave);
                grid.Children.Add(leaveLayout);

                rowLayout.Children.Add(grid);
                // The horizontal row becomes the cell's whole content; the grid is its only child.
                viewCell.View = rowLayout;
                return viewCell;
            }

            /// <summary>
            /// Called once per label, so each label gets its own OnPlatform instance.
            /// </summary>
            private static string CreateFontFamily()
            {
                OnPlatform<string> fontFamily = new OnPlatform<string>
                {
                    Platforms =
                    {
                        new On
                        {
                            // Each entry maps a runtime platform name to the font reference in the
                            // form that platform expects: a plain font name, a file name with a
                            // font name, or an asset path with a family name.
                            Platform = new List<string> { "iOS" },
                            Value = "RobotoCondensed-Regular"
                        },
                        new On
                        {
                            Platform = new List<string> { "Android" },
                            Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular"
                        },
                        new On
                        {
                            Platform = new List<string> { "UWP" },
                            Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto"
                        }
                    }
                };
                // Returning the OnPlatform as a string uses its implicit conversion, which picks
                // the value for the platform the app is running on.
                return fontFamily;
            }
        }
    }
}
