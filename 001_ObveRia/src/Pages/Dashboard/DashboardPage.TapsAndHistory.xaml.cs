/*
 * Runs the dashboard page's tap handlers for the attendance summary tiles, the animations that
 * expand and collapse the transaction panel, and the loading of the current month's attendance
 * history. GetAttendanceHistory fills objDashboardDetail, allRules, the eight counters and
 * DashboardDatas. The tile handlers then pass objDashboardDetail to the detail pages they push.
 * The Down and Firsttime flags track whether the panel is expanded: Pan expands it, the first
 * scroll after expansion collapses it, and TransactionAnimation1 toggles it. LoadStatus keeps a
 * pull-to-refresh from starting a second load while one is running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using System.Globalization;
using System.Net.Http;
using Xamarin.Forms;
using System.Timers;
using Telerik.XamarinForms.PdfViewer;
using Telerik.XamarinForms.Input;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Animations;
using ObveRia.Util;

using Xamarin.Essentials;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Acr.UserDialogs;
using ObveRia.Pages.Announcement;
using ObveRia.Pages.Reports.DashboardDetail;
using ObveRia.Pages.Notification;
using ObveRia.Models.Local;

using Microsoft.AppCenter.Analytics;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.Pages.Splash;


namespace ObveRia.Pages.Dashboard
{
    public partial class DashboardPage : ContentPage
    {
        private async void Attendance_Tapped(object sender, EventArgs e)
        {
            // The flag is set before the await, so a second tap during the push returns here and
            // pushes no second page. It is cleared once PushAsync's task completes.
            if (disableMultiClickAtt == true) return;
            disableMultiClickAtt = true;
            // The detail page gets whatever objDashboardDetail holds at tap time, which is the
            // "objresponse" token that GetAttendanceHistory last stored.
            await Navigation.PushAsync(new frmAttendance("attendance", objDashboardDetail));
            // The subscription is made after the push returns. Any JObject that frmDetailTab sends
            // under the "Object" message replaces objDetailTab.
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickAtt = false;
        }
        private async void Absent_Tapped(object sender, EventArgs e)
        {
            // Same guard, push and subscribe pattern as Attendance_Tapped, with its own flag and
            // the "absent" key.
            if (disableMultiClickAbsent == true) return;
            disableMultiClickAbsent = true;
            await Navigation.PushAsync(new frmAbsent("absent", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickAbsent = false;
        }
        private async void Leave_Tapped(object sender, EventArgs e)
        {
            // Same pattern as Attendance_Tapped, using the "leave" key and its own flag.
            if (disableMultiClickLeave == true) return;
            disableMultiClickLeave = true;
            await Navigation.PushAsync(new frmLeave("leave", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickLeave = false;
        }
        private async void Late_Tapped(object sender, EventArgs e)
        {
            // Same pattern as Attendance_Tapped, using the "late" key and its own flag.
            if (disableMultiClickLate == true) return;
            disableMultiClickLate = true;
            await Navigation.PushAsync(new frmLate("late", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickLate = false;
        }
        private async void EarlyOut_Tapped(object sender, EventArgs e)
        {
            // Same pattern as Attendance_Tapped, using the "earlyout" key and its own flag.
            if (disableMultiClickEarlyOut == true) return;
            disableMultiClickEarlyOut = true;
            await Navigation.PushAsync(new frmEarlyout("earlyout", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickEarlyOut = false;
        }
        private async void OffDay_Tapped(object sender, EventArgs e)
        {
            // Same pattern as Attendance_Tapped, using the "offday" key and its own flag.
            if (disableMultiClickOffDay == true) return;
            disableMultiClickOffDay = true;
            await Navigation.PushAsync(new frmOffDay("offday", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickOffDay = false;
        }
        private async void Overtime_Tapped(object sender, EventArgs e)
        {
            // Same pattern as Attendance_Tapped, using the "overtime" key and its own flag.
            if (disableMultiClickOverTime == true) return;
            disableMultiClickOverTime = true;
            await Navigation.PushAsync(new frmOverTime("overtime", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickOverTime = false;
        }

        private async void PaySlip_Tapped(object sender, EventArgs e)
        {
            // Has no double-tap guard, so quick repeated taps can push more than one list page.
            await Navigation.PushAsync(new AnnouncementListPage());
        }

        async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
           await Navigation.PushAsync(new frmNotification());
        }

        private void ItemScroll_Scrolled(object sender, ScrolledEventArgs e)
        {
            var oldsrolly = e.ScrollY;
           
            // Acts only while the panel is expanded (Down true). The scroll request that follows
            // is started but not awaited.
            if (Down)
            {

                TransactionAnimation();
                ItemScroll.ScrollToAsync(ItemScroll, ScrollToPosition.MakeVisible, false);
               
            }
        }

        /// <summary>
        /// Is attached by Pan on a downward drag, and collapses the panel the first time the list
        /// scrolls below its top after an expansion.
        /// </summary>
        private async void ItemScroll_DisableScroll(object sender, ScrolledEventArgs e)
        {
            // Scrolling stays disabled while the collapse animation runs. It is re-enabled after
            // both animations finish, or right away when no collapse starts.
            ItemScroll.IsEnabled = false;
            // Pan and TransactionAnimation1 set Firsttime to true when expanding, so only the
            // first scroll with ScrollY above 0 after that triggers the collapse below.
            if (Firsttime)
            {
                if (ItemScroll.ScrollY > 0)
                {
                    Firsttime = false;
                    // Removing before adding keeps ItemScroll_Scrolled attached at most once,
                    // because removing a handler that is not attached does nothing.
                    ItemScroll.Scrolled -= ItemScroll_Scrolled;
                    ItemScroll.Scrolled += ItemScroll_Scrolled;
                    imgDown.IsVisible = true;
                    imgUp.IsVisible = false;
                    // Marks the panel as collapsed so that ItemScroll_Scrolled stops reacting and
                    // the next Pan expands it again.
                    Down = false;
                    Firsttime = false;
                    GridData.IsVisible = false;
                    ItemScroll.TranslationY = 0;
                    absstackmain.Margin = new Thickness(0, 0, 0, 0);
                    // The collapsed height adds the hidden stack's height. For example, halfheight
                    // 300 and a stack of 120 give 420, and the frame below moves up by 120 to fill
                    // that space.
                    absstackmain.HeightRequest = halfheight + MainOrHolidayStack.HeightRequest;
                    ItemScroll.ScrollToAsync(ItemScroll, ScrollToPosition.MakeVisible, false);

                    // Both 200 ms animations run in parallel, and scrolling is turned back on only
                    // after both have finished.
                    var _ = await Task.WhenAll(
                        absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight + MainOrHolidayStack.HeightRequest), 200, null),
                        Transactionframe.TranslateTo(0, -MainOrHolidayStack.HeightRequest, 200, null)
                        );

                    ItemScroll.IsEnabled = true;

                }
                else
                {
                    ItemScroll.IsEnabled = true;
                }
            }
            else
            {
                ItemScroll.IsEnabled = true;
            }
        }

        public async void Pan(System.Object sender, PanUpdatedEventArgs e)
        {
            // Only a downward drag (positive TotalY) attaches the collapse-on-scroll handler, and
            // it is removed first so that it stays attached at most once.
            if (e.TotalY > 0)
            {           
               
                ItemScroll.Scrolled -= ItemScroll_DisableScroll;
                ItemScroll.Scrolled += ItemScroll_DisableScroll;
             }

           

            // This part runs on every pan update, in either direction, and resets the panel to the
            // expanded state.
            Firsttime = true;
            imgUp.IsVisible = true;
            imgDown.IsVisible = false;
            GridData.IsVisible = true;
            Down = true;
            absstackmain.Margin = new Thickness(0, 10, 0, 0);
            // Shrinks the stack back to halfheight, undoing the extra MainOrHolidayStack height
            // that the collapse added.
            absstackmain.HeightRequest = halfheight;


            // Moves the frame back to translation 0 while the layout returns to halfheight, both
            // over 200 ms.
            var _ = await Task.WhenAll(
                absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight), 200, null),
                Transactionframe.TranslateTo(0, 0, 200, null)
                );
            // After the expand animation, drops the first gesture recognizer attached to
            // ItemScroll, if it has any.
            if (ItemScroll.GestureRecognizers.Count > 0)
                ItemScroll.GestureRecognizers.RemoveAt(0);
        }


        /// <summary>
        /// Toggles the panel. When expanded it collapses exactly as ItemScroll_DisableScroll does,
        /// otherwise it expands exactly as Pan does, but without touching scroll handlers or
        /// gesture recognizers.
        /// </summary>
        public async void TransactionAnimation1()
        {
            if (Down)
            {
                imgDown.IsVisible = true;
                imgUp.IsVisible = false;
                Down = false;
                Firsttime = false;
                GridData.IsVisible = false;
                absstackmain.Margin = new Thickness(0, 0, 0, 0);
                absstackmain.HeightRequest = halfheight + MainOrHolidayStack.HeightRequest;

                var _ = await Task.WhenAll(
                    absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight + MainOrHolidayStack.HeightRequest), 200, null),
                    Transactionframe.TranslateTo(0, -MainOrHolidayStack.HeightRequest, 200, null)
                    );
            }
            else
            {
                Firsttime = true;
                imgUp.IsVisible = true;
                imgDown.IsVisible = false;
                GridData.IsVisible = true;
                Down = true;
                absstackmain.Margin = new Thickness(0, 10, 0, 0);
                absstackmain.HeightRequest = halfheight;

                var _ = await Task.WhenAll(
                    absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight), 200, null),
                    Transactionframe.TranslateTo(0, 0, 200, null)
                    );
            }

        }


        /// <summary>
        /// Is async void, so callers such as refresh_Refreshing regain control at its first await
        /// and cannot observe its completion. It catches and logs its own exceptions.
        /// </summary>
        private async void GetAttendanceHistory()
        {
            try
            {
                JObject joEmpInfo = new JObject();

                string loginData = GlobalFunctions.PreferencesGetLoginData();

                // Without stored login data the splash page is shown modally and nothing is
                // loaded. This exit leaves LoadStatus and refresh.IsRefreshing as they were.
                if (String.IsNullOrEmpty(loginData))
                {          
                    await Navigation.PushModalAsync(new SplashPage());                    
                    return;
                }
                dynamic userSessionObj = JsonConvert.DeserializeObject<dynamic>(loginData);
                // The request body carries the session's UserID and the month as a four-digit
                // year, a dash and a two-digit month, formatted with the invariant culture so the
                // digits do not depend on device locale.
                joEmpInfo.Add("EmployeeID", (userSessionObj.UserID).ToString());
                joEmpInfo.Add("CurrentMonth", DateTime.Now.Date.ToString("yyyy-MM", CultureInfo.InvariantCulture));

                 string json = await HttpGlobalFunction.HttpPostSharedApi("api", "myattendance", "GetAttendanceHistoryReportForDetail", joEmpInfo, true);
                // A null result or the literal string "false" counts as a failed call. The spinner
                // is stopped and the previous data and tiles are kept.
                if (json == null || json == "false")
                {
                    LoadStatus = false;
                    refresh.IsRefreshing = false;
                    return;
                }

                objDashboard = JObject.Parse(json);
                // Indexing "data" and its children assumes they are present. A missing key leads
                // to an exception that the outer catch logs.
                objDashboardDetail = objDashboard["data"]["objresponse"];
                string rules = objDashboard["data"]["Rule"].ToString();
                string cnt = objDashboard["data"]["AttendanceCount"].ToString();

                try
                {
                    if (rules != null)
                    {
                        // The parsed rules replace the contents of allRules. A parse failure is
                        // only logged, and the counts below still load.
                        ret_rules = JsonConvert.DeserializeObject<List<Rules>>(rules.ToString());

                        allRules.Clear();
                        allRules.AddRange(ret_rules);
                    }
                    else
                    {
                        rulecollection.IsVisible = false;

                    }
                }
                catch (Exception ex)
                {
                    GlobalFunctions.SendToAppCenter(ex);
                  
                }

                dblAttendanceDays = 0;
                dblAbsentDays = 0;
                dblLeaveDays = 0;
                dblLateDays = 0;
                dblEarlyoutDays = 0;
                dblOffDays = 0;
                dblovertimeDays = 0;
                dblpendingDays = 0;

                // Holds the index of the last detail entry; five entries give 4.
                ChildIndex = objDashboardDetail.Count() - 1;

                stkDailyAttendanceList.Children.Clear();

                fframe.Children.Clear();


                // double.Parse uses the current culture, so a count it cannot parse throws, the
                // outer catch logs it, and DashboardDatas is left as it was before this call.
                dblAttendanceDays = double.Parse(objDashboard["data"]["AttendanceCount"].ToString());
                dblAbsentDays = double.Parse(objDashboard["data"]["AbsentCount"].ToString());
                dblLeaveDays = double.Parse(objDashboard["data"]["LeaveCount"].ToString());
                dblLateDays = double.Parse(objDashboard["data"]["LateCount"].ToString());
                dblEarlyoutDays = double.Parse(objDashboard["data"]["EarlyOutCount"].ToString());
                dblOffDays = double.Parse(objDashboard["data"]["OffDayCount"].ToString());
                dblovertimeDays = double.Parse(objDashboard["data"]["OverTimeCount"].ToString());
                dblpendingDays = double.Parse(objDashboard["data"]["AttendancePendingCount"].ToString());



                // Rebuilds the eight tiles in a fixed order, with each ShowCount taken from the
                // matching counter parsed above.
                DashboardDatas.Clear();

                DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Attendance",
                    RuleName = "Attendance",
                    ShowCount = dblAttendanceDays,
                    image = "attendance.png"
                });

                DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Absent",
                    RuleName = "Absent",
                    ShowCount = dblAbsentDays,
                    image = "absentdashboard.png"

                }); DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Leave",
                    RuleName = "Leave",
                    ShowCount = dblLeaveDays,
                    image = "approvedleave.png"
                }); DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Late",
                    RuleName = "Late",
                    ShowCount = dblLateDays,
                    image = "latedashboard.png"
                }); DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Early Out",
                    RuleName = "Early Out",
                    ShowCount = dblEarlyoutDays,
                    image = "earlyout.png"
                }); DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Off Day",
                    RuleName = "Off Day",
                    ShowCount = dblOffDays,
                    image = "offday.png"
                }); DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Overtime",
                    RuleName = "Overtime",
                    ShowCount = dblovertimeDays,
                    image = "overtime.png"
                });
                DashboardDatas.Add(new AttendanceData
                {
                    ShowName = "Pending",
                    RuleName = "Pending",
                    ShowCount = dblpendingDays,
                    image = "pending.png"
                });

                // The tiles are rebuilt first so that CheckCheckedList and then
                // showDashboardDetail work on the fresh DashboardDatas.
                CheckCheckedList();

                showDashboardDetail();


                LoadStatus = false;
                refresh.IsRefreshing = false;

            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
                LoadStatus = false;
                refresh.IsRefreshing = false;
                return;
            }

           

        }

        private void refresh_Refreshing(object sender, EventArgs e)
        {
            try
            {
                // LoadStatus is true while a load is running, so a second pull during it is
                // ignored. GetAttendanceHistory sets it back to false when the request ends or
                // fails.
                if (LoadStatus == true)
                {
                    return;
                }
                LoadStatus = true; 
                // Is not awaited, so this try only catches errors raised before
                // GetAttendanceHistory's first await.
                GetAttendanceHistory();
                var emp_data = Preferences.Get("DashboardCheckValue", "");
               

            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        private async void Pending_Tapped(System.Object sender, System.EventArgs e)
        {
            if (disableMultiClickPending == true) return;
            disableMultiClickPending = true;
            await Navigation.PushAsync(new frmPending("pending", objDashboardDetail));
            MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
            {
                objDetailTab = arg;
            });
            disableMultiClickPending = false;
        }

        /// <summary>
        /// The sender must be a Grid whose BindingContext is a Rules item. Any other sender makes
        /// the push fail with an exception that is logged below.
        /// </summary>
        private async void Rule_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (disableMultiClickRule == true) return;
                disableMultiClickRule = true;
                Rules objDis = (sender as Grid).BindingContext as Rules;
                await Navigation.PushAsync(new frmRuleDeatil("rules", objDashboardDetail, objDis));
                MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                {
                    objDetailTab = arg;
                });
                disableMultiClickRule = false;
            }
            catch (Exception ex)
            {
                disableMultiClickRule = false;
                GlobalFunctions.SendToAppCenter(ex);
            }
            finally { disableMultiClickRule = false; }
        }

        /// <summary>
        /// Loads the supervisor dashboard into the monthly view, records monthly as selected, and
        /// resets the Daily label to the primary text color. The Monthly label's own color is not
        /// changed here.
        /// </summary>
        private void Monthly_Tapped(object sender, EventArgs e)
        {
            try{
                viwMonthlyAtt.LoadSupervisorDashboard();
                isDailySelected = false;
                isMonthlySelected = true;
                Daily.TextColor = (Color)Application.Current.Resources["PrimaryTextColor"];
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
        /// <summary>
        /// Mirror of Monthly_Tapped: loads the daily view, marks daily as selected and resets the
        /// Monthly label's color.
        /// </summary>
        private void Daily_Tapped(object sender, EventArgs e)
        {
            try {
                viwDailyAtt.LoadDailyattendanceSupervisor();
                isDailySelected = true;
                isMonthlySelected = false;
                Monthly.TextColor = (Color)Application.Current.Resources["PrimaryTextColor"];
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        private async void Filter_TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Opens the filter popup, telling it it was opened from "DashboardPage". Any
                // failure is swallowed without logging.
                await PopupNavigation.Instance.PushAsync(new VisitCheckInOut.DailyTaskFilterPopUpPage("DashboardPage"), true);
            }
            catch (Exception)
            {
            }
        }

       
        /// <summary>
        /// Copies stored preferences into the static App settings. A photo setting can be on only
        /// when its matching App capability flag is already on.
        /// </summary>
        void LoadSetting()
        {
            if (App._UseCheckInPhoto)
            {
                // The stored preference defaults to true, so photos stay on until the user has
                // saved false.
                App._UseMobileCheckInOutPhoto = Xamarin.Essentials.Preferences.Get("UseMobileCheckInOutPhoto", true);
            }
            else
            {
                App._UseMobileCheckInOutPhoto = false;
            }

            if (App._UseOTCheckInPhoto)
            {
                App._UseMobileOTCheckInOutPhoto = Xamarin.Essentials.Preferences.Get("UseMobileOTCheckInOutPhoto", true);
            }
            else
            {
                App._UseMobileOTCheckInOutPhoto = false;
            }
            // The key is read exactly as written, "UseXamainGPS", and defaults to false.
            App._UseXamarinGPS = Xamarin.Essentials.Preferences.Get("UseXamainGPS", false);
            
            // When the map flag is already on, the stored value (default true) can turn it off.
            // When it is off, only Android reads the preference (default false), so other
            // platforms keep it off.
            if (App._UseCustomOpenStreetMap)
            {
                App._UseCustomOpenStreetMap = Xamarin.Essentials.Preferences.Get("UseOSM", true);
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                App._UseCustomOpenStreetMap = Xamarin.Essentials.Preferences.Get("UseOSM", false);
            }

            App.isUseInAppCamera = Xamarin.Essentials.Preferences.Get("UseInAppCamera", false);
        }

        private void Cancel_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Cancel stores an empty "checkedList" and reapplies it through CheckCheckedList
                // before closing the popup.
                Xamarin.Essentials.Preferences.Set("checkedList", "");
                CheckCheckedList();
                popup.IsOpen = false;
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        private void OK_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // OK stores the current CheckList as JSON, so CheckCheckedList applies the
                // selection that was just saved.
                Xamarin.Essentials.Preferences.Set("checkedList", JsonConvert.SerializeObject(CheckList));
                CheckCheckedList();
                popup.IsOpen = false;
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
    }
}
