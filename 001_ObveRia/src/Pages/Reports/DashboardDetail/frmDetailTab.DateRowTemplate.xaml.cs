/*
 * Builds the visual row for one day entry in a list, entirely in code. The row shows a small teal
 * dot and the weekday name above a bold full date, and both labels are bound to the item's
 * CalculatedDate property. LoadDataTemplate creates a fresh ViewCell and fresh controls on every
 * call, so no row shares controls with another. GetRobotoCondensedFontFamily picks the font name
 * in the form each platform expects.
 */
using System.Timers;
using ObveRia.Pages;
using ObveRia.Services;
using ObveRia.Statics;
using Xamarin.Forms;
using ObveRia.Themes;
using ObveRia.Pages.Reports.DashboardDetail;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmDetailTab : Xamarin.Forms.TabbedPage
    {
        private sealed class AttendanceDayCellTemplate
        {
            internal object LoadDataTemplate()
            {
                var grid = new Grid();
                // The star widths split the grid 4 : 1.5 : 4.5, so column 0 gets 40% of the width.
                // Only column 0 receives content, and the other two columns stay as empty space.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });

                // A corner radius far larger than half the 15-unit size makes the box draw as a
                // circle.
                var dot = new BoxView
                {
                    BackgroundColor = Color.FromHex("#0392AC"),
                    CornerRadius = new CornerRadius(200),
                    HeightRequest = 15d,
                    WidthRequest = 15d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var lblDayofWeek = new Label
                {
                    StyleId = "lblDayofWeek",
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#FFBD71"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = GetRobotoCondensedFontFamily()
                };
                // The binding is resolved against the cell's BindingContext, which is the row's
                // item. The "dddd" format gives the full weekday name, such as Monday.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));

                var dayLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                dayLayout.Children.Add(dot);
                dayLayout.Children.Add(lblDayofWeek);

                var lblAttendanceDay = new Label
                {
                    StyleId = "lblAttendanceDay",
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17d,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.Black,
                    WidthRequest = 110d,
                    FontFamily = GetRobotoCondensedFontFamily()
                };
                // The format gives a two-digit day, an abbreviated month name in the current
                // culture and a four-digit year. The fixed 110-unit width keeps the dates aligned
                // from row to row.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dd-MMM-yyyy}"));

                var dateLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(dateLayout, 0);
                dateLayout.Children.Add(dayLayout);
                dateLayout.Children.Add(lblAttendanceDay);

                grid.Children.Add(dateLayout);

                var rowLayout = new StackLayout
                {
                    Margin = new Thickness(10d, 10d),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // Bounds (0, 0, 1, -1) with these flags place the row at the origin at full parent
                // width, and -1 lets the height size to the content. These attached values are
                // read only when the row's parent is an AbsoluteLayout.
                AbsoluteLayout.SetLayoutBounds(rowLayout, new Rectangle(0d, 0d, 1d, -1d));
                AbsoluteLayout.SetLayoutFlags(rowLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                rowLayout.Children.Add(grid);

                return new ViewCell { View = rowLayout };
            }

            /// <summary>
            /// On a platform other than iOS, Android or UWP this returns null, and the labels keep
            /// their default font.
            /// </summary>
            private static string GetRobotoCondensedFontFamily()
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
                        return null;
                }
            }
        }
    }
}
