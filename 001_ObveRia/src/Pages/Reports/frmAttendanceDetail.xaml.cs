/*
 * Shows a month calendar of attendance records from the mobile API, marks each day with colored
 * dots, and lists the chosen day's entries below it. The page builds its calendar, day header and
 * list in code and adds them to a container from its XAML. On appearing it loads the current
 * month. When the user moves to another month, DisplayDateChanged restarts a debounce timer whose
 * expiry calls OnScrollFinished, which clears the list and calls CallCalenderApi. Both loaders
 * turn server rows into Appointment objects whose Color and '#'-separated Detail encode the kind
 * of entry, and SelectedDateChange decodes that pair into the titles listed for a day.
 */
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;

namespace ObveRia.Pages.Reports
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendanceDetail : ContentPage
    {
        /// <summary>
        /// Read once when the page is built and used as the height request of the rounded Frame.
        /// </summary>
        public double deviceheight = Application.Current.MainPage.Height;
        /// <summary>
        /// The calendar and list are created in the constructor rather than declared in XAML.
        /// </summary>
        Telerik.XamarinForms.DataControls.RadListView listView;
        Telerik.XamarinForms.Input.RadCalendar calendar;
        /// <summary>
        /// Server rows for the last loaded month. A request that returns "false" keeps this list,
        /// so the dots are then rebuilt from the previous rows.
        /// </summary>
        List<AttendanceDetail> attendanceList = new List<AttendanceDetail>();
        /// <summary>
        /// Cleared and refilled on every load, and this same instance is assigned to
        /// calendar.AppointmentsSource.
        /// </summary>
        List<Appointment> appList = new List<Appointment> { };
        /// <summary>
        /// Entries for the selected day. Each rebuild swaps in a new instance, so
        /// listView.ItemsSource has to be assigned again afterwards.
        /// </summary>
        List<Appointment> SelectedList = new List<Appointment>();
        /// <summary>
        /// Last parsed response; only its "data" array is read.
        /// </summary>
        JObject objAttendance = new JObject();
        /// <summary>
        /// Shares the calendar's grid cell, so it spins over the calendar while a month loads.
        /// </summary>
        ActivityIndicator calIndicator = new ActivityIndicator();
        /// <summary>
        /// Created on the first display-date change and reused for every later one.
        /// </summary>
        private MyTimer timer;
        Label daylabel;
        /// <summary>
        /// Key of the loaded month: the year, a space, then the month as 1 to 12 with no padding.
        /// It is empty before the first load, so the first comparison never matches.
        /// </summary>
        string tmpDate = "";
        /// <summary>
        /// Runs once scrolling has been idle for the debounce period. When the displayed month is
        /// not the loaded one, it clears the day header and the entry list first, so entries from
        /// the old month are not shown while the new month loads.
        /// </summary>
        public void OnScrollFinished()
        {
            try
            {
                var shownDate = calendar.DisplayDate;
                // If the calendar was scrolled back to the month already loaded, nothing is
                // reloaded and the current day list stays.
                if (tmpDate == shownDate.Year.ToString() + " " + shownDate.Month.ToString())
                {
                    return;
                }

            daylabel.Text = "";
            // Clear empties the list that listView still holds, then a fresh instance is bound so
            // no entries from the old month remain visible.
            SelectedList.Clear();
            SelectedList = new List<Appointment>();
                listView.ItemsSource = SelectedList;
                // CallCalenderApi checks the month key again and updates tmpDate before it sends
                // its request.
                CallCalenderApi();
            }
            catch (Exception ex)
            {
            }
        }


        public frmAttendanceDetail()
        {

            InitializeComponent();


            // Cell colors come from App.isDarkMode when the page is built, so a theme change needs
            // a new page.
            calendar = new RadCalendar();

            Color otherMonthCellColor = Color.FromHex("#F5F5F5");

            if (App.isDarkMode)
            {
                otherMonthCellColor = Color.FromHex("#2E3A59");
            }
            calendar.OtherMonthCellStyle = new CalendarCellStyle
            {
                BackgroundColor = otherMonthCellColor
            };

            Color dayBGC = Color.White;
            Color dayTC = Color.Black;
            Color titleBGC = Color.White;
            Color titleTC = Color.Black;
            Color daynameBGC = Color.White;
            Color daynameTC = Color.Black;

            if (App.isDarkMode)
            {
                dayBGC = Color.FromHex("#151A30");
                dayTC = Color.White;
                titleBGC = Color.FromHex("#151A30");
                titleTC = Color.White;
                daynameBGC = Color.FromHex("#151A30");
                daynameTC = Color.White;
                
            }

            calendar.DayCellStyle = new CalendarCellStyle
            {
                BackgroundColor = dayBGC,
                TextColor = dayTC,

            };

            calendar.TitleCellStyle = new CalendarCellStyle
            {
                BackgroundColor = titleBGC,
                TextColor = titleTC,
            };

            calendar.DayNameCellStyle = new CalendarCellStyle
            {
                BackgroundColor = daynameBGC,
                TextColor = daynameTC,
            };

            // These keys must exist in the application resources, or the indexer throws
            // KeyNotFoundException and the page cannot be built.
            calendar.GridLinesColor = (Color)Application.Current.Resources["CalendaGirdLineColor"];
            calendar.TodayCellStyle = new CalendarCellStyle
            {
                BorderColor = (Color)Application.Current.Resources["BorderGrayColor"],
                BorderThickness = 1.4,
            };
            calendar.SelectedCellStyle = new CalendarCellStyle
            {
                BorderColor = (Color)Application.Current.Resources["BorderLightBlueColor"],
                BorderThickness = 1.4,
            };
            // Up to 20 small circles per day cell, laid out in a centred horizontal row, one per
            // Appointment on that date.
            calendar.AppointmentsStyle = new CalendarAppointmentsStyle
            {
                DisplayMode = AppointmentDisplayMode.Default,
                Padding = new Thickness(5, 25, 5, 5),
                MaxCount = 20,
                Spacing = 3,
                ShapesHorizontalLocation = HorizontalLocation.Center,
                ShapesVerticalLocation = VerticalLocation.Center,
                ShapesOrientation = Telerik.XamarinForms.Common.Orientation.Horizontal,
                ShapeSize = new Size(4, 4),
                ShapeType = CalendarAppointmentShapeType.Circle,
            };

         // SelectionChanged fills the day list. DisplayDateChanged only restarts the debounce
         // timer.
         calendar.SelectionChanged += SelectedDateChange;
            calendar.DisplayDateChanged += DisplayDateChanged;

            


            // Three rows: calendar (5 star), day header sized to its content, and list (3.5 star).
            // The calendar gets 5/8.5 of the height left after the header.
            Grid contentLayout = new Grid
            {

                RowDefinitions =
                {
                     new RowDefinition
                     {
                        Height = new GridLength(5, GridUnitType.Star)
                     },

                    new RowDefinition
                    {
                        Height = new GridLength(0.5, GridUnitType.Auto)
                    },

                    new RowDefinition
                    {
                      Height = new GridLength(3.5, GridUnitType.Star)
                    },
                }
            };

            Frame content = new Frame()
           {
                Padding = new Thickness(0, 0, 0, 80),
                Margin = new Thickness(0, 20, 0, -80),
                HeightRequest = deviceheight,
                CornerRadius = 30,

            };


            if (App.isDarkMode)
            {
                contentLayout.BackgroundColor = Color.FromHex("#151A30");
            }
            else
                contentLayout.BackgroundColor = Color.White;

            contentLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            // Holds only daylabel, whose text is set when a date is selected.
            Grid dayGrid = new Grid()
            {
                Padding = new Thickness(16,5,0,3),
            };

            Color labelTextColor = Color.Black;

            if(App.isDarkMode)
            {
                labelTextColor = Color.White;
            }
            daylabel = new Label
            {
                TextColor = labelTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            // Font sizes are set per platform; any other platform keeps the default size.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    daylabel.FontSize = 18;
                    break;
                case Device.Android:
                    daylabel.FontSize = 20;
                    break;
                case Device.UWP:
                    daylabel.FontSize = 18;
                    break;
            }
            dayGrid.Children.Add(daylabel);

            // The same style is used for normal, selected and pressed items, so tapping a row
            // changes nothing visually.
            var itemStyle = new Telerik.XamarinForms.DataControls.ListView.ListViewItemStyle();
            itemStyle.BackgroundColor = Color.Transparent;
            itemStyle.BorderWidth = 0;

            // Replaced by the theme color at the end of the constructor.
            BackgroundColor = Color.Transparent;

            Telerik.XamarinForms.DataControls.ListView.ListViewLinearLayout linearLayout = new Telerik.XamarinForms.DataControls.ListView.ListViewLinearLayout();
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    linearLayout.VerticalItemSpacing = 10;
                    break;
                case Device.Android:
                    linearLayout.VerticalItemSpacing = 10;
                    break;
                case Device.UWP:
                    linearLayout.VerticalItemSpacing = 2;
                    break;
            }

            listView = new Telerik.XamarinForms.DataControls.RadListView
            {
                ItemsSource = SelectedList,
                LayoutDefinition = linearLayout,
                ItemStyle = itemStyle,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectedItemStyle = itemStyle,
                PressedItemStyle = itemStyle,              

                ItemTemplate = new DataTemplate(() =>
                {

                    // Each row shows a color dot, the entry title, and start and end labels under
                    // the title.
                    Grid mainGrid = new Grid
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(16, 0, 16, 0),
                        BackgroundColor = Color.Transparent
                    };

                    // Two fixed rows (30 for the title, 20 for the times). Column 0 holds the dot
                    // and column 1 the text.
                    Grid cellLayout = new Grid
                    {

                        VerticalOptions = LayoutOptions.FillAndExpand,
                        ColumnSpacing = 0,

                        RowDefinitions =
                        {
                            new RowDefinition
                            {
                                Height = new GridLength(30)
                            },
    
                        new RowDefinition
                        {
                          Height = new GridLength(20)
                        },
                    },
                        ColumnDefinitions =
                    {
                         new ColumnDefinition
                        {
                          Width = GridLength.Auto
                        },

                        new ColumnDefinition
                        {
                          Width = GridLength.Auto
                        },

                    },
                    };

                    BoxView view = new BoxView()
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 0, 0, 0),
                        HeightRequest = 20,
                        WidthRequest = 20,
                        CornerRadius = 10
                    };
                    // The dot takes the appointment's Color, the same value that marks the kind of
                    // entry.
                    view.SetBinding(BoxView.BackgroundColorProperty, new Binding("Color"));




                    cellLayout.Children.Add(view, 0, 0);

                    Grid titleGrid = new Grid
                    {
                        BackgroundColor = Color.Transparent,
                        Padding = new Thickness(8, 0, 0, 0),
                        VerticalOptions = LayoutOptions.Center,
                        ColumnDefinitions =
                        {
                            new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Star)
                            },

                            new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Auto)
                            },
                        },
                    };

                    Color titleTextColor2 = Color.Black;
                    if (App.isDarkMode)
                    {
                        titleTextColor2 = Color.White;
                    }
                    Label titleName = new Label
                    {
                        TextColor = titleTextColor2,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                    };
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            titleName.FontSize = 12;
                            break;
                        case Device.Android:
                            titleName.FontSize = 14;
                            break;
                        case Device.UWP:
                            titleName.FontSize = 14;
                            break;
                    }

                    // The title is the text chosen by SelectedDateChange, such as "Late" or "Leave
                    // ( Half Day )".
                    titleName.SetBinding(Label.TextProperty, new Binding("Title"));


                    titleGrid
                            .Children
                             .Add(
                                     titleName,
                                     0, 0
                                     );

                    // The negative top padding pulls the time labels up toward the title.
                    StackLayout detailStackLayout = new StackLayout
                    {
                        IsVisible = true,
                        Padding = new Thickness(8, -5, 0, 0),
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.Start,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                    };

                    Color nameTextColor = Color.FromHex("#737373");

                    Label appStartTime = new Label
                    {
                        TextColor = nameTextColor,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        WidthRequest = 150,
                    };

                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            appStartTime.FontSize = 8;
                            break;
                        case Device.Android:
                            appStartTime.FontSize = 10;
                            break;
                        case Device.UWP:
                            appStartTime.FontSize = 8;
                            break;
                    }


                    // Bindings go by property name, and a name the item lacks leaves the label
                    // empty without an error.
                    appStartTime.SetBinding(Label.TextProperty, new Binding("StartTimeString"));

                    Label appEndTime = new Label
                    {
                        TextColor = nameTextColor,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        WidthRequest = 150,

                    };
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            appEndTime.FontSize = 8;
                            break;
                        case Device.Android:
                            appEndTime.FontSize = 10;
                            break;
                        case Device.UWP:
                            appEndTime.FontSize = 8;
                            break;
                    }


                    appEndTime.SetBinding(Label.TextProperty, new Binding("EndTimeString"));


                    detailStackLayout.Children.Add(appStartTime);
                    detailStackLayout.Children.Add(appEndTime);


                    // Title in row 0 and times in row 1 of column 1, beside the dot in column 0.
                    cellLayout.Children.Add(titleGrid, 1, 0);

                    cellLayout.Children.Add(detailStackLayout, 1, 1);

                    mainGrid.Children.Add(cellLayout);
                    var Cell11 = new Telerik.XamarinForms.DataControls.ListView.ListViewTemplateCell { View = mainGrid };

                    return Cell11;
                })


            };
            calIndicator.Color = Color.Gray;
            calIndicator.Opacity = 0.5;
            calIndicator.IsRunning = false;
            calIndicator.HorizontalOptions = LayoutOptions.Center;
            calIndicator.VerticalOptions = LayoutOptions.Center;
            calIndicator.WidthRequest = 50;
            calIndicator.HeightRequest = 50;

            // The calendar and indicator are both placed in row 0, so the indicator draws over the
            // calendar.
            contentLayout.Children.Add(calendar, 0, 0);
            contentLayout.Children.Add(calIndicator, 0, 0);
            contentLayout.Children.Add(dayGrid, 0, 1);
            contentLayout.Children.Add(listView, 0, 2);

            // attendance_canlendar is declared in the page's XAML.
            attendance_canlendar.Children.Add(contentLayout);

            // The page background behind the grid follows the theme.
            if (App.isDarkMode)
            {
                BackgroundColor = Color.FromHex("#000000");
            }
            else
            {
                BackgroundColor = Color.FromHex("#063AB5");

            }
        }


        /// <summary>
        /// Runs every time the page appears and always loads the current month, whatever month the
        /// calendar shows, then resets tmpDate to match.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            

            // The load runs on the main thread, where the calendar, indicator and list can be
            // updated after the await.
            Device.BeginInvokeOnMainThread(async () =>
            {


                try
                {
                    calIndicator.IsRunning = true;
                    JObject objCurrentMonth = new JObject();
                    // The server gets today's date as yyyy-MM-dd under CurrentMonth.
                    objCurrentMonth.Add("CurrentMonth", DateTime.Now.ToString("yyyy-MM-dd"));

                    Dictionary<string, string> paramList = new Dictionary<string, string>();

                    string data = await HttpGlobalFunction.HttpPostMobileApi("FrmAttendanceDetail", "GetfrmAttendanceDetailList", objCurrentMonth, true, paramList);



                    // "false" is the failure result; in that case the rows from the earlier load
                    // are reused.
                    if (data != "false")
                    {
                        objAttendance = JObject.Parse(data);
                        // If the response has no "data" key, ToString on null throws, and the
                        // outer catch ends the load without updating the calendar.
                        List<AttendanceDetail> AttendanceDetailList = JsonConvert.DeserializeObject<List<AttendanceDetail>>(objAttendance["data"].ToString());

                        attendanceList = AttendanceDetailList;

                    }

                    appList.Clear();

                    // Color plus Detail is the only record of an entry's kind, and
                    // SelectedDateChange parses these exact formats. For example, InTime "09:00"
                    // and OutTime "18:00" give Green with Detail "Attendance#09:00#18:00".
                    foreach (var item in attendanceList)
                    {
                        if (item.AttendanceDay != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Green, item.CalculatedDate.Value, item.CalculatedDate.Value, "Attendance" + "#" + item.InTime + "#" + item.OutTime, false, "", ""));
                        }

                        if (item.Absent != 0)
                        {
                            // Absent 0.5 gives Detail "0.5#Absent", which SelectedDateChange shows
                            // as "Absent ( Half Day )".
                            appList.Add(new Appointment(string.Empty, Color.Red, item.CalculatedDate.Value, item.CalculatedDate.Value, item.Absent.ToString() + "#Absent", false, "", ""));
                            
                        }

                        if (item.Late != 0)
                        {
                            // This entry is dated by AttDate inside its own try. A null AttDate
                            // makes .Value throw, and only this entry is skipped. A null
                            // CalculatedDate elsewhere ends the whole loop.
                            try
                            {
                                // Only the part after '#' is read back for Late entries.
                                appList.Add(new Appointment(string.Empty, Color.Red, item.AttDate.Value, item.AttDate.Value, item.Absent.ToString() + "#Late", false, "", ""));
                            }
                            catch (Exception ex)
                            {

                            }
                        }

                        // On duty shares Green with attendance. A Detail of "OnDuty" with no '#'
                        // is what tells the two apart.
                        if (item.OnDuty != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Green, item.CalculatedDate.Value, item.CalculatedDate.Value, "OnDuty", false, "", ""));
                        }

                        if (item.EarlyOut != 0)
                        {
                            // The early-out number is stored but never parsed; any Orange entry is
                            // titled "Early Out".
                            appList.Add(new Appointment(string.Empty, Color.Orange, item.CalculatedDate.Value, item.CalculatedDate.Value, item.EarlyOut.ToString(), false, "", ""));
                        }

                        if (item.LeaveDay != 0)
                        {
                            // Leave 0.5 is shown as a half day, and any other value as a full
                            // leave.
                            appList.Add(new Appointment(string.Empty, Color.Blue, item.CalculatedDate.Value, item.CalculatedDate.Value, item.LeaveDay.ToString(), false, "", ""));
                        }

                        if (item.Holidays == 1 ||item.OffDay == 1)
                        {
                            // Detail holds the Gazette text, which becomes the title. An empty
                            // string is shown as "Off Day".
                            appList.Add(new Appointment(string.Empty, Color.Cyan, item.CalculatedDate.Value, item.CalculatedDate.Value, item.Gazette, false, "", ""));
                        }
                    }

                    calendar.AppointmentsSource = appList;

                    // Marks the current month as loaded, so a debounce that lands on this month
                    // does not fetch it again.
                    tmpDate = DateTime.Now.Year.ToString() + " " + DateTime.Now.Month.ToString();
                    // Selecting today raises SelectionChanged, which fills the list through
                    // SelectedDateChange.
                    calendar.SelectedDate = DateTime.Now;
                    calIndicator.IsRunning = false;
                }
                catch (Exception ex)
                {
                }
            });
        }



        /// <summary>
        /// Rebuilds the day list by scanning every appointment whose start date matches the
        /// selected date and turning its color and Detail into a title. One day can give several
        /// rows, such as Attendance and Late.
        /// </summary>
        private void SelectedDateChange(object sender, EventArgs e)
        {
            SelectedList.Clear();
            SelectedList = new List<Appointment>();
            // SelectedDate is nullable. When it is null, only the clear above happens and neither
            // the header nor the list source is updated.
            var d = calendar.SelectedDate;
            if (d != null)
            {
                // Weekday, month name and day number in the current culture, with no year.
                daylabel.Text = d.Value.ToString("dddd, MMMM d");
                if (calendar.AppointmentsSource != null)
                {
                    foreach (Appointment appItem in calendar.AppointmentsSource)
                    {
                        // Only the date parts are compared, so the time in StartDate does not
                        // matter.
                        if (d.Value.Date == appItem.StartDate.Date)
                        {
                            // The colors are distinct, so each appointment goes through at most
                            // one of the branches below.
                            if (appItem.Color == Color.Orange)
                            {
                                SelectedList.Add(new Appointment("Early Out", appItem.Color, appItem.StartDate, appItem.EndDate, appItem.Detail, false, "", ""));
                            }

                            if (appItem.Color == Color.Cyan)
                            {
                                // Only an empty Detail becomes "Off Day". A null Gazette gives a
                                // null title.
                                SelectedList.Add(new Appointment(appItem.Detail == "" ? "Off Day" : appItem.Detail, appItem.Color, appItem.StartDate, appItem.EndDate, appItem.Detail, false, "", ""));
                            }

                            if (appItem.Color == Color.Blue)
                            {
                                
                                // Detail "0.5" gives "Leave ( Half Day )"; "1" or any other number
                                // gives "Leave".
                                SelectedList.Add(new Appointment(Convert.ToDouble(appItem.Detail) == 0.5 ? "Leave ( Half Day )" : "Leave", appItem.Color, appItem.StartDate, appItem.EndDate, appItem.Detail, false, "", ""));
                            }

                            if (appItem.Color == Color.Green)
                            {
                                // "Attendance#09:00#18:00" splits into three parts, while "OnDuty"
                                // splits into one. The ternaries read tmp[1] and tmp[2], the in
                                // and out times passed as the last two arguments, only for
                                // attendance.
                                string[] tmp = appItem.Detail.Split('#');
                                SelectedList.Add(new Appointment(tmp[0] == "OnDuty" ? "On Duty" : "Attendance", appItem.Color, appItem.StartDate, appItem.EndDate, appItem.Detail, false, tmp[0] == "OnDuty" ? "": tmp[1],tmp[0] == "OnDuty" ? "": tmp[2]));

                            }

                            if (appItem.Color == Color.Red)
                            {
                                // Red details always contain '#' in both loaders: "0.5#Absent"
                                // gives tmp[0] "0.5" and tmp[1] "Absent".
                                string[] tmp = appItem.Detail.Split('#');

                                if (tmp[1] == "Absent")
                                {
                                    SelectedList.Add(new Appointment(Convert.ToDouble(tmp[0]) == 0.5 ? "Absent ( Half Day )" : "Absent", appItem.Color, appItem.StartDate, appItem.EndDate, appItem.Detail, false, "", ""));
                                }

                                if (tmp[1] == "Late")
                                {
                                    SelectedList.Add(new Appointment("Late", appItem.Color, appItem.StartDate, appItem.EndDate, appItem.Detail, false, "", ""));
                                }

                            }
                        }
                    }
                    // The rebuilt list is a new instance, so it must be bound again to appear.
                    listView.ItemsSource = SelectedList;
                }
            }
        }

        /// <summary>
        /// Because this is async void, callers do not wait for it, and its exceptions are caught
        /// here.
        /// </summary>
        private async void CallCalenderApi()
        {
            try
            {
                var calDate = calendar.DisplayDate;
                


                // A second month check, so the method can be called without having checked the
                // month first.
                if (tmpDate != calDate.Year.ToString() + " " + calDate.Month.ToString())
                {
                    // Set before the await, so another call for the same month during the request
                    // returns without sending a second request.
                    tmpDate = calDate.Year.ToString() + " " + calDate.Month.ToString();

                    calIndicator.IsRunning = true;

                    JObject objDateList = new JObject();

                    // A displayed date later than now is clamped. Viewing any later month asks the
                    // server for today's date, while tmpDate still records the displayed month.
                    if (calDate > DateTime.Now)
                    {
                        calDate = DateTime.Now;
                    }

                    objDateList.Add("CurrentMonth", calDate.ToString("yyyy-MM-dd"));

                    Dictionary<string, string> paramList = new Dictionary<string, string>();

                    // Same endpoint and parameters as ContentPage_Appearing; only CurrentMonth
                    // differs.
                    string data = await HttpGlobalFunction.HttpPostMobileApi("FrmAttendanceDetail", "GetfrmAttendanceDetailList", objDateList, true, paramList);



                    if (data != "false")
                    {
                        objAttendance = JObject.Parse(data);
                        List<AttendanceDetail> AttendanceDetailList = JsonConvert.DeserializeObject<List<AttendanceDetail>>(objAttendance["data"].ToString());

                        attendanceList = AttendanceDetailList;

                    }


                    // Same encoding as in ContentPage_Appearing, except that Late is dated by
                    // CalculatedDate and has no separate try, so a null date ends the whole
                    // rebuild.
                    appList.Clear();

                    foreach (var item in attendanceList)
                    {
                        if (item.AttendanceDay != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Green, item.CalculatedDate.Value, item.CalculatedDate.Value, "Attendance" + "#" + item.InTime + "#" + item.OutTime, false, "", ""));
                        }

                        if (item.Absent != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Red, item.CalculatedDate.Value, item.CalculatedDate.Value, item.Absent.ToString() + "#Absent", false, "", ""));
                        }

                        if (item.Late != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Red, item.CalculatedDate.Value, item.CalculatedDate.Value, item.Absent.ToString() + "#Late", false, "", ""));
                        }

                        if (item.OnDuty != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Green, item.CalculatedDate.Value, item.CalculatedDate.Value, "OnDuty", false, "", ""));
                        }

                        if (item.EarlyOut != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Orange, item.CalculatedDate.Value, item.CalculatedDate.Value, item.EarlyOut.ToString(), false, "", ""));
                        }

                        if (item.LeaveDay != 0)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Blue, item.CalculatedDate.Value, item.CalculatedDate.Value, item.LeaveDay.ToString(), false, "", ""));
                        }

                        if (item.Holidays == 1 ||item.OffDay == 1)
                        {
                            appList.Add(new Appointment(string.Empty, Color.Cyan, item.CalculatedDate.Value, item.CalculatedDate.Value, item.Gazette, false, "", ""));
                        }
                    }

                    calIndicator.IsRunning = false;
                    calendar.AppointmentsSource = appList;

                    // Moves the display date one day later within the same month. If the displayed
                    // date is the month's last day, Day + 1 is out of range, the constructor
                    // throws, and the catch below skips the today selection. If this change raises
                    // DisplayDateChanged, the debounce runs again, and OnScrollFinished returns
                    // early because tmpDate already matches.
                    calendar.DisplayDate = new DateTime(calendar.DisplayDate.Year, calendar.DisplayDate.Month, calendar.DisplayDate.Day + 1);

                    // Today is selected only when the loaded month is the current one. For other
                    // months, the list stays empty until a day is tapped.
                    if (tmpDate == DateTime.Now.Year.ToString() + " " + DateTime.Now.Month.ToString())
                    {
                        calendar.SelectedDate = DateTime.Now;
                    }
                }

            }
            catch (Exception ex)
            {

            }



        }

        /// <summary>
        /// Every display-date change stops and restarts the timer, so swiping quickly through
        /// several months loads only the month shown when the swiping stops.
        /// </summary>
        void DisplayDateChanged(object sender, EventArgs e)
        {
            try
            {
                if (timer == null)
                {
                    timer = new MyTimer(TimeSpan.FromMilliseconds(1000), OnScrollFinished, false);
                    timer.Start(); // debounce time
                }
                else
                {

                    timer.Stop();
                    timer.Start(); // reset debounce time
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
