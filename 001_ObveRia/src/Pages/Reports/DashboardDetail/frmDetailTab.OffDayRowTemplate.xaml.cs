/*
 * Builds in code the list row for one off day: a ViewCell holding a three-column grid, with a dot,
 * the weekday and the full date on the left and the off-day text on the right. LoadDataTemplate
 * creates new controls on each call and binds them to CalculatedDate and OffDaystring on the row's
 * binding context. It also registers the three labels by name on the cell. RobotoCondensedRegular
 * supplies the platform-specific font string that every label uses.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : TabbedPage
    {
        private sealed partial class AttendanceDayTemplate
        {
            internal object LoadDataTemplate()
            {
                // One color shared by the dot and the weekday text, so the two read as a single
                // marker.
                var accentColor = Color.FromRgb(3, 146, 172);

                // A corner radius far larger than the 15-unit sides turns the box into a round
                // dot.
                var dot = new BoxView
                {
                    BackgroundColor = accentColor,
                    CornerRadius = new CornerRadius(200.0),
                    HeightRequest = 15.0,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 15.0
                };

                var lblDayofWeek = new Label
                {
                    StyleId = "lblDayofWeek",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = accentColor,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = RobotoCondensedRegular()
                };
                // The "dddd" format shows the full weekday name of CalculatedDate in the current
                // culture.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));

                var dayOfWeekStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                dayOfWeekStack.Children.Add(dot);
                dayOfWeekStack.Children.Add(lblDayofWeek);

                var lblAttendanceDay = new Label
                {
                    StyleId = "lblAttendanceDay",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17.0,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    WidthRequest = 110.0,
                    FontFamily = RobotoCondensedRegular()
                };
                // The date shows as a two-digit day, an abbreviated month name and a four-digit
                // year, joined by hyphens. The fixed 110-unit width keeps the date column even
                // across rows.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dd-MMM-yyyy}"));

                var dateStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(dateStack, 0);
                dateStack.Children.Add(dayOfWeekStack);
                dateStack.Children.Add(lblAttendanceDay);

                var lbloffday = new Label
                {
                    StyleId = "lbloffday",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15.0,
                    TextColor = Color.Black,
                    FontFamily = RobotoCondensedRegular()
                };
                lbloffday.SetBinding(Label.TextProperty, new Binding("OffDaystring"));

                var offDayStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                // Column 2 is the right-hand column. Column 1 has no content and only leaves a gap
                // between the date and the off-day text.
                Grid.SetColumn(offDayStack, 2);
                offDayStack.Children.Add(lbloffday);

                var grid = new Grid();
                // The star widths add up to 10, so the columns take 40%, 15% and 45% of the row
                // width.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
                // Neither child is given a cell here; each is placed by the Grid.Column value set
                // on it above.
                grid.Children.Add(dateStack);
                grid.Children.Add(offDayStack);

                var rowStack = new StackLayout
                {
                    Margin = new Thickness(10.0, 10.0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // The proportional flags make X, Y and width fractions of the parent (0, 0 and
                // full width). A height of -1 lets the row size itself to its content.
                AbsoluteLayout.SetLayoutBounds(rowStack, new Rectangle(0.0, 0.0, 1.0, -1.0));
                AbsoluteLayout.SetLayoutFlags(rowStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                rowStack.Children.Add(grid);

                var cell = new ViewCell { View = rowStack };

                // Each cell gets its own name scope, so the same three names can exist in every
                // row without clashing. Code can then find the labels by name.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);
                nameScope.RegisterName("lblDayofWeek", lblDayofWeek);
                nameScope.RegisterName("lblAttendanceDay", lblAttendanceDay);
                nameScope.RegisterName("lbloffday", lbloffday);

                return cell;
            }

            /// <summary>
            /// The OnPlatform value is converted to the string for the running platform. A platform
            /// other than the three listed gets no font name.
            /// </summary>
            private static string RobotoCondensedRegular()
            {
                var fontFamily = new OnPlatform<string>();
                fontFamily.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" });
                fontFamily.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" });
                // On UWP the string is the font file path, then "#", then the family name inside
                // that file.
                fontFamily.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" });
                return fontFamily;
            }
        }
    }
}
