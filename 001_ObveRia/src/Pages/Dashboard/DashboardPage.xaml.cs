/*
 * Drives a dashboard screen with three tabs (monthly, supervisor and daily task) and a sliding
 * transaction panel. The constructor binds a DashboardViewModel, and CreateUserLevelMenu fills the
 * header with the user's name and photo from stored login data, fetching and caching the photo
 * when none is stored. Each tab handler restyles the three buttons, toggles which panels are
 * visible and subscribes or unsubscribes DailyTaskView's handlers. The arrow taps and the pan
 * gesture expand or collapse the panel through the shared Down, Firsttime and halfheight fields,
 * so a tab switch leaves the panel in its collapsed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Svg.Forms;
using ObveRia.Controls;
using ObveRia.Pages.EmployeeProfile;
using ObveRia.Pages.Splash;
using ObveRia.Pages.VisitCheckInOut;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using ObveRia.Models.Local;
using ObveRia.ViewModels.DashboardViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    public partial class DashboardPage : ContentPage
    {
        DashboardViewModel dashboardViewModel;
        JObject objDashboard, objDetailTab, mobileDashboard_jobject;
        JToken objDashboardDetail;
        int ChildIndex, direction;
        /// <summary>
        /// deviceheight is read from App._SCREEN_HEIGHT when the page is constructed. halfheight is
        /// assigned only in Button_Clicked_Supervisor, so until that handler runs it holds 0 for
        /// every layout that uses it.
        /// </summary>
        double deviceheight = App._SCREEN_HEIGHT, halfheight;
        double dblAttendanceDays, dblAbsentDays, dblLeaveDays, dblLateDays, dblEarlyoutDays, dblOffDays, dblovertimeDays, dblpendingDays;
        /// <summary>
        /// Down true means the panel is collapsed and the up arrow is showing; TransactionAnimation
        /// reads it to choose between expanding and collapsing.
        /// </summary>
        bool isBusy, LoadStatus, Down, Firsttime, isDailyTaskSelected, isDailySelected, isMonthlySelected;
        /// <summary>
        /// Each disableMultiClick flag guards one tap handler against re-entry while its awaited
        /// work is still running.
        /// </summary>
        bool disableMultiClickAtt, disableMultiClickAbsent, disableMultiClickLeave, disableMultiClickLate, disableMultiClickEarlyOut,
            disableMultiClickOffDay, disableMultiClickOverTime, disableMultiClickPending, disableMultiClickRule, disableMultiClickPro;
        List<AttendanceData> DashboardDatas = new List<AttendanceData>(), RuleList = new List<AttendanceData>(), ret_rulesList;
        List<Rules> allRules = new List<Rules>(), ret_rules;
        ObservableCollection<Rules> Rules = new ObservableCollection<Rules>();
        List<string> CheckList = new List<string>();

        public DashboardPage()
        {
            InitializeComponent();
            BindingContext = dashboardViewModel = new DashboardViewModel();
        }

        /// <summary>
        /// Runs on the main thread because it sets label and image sources. The async lambda
        /// catches and reports its own exceptions, because none can reach the caller.
        /// </summary>
        private void CreateUserLevelMenu()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    string loginData = GlobalFunctions.PreferencesGetLoginData();

                    if (!string.IsNullOrEmpty(loginData))
                    {
                        string fullname = "";
                        // Split() with no arguments splits on whitespace, so "Ann Marie Lee" shows
                        // as "Ann Marie" and "Ann" shows as "Ann".
                        dynamic jsonData = JsonConvert.DeserializeObject<dynamic>(loginData);
                        string[] splitUser = jsonData.userName.ToString().Split();
                        if (splitUser.Count() >= 2)
                        {
                            fullname = splitUser[0] + " " + splitUser[1];
                        }
                        else
                        {
                            fullname = splitUser[0];
                        }

                        string lbl_UserName = Convert.ToString(fullname);
                        lblUserName.Text = lbl_UserName;
                        App.strLoginUsername = jsonData.userName.ToString();
                        string gender = jsonData.Gender.ToString();

                        // App.Gender is set only when a gender is present; otherwise it keeps its
                        // earlier value, and the photo fallback below reads that value.
                        if (!string.IsNullOrEmpty(gender))
                        {
                            if (gender.Equals("Male"))
                            {
                                imgLoginUserPhoto.Source = "maleDefault";
                                App.Gender = true;
                            }
                            else
                            {
                                imgLoginUserPhoto.Source = "feamle";
                                App.Gender = false;
                            }
                        }
                    } //has login data ends here
                    else
                    {
                        // Without stored login data the splash page replaces the whole page, and
                        // the return skips the photo lookup.
                        App.CurrentApp.MainPage = new SplashPage();
                        return;
                    }

                    // The photo is cached as a base64 string under "login_photo", so the server is
                    // asked only while that preference is empty.
                    string imgData = Preferences.Get("login_photo", "");
                    if (string.IsNullOrEmpty(imgData))
                    {
                        var jo = new JObject();
                        jo.Add("Val", 1);

                        var headers = new Dictionary<string, string>
                        {
                            { "currentMenu", "Dashboard" }
                        };

                        var jsonResult = await HttpGlobalFunction.HttpPostMobileApi("File", "Mobile_GetEmployeeLoginPhoto", jo, true,  headers);

                        // A reply counts as usable only when it is not "false", is not empty and
                        // has no "error" in any letter case.
                        if (jsonResult != "false" && !jsonResult.ToLower().Contains("error") && jsonResult != null && jsonResult != "")
                        {
                            JObject loginPhotojsonData = JObject.Parse(jsonResult);

                            if (loginPhotojsonData["data"] != null)
                            {
                                string imageData = loginPhotojsonData["data"].ToString();


                                // The string is cached before it is decoded, so later calls take
                                // the else branch and decode the stored value.
                                Preferences.Set("login_photo", imageData);

                                byte[] imageBytes = Convert.FromBase64String(imageData);
                                // The factory opens a new stream over the bytes on each call, so
                                // the image source can be read again.
                                imgLoginUserPhoto.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageBytes));
                            }
                            else
                            {
                                // This branch runs only when the reply is usable but has no "data"
                                // field; a failed reply leaves the source set by the gender check.
                                if (App.Gender)
                                {
                                    imgLoginUserPhoto.Source = "maleDefault.png";
                                }
                                else
                                {
                                    imgLoginUserPhoto.Source = "female.png";
                                }
                            }
                        }
                    }
                    else
                    {
                        byte[] imageBytes = Convert.FromBase64String(imgData);
                        imgLoginUserPhoto.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageBytes));
                    }                    
                }
                catch (Exception ex)
                {
                    GlobalFunctions.SendToAppCenter(ex);
                }
            });
        }

        /// <summary>
        /// The flag is set before the await and cleared after PushAsync completes, so a second tap
        /// during navigation pushes no second page.
        /// </summary>
        async void ProfileDetail_Tapped(object sender, EventArgs e)
        {
            if (disableMultiClickPro)
                return;
            disableMultiClickPro = true;
            await this.Navigation.PushAsync(new frmEmployeeInformation());
            disableMultiClickPro = false;
        }

        /// <summary>
        /// Selects the monthly tab: its button gets the selected colours and the other two are
        /// greyed. It shows the monthly panels and hides the supervisor and holiday views.
        /// </summary>
        private void Button_Clicked_Attendance(object sender, EventArgs e)
        {
            showDashboardDetail();
            supervisorButton.BackgroundColor = (Color)Application.Current.Resources["TransparentColor"];
            supervisorButton.TextColor = (Color)Application.Current.Resources["ButtonTextGreyColor"];
            monthlyButton.BackgroundColor = (Color)Application.Current.Resources["TransparentBackground"];
            monthlyButton.TextColor = (Color)Application.Current.Resources["ButtonTextWhiteColor"];
            dailyTaskButton.BackgroundColor = (Color)Application.Current.Resources["TransparentColor"];
            dailyTaskButton.TextColor = (Color)Application.Current.Resources["ButtonTextGreyColor"];

            Transactionframe.IsVisible = true;
            stkDailyAttendanceList.IsVisible = true;
            MainOrHolidayStack.IsVisible = true;
            fframe.IsVisible = true;
            abs.IsVisible = true;
            absLayout.IsVisible = true;
            superV.IsVisible = false;
            holidayOffday.IsVisible = false;

            // These unsubscribe calls pair with the subscribe calls in dailyTaskButton_Clicked, so
            // DailyTaskView's handlers stop once another tab is chosen.
            DailyTaskView.FilterUnSubscribe();
            DailyTaskView.LocationObtainedUnSubscribe();
            DailyTaskView.IsVisible = false;
            FilterStk.IsVisible = false;
            isDailyTaskSelected = false;
        }

        private void Button_Clicked_Supervisor(object sender, EventArgs e)
        {
            viwDailyAtt.LoadDailyattendanceSupervisor();
            // Sets the panel height for the later layouts. With a screen height of 800, halfheight
            // is 400, and superV asks for 400 plus the height of MainOrHolidayStack.
            halfheight = deviceheight / 2;
            monthlyButton.BackgroundColor = (Color)Application.Current.Resources["TransparentColor"];
            monthlyButton.TextColor = (Color)Application.Current.Resources["ButtonTextGreyColor"];
            supervisorButton.TextColor = (Color)Application.Current.Resources["ButtonTextWhiteColor"];
            superV.HeightRequest = halfheight + MainOrHolidayStack.HeightRequest;
            supervisorButton.BackgroundColor = (Color)Application.Current.Resources["TransparentBackground"];
            dailyTaskButton.BackgroundColor = (Color)Application.Current.Resources["TransparentColor"];
            dailyTaskButton.TextColor = (Color)Application.Current.Resources["ButtonTextGreyColor"];

            MainOrHolidayStack.IsVisible = false;
            stkDailyAttendanceList.IsVisible = false;
            fframe.IsVisible = false;
            abs.IsVisible = false;
            absLayout.IsVisible = false;
            holidayOffday.IsVisible = false;
            superV.IsVisible = true;

            // Puts the panel in its collapsed state at once: the up arrow shows, and both moves
            // use a duration of 0, so nothing animates.
            Firsttime = true;
            GridData.IsVisible = true;
            Down = true;
            imgUp.IsVisible = true;
            imgDown.IsVisible = false;
            Transactionframe.TranslateTo(0, 0, 0, null);
            absstackmain.Margin = new Thickness(0, 10, 0, 0);
            absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight), 0, Easing.CubicIn);

            Transactionframe.IsVisible = true;

            DailyTaskView.FilterUnSubscribe();
            DailyTaskView.LocationObtainedUnSubscribe();
            DailyTaskView.IsVisible = false;
            FilterStk.IsVisible = false;
            isDailyTaskSelected = false;
        }

        /// <summary>
        /// Selects the daily task tab. The filter is reset, OnAppearing is called and both
        /// subscriptions are added before the view is used, and the tab switches away to undo them.
        /// </summary>
        private void dailyTaskButton_Clicked(object sender, EventArgs e)
        {
            DailyTaskView.IsVisible = true;

            DailyTaskView.ResetFilter();
            DailyTaskView.OnAppearing();
            DailyTaskView.FilterSubscribe();
            DailyTaskView.LocationObtainedSubscribe();

            FilterStk.IsVisible = true;
            isDailyTaskSelected = true;

            monthlyButton.BackgroundColor = (Color)Application.Current.Resources["TransparentColor"];
            monthlyButton.TextColor = (Color)Application.Current.Resources["ButtonTextGreyColor"];
            supervisorButton.BackgroundColor = (Color)Application.Current.Resources["TransparentColor"];
            supervisorButton.TextColor = (Color)Application.Current.Resources["ButtonTextGreyColor"];
            dailyTaskButton.BackgroundColor = (Color)Application.Current.Resources["TransparentBackground"];
            dailyTaskButton.TextColor = (Color)Application.Current.Resources["ButtonTextWhiteColor"];

            // Sets the same collapsed state as the supervisor tab, so a later arrow tap or swipe
            // starts from Down true.
            Firsttime = true;
            GridData.IsVisible = true;
            Down = true;
            imgUp.IsVisible = true;
            imgDown.IsVisible = false;
            Transactionframe.TranslateTo(0, 0, 0, null);
            absstackmain.Margin = new Thickness(0, 10, 0, 0);
            absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight), 0, Easing.CubicIn);

            // The transaction panel is hidden on this tab after its position is reset.
            Transactionframe.IsVisible = false;
        }

        /// <summary>
        /// Scrolls the list to the top, then toggles the panel according to the current value of
        /// Down.
        /// </summary>
        public void Tap_imgUp(object sender, EventArgs e)
        {
            ItemScroll.ScrollToAsync(ItemScroll, ScrollToPosition.Start, false);
            TransactionAnimation();
        }

        public void Tap_imgDown(object sender, EventArgs e)
        {
            ItemScroll.ScrollToAsync(ItemScroll, ScrollToPosition.Start, false);
            // Clearing Down first makes TransactionAnimation take its collapse branch, whatever
            // state the panel was in.
            Down = false;
            TransactionAnimation();
        }

        async public void TransactionAnimation()
        {
            // Expands the panel: GridData is hidden, and absLayout grows to halfheight plus the
            // height of MainOrHolidayStack. Transactionframe slides up by that same height over
            // 200 ms, so both moves finish together.
            if (Down == true)
            {
                imgDown.IsVisible = true;
                imgUp.IsVisible = false;
                Down = false;
                Firsttime = false;
                GridData.IsVisible = false;
                absstackmain.Margin = new Thickness(0, 0, 0, 0);
                absstackmain.HeightRequest = halfheight + MainOrHolidayStack.HeightRequest; 
                await Task.WhenAll(
                    absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight + MainOrHolidayStack.HeightRequest), 200, null),
                    Transactionframe.TranslateTo(0, -MainOrHolidayStack.HeightRequest, 200, null)
                );
            }
            else
            {
                // Collapses the panel: absLayout goes back to halfheight with a 10-unit top
                // margin, and Transactionframe returns to offset 0.
                Firsttime = true;
                imgUp.IsVisible = true;
                imgDown.IsVisible = false;
                GridData.IsVisible = true;
                Down = true;

                absstackmain.Margin = new Thickness(0, 10, 0, 0);
                absstackmain.HeightRequest = halfheight;
                await Task.WhenAll(
                    absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight), 200, null),
                     Transactionframe.TranslateTo(0, 0, 200, null)
                );
            }
        }

        /// <summary>
        /// Swipe version of the arrow taps. Started resets absLayout's translation, Running records
        /// the drag direction, and Completed expands or collapses using the same steps as
        /// TransactionAnimation.
        /// </summary>
        async void PanGestureHandler(object sender, PanUpdatedEventArgs e)
        {
            try
            {
                switch (e.StatusType)
                {
                    case GestureStatus.Started:
                        absLayout.TranslateTo(0, 0, 350, null);
                        break;
                    case GestureStatus.Running:
                        // A negative TotalY (an upward drag) gives direction 1 and any other drag
                        // gives -1. The value stays set between gestures.
                        direction = e.TotalY < 0 ? direction = 1 : direction = -1;
                        break;

                    case GestureStatus.Completed:
                        // An upward swipe expands the panel. direction starts at 0, so a gesture
                        // with no Running update collapses it.
                        if (direction > 0)
                        {
                            imgDown.IsVisible = true;
                            imgUp.IsVisible = false;
                            Down = false;
                            Firsttime = false;
                            GridData.IsVisible = false;
                            absstackmain.Margin = new Thickness(0, 0, 0, 0);
                            absstackmain.HeightRequest = halfheight + MainOrHolidayStack.HeightRequest;
                            await Task.WhenAll(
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
                            await Task.WhenAll(
                                absLayout.LayoutTo(new Rectangle(0, 0, absLayout.Bounds.Width, halfheight), 200, null),
                                Transactionframe.TranslateTo(0, 0, 200, null)
                            );
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the gesture or its animations are reported and not rethrown,
                // because an async void handler has no caller to catch them.
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
    }
}
