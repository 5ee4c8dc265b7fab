/*
 * Builds the date-specific detail tab page. The constructor reads the saved theme to pick the
 * status-bar style and refill the shared `Base.lstsetcolor` list with light or dark dashboard
 * colours. It then loads the XAML, takes a title from the shared navigation-name list before
 * `manageToolbarTitle` sets the final one, and attaches a `DashBoardViewModel` built from the page
 * and the date string. It also shrinks three layout elements to nothing. `CreateLeaveDayCell`
 * builds, in code, a list row for one leave day, bound to `CalculatedDate` and `Leavestring` and
 * using the platform-specific font from `RobotoCondensedFont`.
 */
using CrossFAB.Controls;
using CrossFAB.Helper;
using ObveRia.Models;
using ObveRia.Models.MobileUserLocationAPIModel;
using ObveRia.SQLite;
using ObveRia.Statics;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = ObveRia.PopUps.MenuItem;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDetailTab : TabbedPage
    {
        /// <summary>
        /// Raw constructor argument; `manageToolbarTitle` compares it with `Constant.strYesterday`
        /// and `Constant.strToday` to choose the title.
        /// </summary>
        private string strSelectedDate = "";
        /// <summary>
        /// The selected date reformatted with `Constant.DateFormatEN`; it stays empty when
        /// `seldate` can't be parsed as a date.
        /// </summary>
        private string strDate = "";
        private string strAction = "";
        private List<leavedetails> listleave = new List<leavedetails>();
        private leavedetails _dateat;
        /// <summary>
        /// Only loads the XAML; it sets no theme colours, title or binding context.
        /// </summary>
        public frmDetailTab()
        {
            InitializeComponent();
        }

        public frmDetailTab(string seldate)
        {
            try
            {
                // The preference defaults to "Light", so a user who never chose a theme takes the
                // light branch.
                if (Preferences.Get("SelectedThemePreference", "Light") == "Light")
                {
                    // DarkContent gives dark status-bar icons, readable on the light theme's
                    // background.
                    Xamarin.CommunityToolkit.Effects.StatusBarEffect.SetStyle(this, Xamarin.CommunityToolkit.Effects.StatusBarStyle.DarkContent);
                    // Cleared first so each new page refills rather than appends to the shared
                    // list. Both branches add the statuses in the same order, so a given position
                    // holds the same status in either theme.
                    Base.lstsetcolor.Clear();
                    Base.lstsetcolor.Add(Constant.DashBoard_Ontime);//OnTime
                    Base.lstsetcolor.Add(Constant.DashBoard_Absent);
                    Base.lstsetcolor.Add(Constant.DashBoard_Late);
                    Base.lstsetcolor.Add(Constant.DashBoard_OD);
                    Base.lstsetcolor.Add(Constant.DashBoard_Leave);
                    Base.lstsetcolor.Add(Constant.DashBoard_Holiday);
                    Base.lstsetcolor.Add(Constant.DashBoard_Weekend);
                    Base.lstsetcolor.Add(Constant.DashBoard_NA);
                    Base.lstsetcolor.Add(Constant.DashBoard_Shortfall);
                    Base.lstsetcolor.Add(Constant.DashBoard_Early);
                    Base.lstsetcolor.Add(Constant.DashBoard_Permission);
                    Base.lstsetcolor.Add(Constant.DashBoard_Toolbarcolor);
                }
                else
                {
                    // LightContent gives light status-bar icons for the dark theme's background.
                    Xamarin.CommunityToolkit.Effects.StatusBarEffect.SetStyle(this, Xamarin.CommunityToolkit.Effects.StatusBarStyle.LightContent);
                    Base.lstsetcolor.Clear();
                    Base.lstsetcolor.Add(Constant.DashBoard_OntimeDarkMode);//OnTimeDark
                    Base.lstsetcolor.Add(Constant.DashBoard_AbsentDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_LateDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_ODDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_LeaveDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_HolidayDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_WeekendDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_NADarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_ShortfallDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_EarlyDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_PermissionDarkMode);
                    Base.lstsetcolor.Add(Constant.DashBoard_Toolbarcolor);
                   
                }
            }
            catch (Exception ex)
            {
            }
            InitializeComponent();
            strSelectedDate = seldate;
            try
            {
                // `Convert.ToDateTime` throws on text that isn't a date, such as a keyword value;
                // the catch then leaves `strDate` empty.
                strDate = Convert.ToDateTime(seldate).ToString(Constant.DateFormatEN);
            }
            catch (Exception ex)
            {
            }
            // Takes the first queued navigation name and removes that string from the shared list,
            // so the next page gets the following entry. On an empty list the title becomes null
            // and nothing is removed.
            if (Base.lstnavigationName != null)
            {
                this.Title = Base.lstnavigationName.FirstOrDefault();
                Base.lstnavigationName.Remove(this.Title);
            }
            // Runs after the navigation name is read, so its title replaces that one.
            manageToolbarTitle();

            // The view model gets this page and the raw date string, not the reformatted
            // `strDate`.
            BindingContext = new DashBoardViewModel(this, seldate);
            // With no proportional flags, bounds of (0,0,0,0) place each of these three elements
            // at the origin with zero width and height, so they take no visible space.
            AbsoluteLayout.SetLayoutFlags(BoxViewVeryLateComing, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(BoxViewVeryLateComing, new Rectangle(0, 0, 0, 0));
            AbsoluteLayout.SetLayoutFlags(BoxViewVeryEarlyLeaving, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(BoxViewVeryEarlyLeaving, new Rectangle(0, 0, 0, 0));
            AbsoluteLayout.SetLayoutFlags(AbsoluteLayoutPermission, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(AbsoluteLayoutPermission, new Rectangle(0, 0, 0, 0));
        }

        private void manageToolbarTitle()
        {
            try
            {
                // For example, `seldate` equal to `Constant.strToday` gives the Today title; a
                // real date string matches neither keyword and gets the Current_Month title.
                if (strSelectedDate == Constant.strYesterday)
                {
                    this.Title = Localize.Yesterday;
                }
                else if (strSelectedDate == Constant.strToday)
                {
                    this.Title = Localize.Today;
                }
                else
                {
                    this.Title = Localize.Current_Month;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Font references differ by platform: iOS uses the family name, Android the asset file
        /// followed by "#" and the family, and UWP an asset path followed by "#" and the family.
        /// Other platforms get null, which leaves the default font.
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
                    return null;
            }
        }

        /// <summary>
        /// Builds a fresh row view on each call. Its bindings resolve against the cell's
        /// `BindingContext`, so each item needs `CalculatedDate` and `Leavestring` properties.
        /// </summary>
        private ViewCell CreateLeaveDayCell()
        {
            Color leaveYellow = Color.FromRgb(237, 211, 42);

            // A corner radius far larger than the 15×15 size rounds the box into a dot.
            BoxView dotLeave = new BoxView
            {
                BackgroundColor = leaveYellow,
                CornerRadius = new CornerRadius(200),
                HeightRequest = 15,
                WidthRequest = 15,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            Label lblDayofWeek = new Label
            {
                StyleId = "lblDayofWeek",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = leaveYellow,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontFamily = RobotoCondensedFont()
            };
            // The "dddd" format shows the full weekday name of `CalculatedDate`.
            lblDayofWeek.SetBinding(Label.TextProperty, "CalculatedDate", stringFormat: "{0:dddd}");

            StackLayout stackDay = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            stackDay.Children.Add(dotLeave);
            stackDay.Children.Add(lblDayofWeek);

            Label lblAttendanceDay = new Label
            {
                StyleId = "lblAttendanceDay",
                FontAttributes = FontAttributes.Bold,
                FontSize = 17,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Black,
                WidthRequest = 110,
                FontFamily = RobotoCondensedFont()
            };
            // Shows the date as two-digit day, abbreviated month and four-digit year. The fixed
            // 110 width keeps the date column aligned from row to row.
            lblAttendanceDay.SetBinding(Label.TextProperty, "CalculatedDate", stringFormat: "{0:dd-MMM-yyyy}");

            StackLayout stackDate = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(stackDate, 0);
            stackDate.Children.Add(stackDay);
            stackDate.Children.Add(lblAttendanceDay);

            Label lblfullorhalfleave = new Label
            {
                StyleId = "lblfullorhalfleave",
                FontAttributes = FontAttributes.Bold,
                FontSize = 15,
                TextColor = Color.Black,
                FontFamily = RobotoCondensedFont()
            };
            // Shows `Leavestring` as given, with no format applied.
            lblfullorhalfleave.SetBinding(Label.TextProperty, "Leavestring");

            StackLayout stackLeave = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(stackLeave, 2);
            stackLeave.Children.Add(lblfullorhalfleave);

            Grid gridDay = new Grid();
            // The star widths total 4+1.5+4.5=10, giving 40%, 15% and 45% of the row. Column 1 has
            // no child and acts as a gap.
            gridDay.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
            gridDay.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.5, GridUnitType.Star) });
            gridDay.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.5, GridUnitType.Star) });
            gridDay.Children.Add(stackDate);
            gridDay.Children.Add(stackLeave);

            StackLayout stackRow = new StackLayout
            {
                Margin = new Thickness(10, 10),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Width 1 with `WidthProportional` means full width, and a height of -1 means
            // auto-size; these take effect only inside an `AbsoluteLayout` parent.
            AbsoluteLayout.SetLayoutBounds(stackRow, new Rectangle(0, 0, 1, -1));
            AbsoluteLayout.SetLayoutFlags(stackRow, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            stackRow.Children.Add(gridDay);

            // Each cell owns its own view tree, so rows share no controls.
            return new ViewCell { View = stackRow };
        }

    }
}
