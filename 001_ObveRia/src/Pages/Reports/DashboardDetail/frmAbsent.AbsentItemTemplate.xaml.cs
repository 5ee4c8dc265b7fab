/*
 * Builds, in code, the list cell for one absent day on the frmAbsent page. Each cell is a
 * fixed-height grid. The left column shows the weekday and date from the bound item's
 * CalculatedDate, and the right column shows its Absentstring text. LoadDataTemplate creates every
 * view, registers three labels in a name scope owned by the cell, lays out and styles them, and
 * returns the cell. RobotoCondensedFontFamily supplies the per-platform font name given to each
 * label, and colours come from dynamic resources, so they follow the resource dictionary at
 * runtime.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.Reports.DashboardDetail {
    public partial class frmAbsent : ContentPage {
        private sealed partial class AbsentItemTemplateLoader {
            internal frmAbsent root;
            /// <summary>
            /// Returns a new ViewCell on each call, so every row gets its own views. All bindings
            /// are relative paths, so they resolve against whatever item the row is bound to.
            /// </summary>
            internal object LoadDataTemplate() {
                var vcEmployees = new ViewCell();
                var hgEmployees = new Grid();
                var stkLayoutDoMadeOn = new StackLayout();
                var stkDayOfWeek = new StackLayout();
                var boxDayMarker = new BoxView();
                var lblDayofWeek = new Label();
                var lblAttendanceDay = new Label();
                var stkSeparator = new StackLayout();
                var stackLayoutEmployeeView = new StackLayout();
                var lblfullorhalfabsent = new Label();

                // The scope is attached to the cell, not the page, so each row holds its own copy
                // of the same three names without clashing, and FindByName on a cell returns that
                // row's labels.
                var nameScope = new NameScope();
                NameScope.SetNameScope(vcEmployees, nameScope);
                ((INameScope)nameScope).RegisterName("lblDayofWeek", lblDayofWeek);
                // StyleId gets the element name only when nothing has set it already.
                if (lblDayofWeek.StyleId == null) lblDayofWeek.StyleId = "lblDayofWeek";
                ((INameScope)nameScope).RegisterName("lblAttendanceDay", lblAttendanceDay);
                if (lblAttendanceDay.StyleId == null) lblAttendanceDay.StyleId = "lblAttendanceDay";
                ((INameScope)nameScope).RegisterName("lblfullorhalfabsent", lblfullorhalfabsent);
                if (lblfullorhalfabsent.StyleId == null) lblfullorhalfabsent.StyleId = "lblfullorhalfabsent";

                hgEmployees.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
                // Star widths 4.5, 0.5 and 5 add up to 10, so the columns take 45%, 5% and 50% of
                // the row width. The row itself is a fixed 80 units high.
                hgEmployees.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
                hgEmployees.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
                hgEmployees.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

                Grid.SetColumn(stkLayoutDoMadeOn, 0);
                stkLayoutDoMadeOn.Orientation = StackOrientation.Vertical;
                stkLayoutDoMadeOn.VerticalOptions = LayoutOptions.Center;

                stkDayOfWeek.HorizontalOptions = LayoutOptions.Start;
                stkDayOfWeek.Orientation = StackOrientation.Horizontal;
                stkDayOfWeek.VerticalOptions = LayoutOptions.Center;

                // The background follows the resource key, so changing that resource updates cells
                // already on screen.
                boxDayMarker.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundOrangeColor");
                // A corner radius of 8 on a 16 by 16 box rounds it into a circular day marker.
                boxDayMarker.CornerRadius = new CornerRadius(8);
                boxDayMarker.HeightRequest = 16;
                boxDayMarker.HorizontalOptions = LayoutOptions.Start;
                boxDayMarker.VerticalOptions = LayoutOptions.Center;
                boxDayMarker.WidthRequest = 16;
                stkDayOfWeek.Children.Add(boxDayMarker);

                lblDayofWeek.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                // The dddd format prints the full weekday name in the current culture.
                lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
                lblDayofWeek.SetDynamicResource(Label.TextColorProperty, "LabelTextOrangeColor");
                lblDayofWeek.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblDayofWeek.FontFamily = RobotoCondensedFontFamily();
                stkDayOfWeek.Children.Add(lblDayofWeek);
                stkLayoutDoMadeOn.Children.Add(stkDayOfWeek);

                lblAttendanceDay.FontAttributes = FontAttributes.Bold;
                lblAttendanceDay.FontSize = 17;
                lblAttendanceDay.HorizontalOptions = LayoutOptions.Start;
                // The d-MMM-yyyy format prints the day without a leading zero, the abbreviated
                // month name and a four-digit year, joined by hyphens. The fixed width of 110
                // keeps this text the same width on every row.
                lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
                lblAttendanceDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                lblAttendanceDay.WidthRequest = 110;
                lblAttendanceDay.FontFamily = RobotoCondensedFontFamily();
                stkLayoutDoMadeOn.Children.Add(lblAttendanceDay);
                hgEmployees.Children.Add(stkLayoutDoMadeOn);

                Grid.SetColumn(stkSeparator, 1);
                stkSeparator.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                // This transparent layout only adds a gap between the date block and the absence
                // text.
                stkSeparator.WidthRequest = 80;
                hgEmployees.Children.Add(stkSeparator);

                Grid.SetColumn(stackLayoutEmployeeView, 2);
                stackLayoutEmployeeView.HorizontalOptions = LayoutOptions.CenterAndExpand;
                stackLayoutEmployeeView.VerticalOptions = LayoutOptions.Center;

                lblfullorhalfabsent.FontAttributes = FontAttributes.Bold;
                lblfullorhalfabsent.FontSize = 15;
                // Absentstring is shown as given, with no string format.
                lblfullorhalfabsent.SetBinding(Label.TextProperty, new Binding("Absentstring"));
                lblfullorhalfabsent.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                lblfullorhalfabsent.FontFamily = RobotoCondensedFontFamily();
                stackLayoutEmployeeView.Children.Add(lblfullorhalfabsent);
                hgEmployees.Children.Add(stackLayoutEmployeeView);

                vcEmployees.View = hgEmployees;
                return vcEmployees;
            }

            /// <summary>
            /// The OnPlatform object is returned through its implicit conversion to string, which
            /// picks the entry matching the running platform. On a platform not listed, the result
            /// is the type's default of null, and labels keep their default font.
            /// </summary>
            private static string RobotoCondensedFontFamily() {
                var fontFamily = new OnPlatform<string>();
                fontFamily.Platforms.Add(new On { Platform = new[] { "iOS" }, Value = "RobotoCondensed-Regular" });
                fontFamily.Platforms.Add(new On { Platform = new[] { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" });
                fontFamily.Platforms.Add(new On { Platform = new[] { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" });
                return fontFamily;
            }
        }
    }
}
