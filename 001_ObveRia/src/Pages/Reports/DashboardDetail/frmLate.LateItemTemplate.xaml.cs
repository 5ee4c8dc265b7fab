/*
 * Builds, in code, the cell for one row of a list: a 3-column grid holding a weekday marker and
 * date, a narrow spacer, and a "Late" value with "min(s)" above the bound in and out times.
 * LoadDataTemplate is the factory, so each call returns a new ViewCell with its own name scope. A
 * local helper registers the named labels in that scope. Text comes from bindings on the row
 * item's CalculatedDate, Late, ActualIn and ActualOut properties, and most colors come from
 * dynamic resources looked up by key.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmLate : ContentPage
    {
        private sealed partial class LateItemTemplateLoader
        {
            internal frmLate root;
            internal object LoadDataTemplate()
            {
                // Each call returns a new OnPlatform<string>. Assigning it to FontFamily converts
                // it to the value for the current runtime platform. Any platform other than the
                // three listed falls back to the unset Default, which leaves the label's default
                // font.
                string RobotoCondensed()
                {
                    var fontFamily = new OnPlatform<string>();
                    fontFamily.Platforms.Add(new On { Platform = new List<string>(1) { "iOS" }, Value = "RobotoCondensed-Regular" });
                    fontFamily.Platforms.Add(new On { Platform = new List<string>(1) { "Android" }, Value = "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" });
                    fontFamily.Platforms.Add(new On { Platform = new List<string>(1) { "UWP" }, Value = "Assets/Fonts/RobotoCondensed-Regular.ttf#Roboto" });
                    return fontFamily;
                }

                // Height asks the hosting list for an 80-unit row for each item built from this
                // template.
                var _getinandout = new ViewCell { Height = 80 };
                INameScope nameScope = new NameScope();
                // The scope is attached to the cell, so the names registered below are unique per
                // row rather than per page. Registering the same name twice in one scope would
                // throw.
                NameScope.SetNameScope(_getinandout, nameScope);

                // This local function captures nameScope, so it only works after the scope above
                // exists. StyleId takes the name only when it has not already been set.
                void Register(string name, Label label)
                {
                    nameScope.RegisterName(name, label);
                    if (label.StyleId == null)
                        label.StyleId = name;
                }

                var _container = new StackLayout
                {
                    Margin = new Thickness(10, 10, 10, 20),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };
                // Position (0,0) and width 1 are proportional, so the container sits top-left at
                // full parent width. Height -1 means auto-size. These attached values matter only
                // when the parent is an AbsoluteLayout.
                AbsoluteLayout.SetLayoutBounds(_container, new Rectangle(0, 0, 1, -1));
                AbsoluteLayout.SetLayoutFlags(_container, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                var _getinandoutgrid = new Grid();
                // Star widths 4.5, 0.5 and 5 add up to 10, so the columns take about 45%, 5% and
                // 50% of the grid width.
                _getinandoutgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
                _getinandoutgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
                _getinandoutgrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

                // Column 0: day marker, weekday and date
                var _dayStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(_dayStack, 0);

                var _weekdayStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };

                var _oDayBoxView = new BoxView
                {
                    CornerRadius = new CornerRadius(8),
                    HeightRequest = 16,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 16
                };
                // A dynamic resource keeps the color in step if the keyed resource changes later.
                // If the key is not found, the property keeps its default.
                _oDayBoxView.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundPurpleColor");
                _weekdayStack.Children.Add(_oDayBoxView);

                var _lblDayofWeek = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontFamily = RobotoCondensed()
                };
                Register("lblDayofWeek", _lblDayofWeek);
                // The "dddd" format shows the full weekday name in the current culture, for
                // example "Tuesday", when CalculatedDate is a DateTime.
                _lblDayofWeek.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
                _lblDayofWeek.SetDynamicResource(Label.TextColorProperty, "LabelTextPurpleColor");
                _weekdayStack.Children.Add(_lblDayofWeek);
                _dayStack.Children.Add(_weekdayStack);

                var _lblAttendanceDay = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 17,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = 110,
                    FontFamily = RobotoCondensed()
                };
                Register("lblAttendanceDay", _lblAttendanceDay);
                // For a DateTime, "d-MMM-yyyy" gives the day with no leading zero, the abbreviated
                // month name and a four-digit year, separated by dashes.
                _lblAttendanceDay.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
                _lblAttendanceDay.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                _dayStack.Children.Add(_lblAttendanceDay);
                _getinandoutgrid.Children.Add(_dayStack);

                // Column 1: spacer
                var _spacer = new StackLayout
                {
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 80
                };
                Grid.SetColumn(_spacer, 1);
                _getinandoutgrid.Children.Add(_spacer);

                // Column 2: minutes late, then clock-in and clock-out
                var _timeStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(_timeStack, 2);

                var _lateStack = new StackLayout { Orientation = StackOrientation.Horizontal };

                var _lbllatemin = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Gray,
                    FontFamily = RobotoCondensed()
                };
                Register("lbllatemin", _lbllatemin);
                // No StringFormat is used, so the label shows the bound Late value's own text. The
                // fixed "min(s)" label placed after it supplies the unit.
                _lbllatemin.SetBinding(Label.TextProperty, new Binding("Late"));
                _lateStack.Children.Add(_lbllatemin);

                var _lblMinutes = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Gray,
                    FontFamily = RobotoCondensed()
                };
                var _translateMinutes = new TranslateExtension { Text = "min(s)" };
                // The markup extension is called directly with no service provider. Its result is
                // cast to string, so any non-string result would throw here. This label is not
                // registered, so FindByName cannot reach it.
                _lblMinutes.Text = (string)((IMarkupExtension)_translateMinutes).ProvideValue(null);
                _lateStack.Children.Add(_lblMinutes);
                _timeStack.Children.Add(_lateStack);

                var _inOutStack = new StackLayout { Orientation = StackOrientation.Horizontal };

                var _inStack = new StackLayout();
                var _lblInTime = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    TextColor = Color.Red,
                    FontFamily = RobotoCondensed()
                };
                Register("lblInTime", _lblInTime);
                // For a DateTime, "h:mm tt" gives a 12-hour time such as "9:05 AM". The AM/PM
                // designator depends on the culture.
                _lblInTime.SetBinding(Label.TextProperty, new Binding("ActualIn", stringFormat: "{0:h:mm tt}"));
                _inStack.Children.Add(_lblInTime);
                _inOutStack.Children.Add(_inStack);

                var _dashStack = new StackLayout();
                var _lbldash = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    Text = "-"
                };
                // The dash is a fixed separator between the in and out times. It is registered so
                // it can be found by name like the bound labels.
                Register("lbldash", _lbldash);
                _lbldash.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                _dashStack.Children.Add(_lbldash);
                _inOutStack.Children.Add(_dashStack);

                var _outStack = new StackLayout();
                var _lblOutTime = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 15,
                    FontFamily = RobotoCondensed()
                };
                Register("lblOutTime", _lblOutTime);
                // The out time uses the same 12-hour format as the in time. Its color comes from
                // the theme resource rather than the fixed red used for the in time.
                _lblOutTime.SetBinding(Label.TextProperty, new Binding("ActualOut", stringFormat: "{0:h:mm tt}"));
                _lblOutTime.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                _outStack.Children.Add(_lblOutTime);
                _inOutStack.Children.Add(_outStack);

                _timeStack.Children.Add(_inOutStack);
                _getinandoutgrid.Children.Add(_timeStack);

                _container.Children.Add(_getinandoutgrid);
                _getinandout.View = _container;
                // The cell is returned as object to match the DataTemplate factory shape. Every
                // call yields an independent view tree.
                return _getinandout;
            }
        }
    }
}
