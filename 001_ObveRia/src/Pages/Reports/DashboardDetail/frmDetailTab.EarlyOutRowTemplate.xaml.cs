/*
 * Builds the row shown for each early-out entry as a ViewCell, entirely in code. The row holds a
 * three-column star grid: the first column shows the weekday next to an orange dot, with the full
 * date below it. The third column shows the early-out minutes above the in and out times. Nothing
 * is placed in the middle column. Every bound label reads from the cell's binding context, so the
 * row stays empty until a list gives the cell an item. RegisterName records each named label in a
 * name scope attached to the cell, and RobotoCondensedFont supplies the font family for most of
 * the labels.
 */
using System.Collections.Generic;
using ObveRia.Statics;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    /// <summary>
    /// This page is to show the EmployeeDashboard Detail. 
    /// </summary>
    public partial class frmDetailTab : TabbedPage
    {
        private sealed partial class EarlyOutRowTemplateLoader
        {
            /// <summary>
            /// Creates a new cell tree on every call and returns it as an object, so a list can
            /// build one independent row per item.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // A fresh scope for each cell lets every row register the same label names without
                // clashing with other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var rowLayout = new StackLayout
                {
                    Margin = new Thickness(10d, 10d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // With position and width proportional, x and y of 0 pin the row to the top-left
                // corner and a width of 1 spans the full width, while a height of -1 lets the row
                // size itself to its content.
                AbsoluteLayout.SetLayoutBounds(rowLayout, new Rectangle(0d, 0d, 1d, -1d));
                AbsoluteLayout.SetLayoutFlags(rowLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                var grid = new Grid();
                // The stars total 10, so the columns take 40%, 15% and 45% of the width; the 15%
                // column is left empty and acts as a gap.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4d, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5d, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5d, GridUnitType.Star) });

                // Day column
                var dayLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(dayLayout, 0);

                var dayOfWeekLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                // A corner radius far larger than the 15-unit square rounds the box into a dot,
                // which shares its orange colour with the weekday label beside it.
                var dot = new BoxView
                {
                    BackgroundColor = Color.FromHex("#EF6D10"),
                    CornerRadius = new CornerRadius(200d),
                    HeightRequest = 15d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 15d
                };
                dayOfWeekLayout.Children.Add(dot);

                var lblDayofWeek = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#EF6D10"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = RobotoCondensedFont()
                };
                // The "dddd" format shows the full weekday name of CalculatedDate in the current
                // culture, while the label below formats the same property as a date.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
                RegisterName(nameScope, lblDayofWeek, "lblDayofWeek");
                dayOfWeekLayout.Children.Add(lblDayofWeek);
                dayLayout.Children.Add(dayOfWeekLayout);

                var lblAttendanceDay = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17d,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    WidthRequest = 110d,
                    FontFamily = RobotoCondensedFont()
                };
                // The "dd-MMM-yyyy" format gives a two-digit day, an abbreviated month name and a
                // four-digit year joined by dashes; the fixed width of 110 keeps this column's
                // width steady from row to row.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dd-MMM-yyyy}"));
                RegisterName(nameScope, lblAttendanceDay, "lblAttendanceDay");
                dayLayout.Children.Add(lblAttendanceDay);
                grid.Children.Add(dayLayout);

                // Time column
                var timeLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Vertical
                };
                Grid.SetColumn(timeLayout, 2);

                var earlyOutLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var lblearlymin = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15d,
                    TextColor = Color.Gray,
                    FontFamily = RobotoCondensedFont()
                };
                // EarlyOut is shown as plain text without a format, and the fixed "min(s)" label
                // that follows supplies the unit.
                lblearlymin.SetBinding(Label.TextProperty, new Binding("EarlyOut"));
                RegisterName(nameScope, lblearlymin, "lblearlymin");
                earlyOutLayout.Children.Add(lblearlymin);

                var lblMinutes = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15d,
                    Text = "min(s)",
                    TextColor = Color.Gray,
                    FontFamily = RobotoCondensedFont()
                };
                earlyOutLayout.Children.Add(lblMinutes);
                timeLayout.Children.Add(earlyOutLayout);

                var inOutLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var inTimeLayout = new StackLayout();
                var lblInTime = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15d,
                    TextColor = Color.Black,
                    FontFamily = RobotoCondensedFont()
                };
                // If ActualIn is a DateTime, "h:mm tt" gives a 12-hour time without a leading
                // zero, so 14:05 shows as 2:05 PM.
                lblInTime.SetBinding(Label.TextProperty, new Binding("ActualIn", stringFormat: "{0:h:mm tt}"));
                RegisterName(nameScope, lblInTime, "lblInTime");
                inTimeLayout.Children.Add(lblInTime);
                inOutLayout.Children.Add(inTimeLayout);

                var dashLayout = new StackLayout();
                // This is a fixed separator with no binding and no custom font; it is named so it
                // can still be found through the scope.
                var lbldash = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    Text = "-",
                    TextColor = Color.Black
                };
                RegisterName(nameScope, lbldash, "lbldash");
                dashLayout.Children.Add(lbldash);
                inOutLayout.Children.Add(dashLayout);

                var outTimeLayout = new StackLayout();
                var lblOutTime = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15d,
                    TextColor = Color.Red,
                    FontFamily = RobotoCondensedFont()
                };
                // The out time uses the same format as the in time but is drawn in red, while the
                // in time is black.
                lblOutTime.SetBinding(Label.TextProperty, new Binding("ActualOut", stringFormat: "{0:h:mm tt}"));
                RegisterName(nameScope, lblOutTime, "lblOutTime");
                outTimeLayout.Children.Add(lblOutTime);
                inOutLayout.Children.Add(outTimeLayout);

                timeLayout.Children.Add(inOutLayout);
                grid.Children.Add(timeLayout);

                rowLayout.Children.Add(grid);
                // The cell's view is assigned only after the whole tree is built, with the grid as
                // the only child of the row.
                cell.View = rowLayout;
                return cell;
            }

            /// <summary>
            /// Adds the element to the cell's name scope under the given name and reuses that name
            /// as its StyleId.
            /// </summary>
            private static void RegisterName(INameScope nameScope, Element element, string name)
            {
                nameScope.RegisterName(name, element);
                // An existing StyleId is kept, and the name is copied only when none was set.
                if (element.StyleId == null)
                {
                    element.StyleId = name;
                }
            }

            /// <summary>
            /// Builds a new OnPlatform value on each call and turns it into a plain string through
            /// its implicit conversion, which picks the entry for the running platform.
            /// </summary>
            private static string RobotoCondensedFont()
            {
                var font = new OnPlatform<string>();
                font.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "RobotoCondensed-Regular" });
                // On Android the value names the font file followed by "#" and the family inside
                // it.
                font.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" });
                // On UWP the value gives a path under Assets plus the family name after "#".
                font.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" });
                return font;
            }
        }
    }
}
