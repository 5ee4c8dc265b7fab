/*
 * Builds one attendance row in code and returns it as a ViewCell: the left column stacks a green
 * dot, the weekday and the full date, and the right column shows a fixed "Check In / Out" title
 * above the in and out times. All three values come from bindings to CalculatedDate, ActualIn and
 * ActualOut on whatever binding context the cell receives. Every text label asks
 * RobotoCondensedFont for its font family, which depends on the running platform.
 */
using System.Linq;
using System.Net.Http.Headers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObveRia.Pages;
using Newtonsoft.Json;
using ObveRia.Statics;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : TabbedPage
    {
        private sealed class AttendanceCellTemplate
        {
            /// <summary>
            /// Returns a fresh ViewCell typed as object. Nothing is shared between calls, so each
            /// call yields an independent view tree.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // A 16 by 16 box with corner radius 8 draws as a filled circle.
                var statusDot = new BoxView
                {
                    BackgroundColor = Color.FromHex("#00D83A"),
                    CornerRadius = new CornerRadius(8),
                    HeightRequest = 16,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 16
                };

                var lblDayofWeek = new Label
                {
                    StyleId = "lblDayofWeek",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#009528"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = RobotoCondensedFont()
                };
                // The "dddd" format gives only the full weekday name of CalculatedDate, such as
                // "Monday".
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));

                var dayOfWeekStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                // Children are added in order, so the dot sits to the left of the weekday.
                dayOfWeekStack.Children.Add(statusDot);
                dayOfWeekStack.Children.Add(lblDayofWeek);

                var lblAttendanceDay = new Label
                {
                    StyleId = "lblAttendanceDay",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    WidthRequest = 110,
                    FontFamily = RobotoCondensedFont()
                };
                // The same CalculatedDate is shown again as a two-digit day, abbreviated month and
                // four-digit year. WidthRequest 110 keeps that text from pushing into the next
                // column.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dd-MMM-yyyy}"));

                var dayStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                // Grid.Column is an attached property, so it can be set before the grid exists.
                // Without it the stack would default to column 0.
                Grid.SetColumn(dayStack, 0);
                dayStack.Children.Add(dayOfWeekStack);
                dayStack.Children.Add(lblAttendanceDay);

                var lbltitle = new Label
                {
                    StyleId = "lbltitle",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    Text = "Check In / Out",
                    TextColor = Color.Gray,
                    FontFamily = RobotoCondensedFont()
                };

                var lblInTime = new Label
                {
                    StyleId = "lblInTime",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Black,
                    FontFamily = RobotoCondensedFont()
                };
                // "h:mm tt" turns 14:05 into "2:05 PM", with the AM/PM text taken from the current
                // culture.
                lblInTime.SetBinding(Label.TextProperty, new Binding("ActualIn", stringFormat: "{0:h:mm tt}"));

                var inTimeStack = new StackLayout { HorizontalOptions = LayoutOptions.Start };
                inTimeStack.Children.Add(lblInTime);

                var lbldash = new Label
                {
                    StyleId = "lbldash",
                    FontAttributes = FontAttributes.Bold,
                    Text = "-",
                    TextColor = Color.Black
                };

                var dashStack = new StackLayout();
                dashStack.Children.Add(lbldash);

                var lblOutTime = new Label
                {
                    StyleId = "lblOutTime",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Black,
                    FontFamily = RobotoCondensedFont()
                };
                lblOutTime.SetBinding(Label.TextProperty, new Binding("ActualOut", stringFormat: "{0:h:mm tt}"));

                // LayoutOptions.End only pushes the out time right if the horizontal stack has
                // room to spare.
                var outTimeStack = new StackLayout { HorizontalOptions = LayoutOptions.End };
                outTimeStack.Children.Add(lblOutTime);

                var timesStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                timesStack.Children.Add(inTimeStack);
                timesStack.Children.Add(dashStack);
                timesStack.Children.Add(outTimeStack);

                var checkStack = new StackLayout { HorizontalOptions = LayoutOptions.Start };
                // Column 2 is set explicitly; left at 0, this stack would overlap dayStack.
                Grid.SetColumn(checkStack, 2);
                checkStack.Children.Add(lbltitle);
                checkStack.Children.Add(timesStack);

                var grid = new Grid();
                // The star widths total 10, so a 300-wide grid splits into 120, 45 and 135. Column
                // 1 holds nothing and acts as a gap.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
                grid.Children.Add(dayStack);
                grid.Children.Add(checkStack);

                var root = new StackLayout
                {
                    Margin = new Thickness(10, 10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // With AbsoluteLayoutFlags.All, the bounds place root at proportional (0, 0) at
                // full width, and -1 is AbsoluteLayout.AutoSize for the height.
                AbsoluteLayout.SetLayoutBounds(root, new Rectangle(0, 0, 1, -1));
                AbsoluteLayout.SetLayoutFlags(root, AbsoluteLayoutFlags.All);
                root.Children.Add(grid);

                return new ViewCell { View = root };
            }

            /// <summary>
            /// Maps the current platform to the font family string that platform expects. Android
            /// and UWP use a file#family form, and iOS uses the family name.
            /// </summary>
            private static string RobotoCondensedFont()
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return "RobotoCondensed-Regular";
                    case Device.Android:
                        return "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular";
                    case Device.UWP:
                        return "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto";
                    default:
                        // Any other platform gets null, which leaves the label on its default
                        // font.
                        return null;
                }
            }
        }
    }
}
