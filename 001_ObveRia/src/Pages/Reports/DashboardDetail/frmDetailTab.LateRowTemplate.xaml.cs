/*
 * Builds, in code, the row layout for a list of late attendance entries. Its labels show a
 * weekday, a date, a late-minutes count and in/out times, all bound to the CalculatedDate, Late,
 * ActualIn and ActualOut properties of whatever object becomes the cell's binding context. The
 * nested template's one method creates fresh labels, puts them in a day column and a time column
 * inside a three-column grid, and wraps the grid in a ViewCell. It then gives that cell its own
 * name scope so the labels can be found by name within the cell.
 */
using ObveRia.Services;
using ObveRia.Statics;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : TabbedPage
    {
        /// <summary>
        /// Holds no fields, so every row is built only from what LoadDataTemplate creates on each
        /// call.
        /// </summary>
        private sealed class AttendanceRowTemplate
        {
            /// <summary>
            /// Each call makes new label, layout and cell objects, so no two rows share a view. The
            /// return type is object, but the value is always the ViewCell built at the end.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The same three-entry OnPlatform font block appears in each styled label below,
                // so changing the font means editing every copy.
                var lblDayofWeek = new Label
                {
                    StyleId = "lblDayofWeek",
                    TextColor = Color.FromHex("#9E62D6"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontFamily = new OnPlatform<string>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" }
                        }
                    }
                };
                // The "dddd" format gives the full weekday name in the current culture, for
                // example "Monday". The Binding has no explicit source, so it reads CalculatedDate
                // from the cell's binding context, and the property name is checked only at run
                // time.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));

                var lblAttendanceDay = new Label
                {
                    StyleId = "lblAttendanceDay",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17,
                    HorizontalOptions = LayoutOptions.Start,
                    FontFamily = new OnPlatform<string>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" }
                        }
                    },
                    TextColor = Color.Black,
                    WidthRequest = 110
                };
                // "dd-MMM-yyyy" gives a two-digit day, an abbreviated month and a four-digit year.
                // The fifth of March, for example, renders as "05-Mar-" followed by the year.
                // WidthRequest 110 asks for a fixed width so the date text lines up across rows.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dd-MMM-yyyy}"));

                var lbllatemin = new Label
                {
                    StyleId = "lbllatemin",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Gray,
                    FontFamily = new OnPlatform<string>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" }
                        }
                    }
                };
                // No format is given here, so Late shows as its plain string form. The static
                // "min(s)" label placed next to it in the time column supplies the unit.
                lbllatemin.SetBinding(Label.TextProperty, new Binding("Late"));

                var lblInTime = new Label
                {
                    StyleId = "lblInTime",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Red,
                    FontFamily = new OnPlatform<string>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" }
                        }
                    }
                };
                // "h:mm tt" is a 12-hour clock with no leading zero on the hour plus the AM/PM
                // designator. An in time of 14:30 shows as "2:30 PM", and 9:05 shows as "9:05 AM".
                lblInTime.SetBinding(Label.TextProperty, new Binding("ActualIn", stringFormat: "{0:h:mm tt}"));

                // Fixed separator between the in and out times. It sets no FontFamily or FontSize,
                // so it uses the default font unlike its neighbours.
                var lbldash = new Label
                {
                    StyleId = "lbldash",
                    FontAttributes = FontAttributes.Bold,
                    Text = "-",
                    TextColor = Color.Black
                };

                var lblOutTime = new Label
                {
                    StyleId = "lblOutTime",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Black,
                    FontFamily = new OnPlatform<string>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" },
                            new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" }
                        }
                    }
                };
                // Uses the same 12-hour format as lblInTime, so the two times read as a matching
                // pair around the dash.
                lblOutTime.SetBinding(Label.TextProperty, new Binding("ActualOut", stringFormat: "{0:h:mm tt}"));

                // Stacks a header line (dot plus weekday) above the full date.
                var dayColumn = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    Children = {
                        new StackLayout {
                            // The header line puts a 15x15 BoxView, which CornerRadius 200 rounds
                            // into a circle, to the left of the weekday label.
                            Orientation = StackOrientation.Horizontal,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Start,
                            Children = {
                                new BoxView { CornerRadius = 200, HeightRequest = 15, BackgroundColor = Color.FromHex("#9E62D6"),
                                    WidthRequest = 15, HorizontalOptions = LayoutOptions.Start,
                                    VerticalOptions = LayoutOptions.CenterAndExpand },
                                lblDayofWeek
                            }
                        },
                        lblAttendanceDay
                    }
                };
                // Grid.Column is an attached property, so it can be set before the column is added
                // to the grid below.
                Grid.SetColumn(dayColumn, 0);

                // Puts the late minutes with their unit on the top line and the in–dash–out times
                // on the line below.
                var timeColumn = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Children = {
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = {
                            lbllatemin,
                            new Label { FontAttributes = FontAttributes.Bold, FontSize = 15,
                                Text = "min(s)", TextColor = Color.Gray,
                                FontFamily = new OnPlatform<string>
                                {
                                    Platforms =
                                    {
                                        new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" },
                                        new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" },
                                        new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" }
                                    }
                                }
                            }
                        }},
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = {
                            new StackLayout { Children = { lblInTime } },
                            new StackLayout { Children = { lbldash } },
                            new StackLayout { Children = { lblOutTime } }
                        }}
                    }
                };
                // Column 1 is left empty, so its 1.5-star width acts as a gap between the day and
                // time columns.
                Grid.SetColumn(timeColumn, 2);

                var row = new StackLayout
                {
                    Margin = new Thickness(10, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Children = {
                        new Grid
                        {
                            // The star weights add up to 10, so on a 300-unit wide grid the
                            // columns get 120, 45 and 135 units.
                            ColumnDefinitions = {
                                new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) },
                                new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) }
                            },
                            Children = {
                                dayColumn,
                                timeColumn
                            }
                        }
                    }
                };
                // These attached values take effect only if the row's parent is an AbsoluteLayout.
                // In that case, with flags All, x and y 0 pin it to the top-left, width 1 spans
                // the full parent width, and height -1 (AutoSize) sizes it to its content.
                AbsoluteLayout.SetLayoutBounds(row, new Rectangle(0, 0, 1, -1));
                AbsoluteLayout.SetLayoutFlags(row, AbsoluteLayoutFlags.All);

                // The grid row becomes the cell's single view. The cell's binding context supplies
                // the values for every Binding above.
                var cell = new ViewCell { View = row };

                // Each cell gets its own scope, so the same six names in different rows do not
                // clash.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                // The six names registered here match the labels' StyleId values. Registering a
                // name twice in one scope throws, so each name appears only once.
                nameScope.RegisterName("lblDayofWeek", lblDayofWeek);
                nameScope.RegisterName("lblAttendanceDay", lblAttendanceDay);
                nameScope.RegisterName("lbllatemin", lbllatemin);
                nameScope.RegisterName("lblInTime", lblInTime);
                nameScope.RegisterName("lbldash", lbldash);
                nameScope.RegisterName("lblOutTime", lblOutTime);

                return cell;
            }
        }
    }
}
