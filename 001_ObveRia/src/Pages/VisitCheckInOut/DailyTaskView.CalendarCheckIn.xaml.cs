/*
 * Loads and shows one day's visits when a calendar date is picked, gates visit check-in on GPS and
 * an optional geofence, and handles list refresh, item navigation and filter unsubscription. A
 * date pick resets the view model's counters and lists, sets CurrentDate, reloads visits and
 * redraws map pins when the map is visible, then collapses an expanded calendar to day mode. The
 * checkViewChange flag is raised around programmatic calendar changes to steer the selection
 * events they raise. Check-in reads the class's lat and lng fields against the visit's scheduled
 * point before calling CheckInPhoto. A shared busy flag keeps two navigations from starting at
 * once.
 */
using ObveRia.Models.Local;
using ObveRia.Util.GeoLocation;
using ObveRia.ViewModels.Visit;
using Acr.UserDialogs;
using Plugin.Messaging;
using System;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Input.Calendar;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive.Linq;
using Rg.Plugins.Popup.Services;
using Plugin.Permissions;
using Plugin.LocalNotification;
using Plugin.Permissions.Abstractions;
using System.Text;
using Telerik.XamarinForms.DataControls.ListView;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// Runs the reload only when a date is present and checkViewChange is false. Otherwise it
        /// puts the calendar back on PreviousValue and clears the flag, so a guarded programmatic
        /// change does not trigger a second load.
        /// </summary>
        private async void calendar_SelectionChanged(object sender, CalendarSelectionChangedEventArgs<object> e)
        {
            try
            {
                if (e.NewValue != null && checkViewChange != true)
                {
                    checkViewChange = false;

                    var visitDate = (DateTime)e.NewValue;
                    // Counters go back to 0 and both lists are emptied before the load, so the new
                    // date's visits replace the old ones rather than being appended to them.
                    visitviewmodel.currentRow = 0;
                    visitviewmodel.assiOrder = 0;
                    visitviewmodel.VisitList.Clear();
                    visitviewmodel.VisitPinList.Clear();
                    DateTime selectDate = (DateTime)e.NewValue;
                    // CurrentDate is stored as a dash-separated year-month-day string. The
                    // slash-formatted round trip below yields d, the same day with no time part,
                    // which is used as DisplayDate.
                    visitviewmodel.CurrentDate = selectDate.ToString("yyyy-MM-dd");
                    var datetime = selectDate.ToString("yyyy/MM/dd");
                    DateTime d = System.Convert.ToDateTime(datetime);
                    // IsMap is set before loading, and pins are cleared and re-added only after
                    // the await, so the map reflects the newly loaded list.
                    if (VisitMapPage.IsVisible)
                    {
                        visitviewmodel.IsMap = true;
                        await visitviewmodel.ExecuteLoadVisitListCommand();
                        ClearMap();
                        AddPins();
                    }
                    else
                    {
                        await visitviewmodel.ExecuteLoadVisitListCommand();
                    }

                    // _calendarStatus true marks the expanded calendar. This block switches to day
                    // mode, shows the list and map panels, shrinks the calendar to 150, shows
                    // Arrow and records the collapsed state.
                    if (_calendarStatus)
                    {
                        // Raised around the programmatic view-mode and date changes so any
                        // selection events they fire take the restore branch instead of reloading,
                        // then lowered again.
                        checkViewChange = true;
                        this.calendar.TrySetViewMode(CalendarViewMode.Day, false);
                        listPage.IsVisible = true;
                        mapPage.IsVisible = true;
                        this.calendar.SelectedDate = selectDate;
                        this.calendar.DisplayDate = d;
                        checkViewChange = false;

                        CalendarPage.HeightRequest = 150;
                        Arrow.IsVisible = true;
                        _calendarStatus = false;
                    }
                }
                else
                {
                    // Cast of PreviousValue restores the last accepted date on both SelectedDate
                    // and DisplayDate.
                    var calender_old_Date = (DateTime)e.PreviousValue;
                    this.calendar.SelectedDate = calender_old_Date;
                    this.calendar.DisplayDate = calender_old_Date;
                    checkViewChange = false;
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Returns "anywhere" when the stored position is strictly inside the radius in metres, ""
        /// when it is on or beyond it, and "No GPS Signal" when lat and lng are both zero. For
        /// example, 0.12 km against a radius of 150 is 120 m, which gives "anywhere", while exactly
        /// 150 m gives "".
        /// </summary>
        private string CheckCurrentLocationWithPreDefineLocation(double schedule_lat, double schedule_lon, int schedule_radius)
        {
            string errormessage = "";
            try
            {
                // A fix counts when either coordinate is non-zero; a position of 0,0 takes the
                // no-signal path.
                if (lat != 0 || lng != 0)
                {

                    var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));
                    var Current_location = new Xamarin.Essentials.Location(lat, lng);
                    var Pre_location = new Xamarin.Essentials.Location(schedule_lat, schedule_lon);
                    // CalculateDistance gives the great-circle distance in kilometres. It is
                    // scaled by 1000 because schedule_radius is compared in metres.
                    var distanceInKilometers = Xamarin.Essentials.Location.CalculateDistance(Current_location, Pre_location, DistanceUnits.Kilometers);

                    if ((distanceInKilometers * 1000) < schedule_radius)
                    {
                        errormessage = "anywhere";
                    }
                    else
                    {
                        errormessage = "";
                    }
                }
                else
                {
                    errormessage = "No GPS Signal";
                }

            }
            catch (Exception ex)
            { }

            return errormessage;
        }
        /// <summary>
        /// When GPS is off, a confirmation is shown. Answering yes opens the device settings and
        /// then carries on to the zone check, while any other answer shows an OpenGPS alert and
        /// stops.
        /// </summary>
        private async void Check_In_Tapped(object sender, EventArgs e)
        {
            var vm = (VisitModel)((TappedEventArgs)e).Parameter;
            titleMessage = resmgr.GetString("Location", ci);

            if (!loc.IsDeviceGPsEnabled())
            {
                titleMessage = resmgr.GetString("Location", ci);
                message = resmgr.GetString("CheckGPS", ci);
                string yes = resmgr.GetString("Yes", ci);
                string no = resmgr.GetString("No", ci);
                bool? result = false;
                // The same three-way dialog choice repeats throughout this handler.
                // _IsSupportXF_Ios uses the Acr.UserDialogs alert; _IsSupportXF, or iOS without
                // the first flag, uses MaterialDialog; anything else uses Forms DisplayAlert. On
                // the first path result stays false, so the stop branch follows.
                if (App._IsSupportXF_Ios==true)
                {
                     await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if ((App._IsSupportXF == true) ||(Device.RuntimePlatform== Device.iOS && App._IsSupportXF_Ios == false))
                {
                    result = await MaterialDialog.Instance.ConfirmAsync(message, titleMessage, yes, no,
                                    configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    result = await App.Current.MainPage.DisplayAlert(titleMessage, message, yes, no);
                }

                if (result == true)
                {
                    await loc.ShowGPSLocationSetting();
                }
                else
                {
                    message = resmgr.GetString("OpenGPS", ci);

                    if (App._IsSupportXF_Ios == true)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if ((App._IsSupportXF == true) || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                    {
                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                    }
                    return;
                }
            }

            var itm = (VisitModel)((TappedEventArgs)e).Parameter;
            double schedule_lat = itm.schedulelat;
            double schedule_lon = itm.schedulelon;
            // The cast to int drops any fraction of radiusvalue, for example 99.9 becomes 99. A
            // radius of 0 skips the location comparison and goes straight to CheckInPhoto.
            int schedule_radius = (int)itm.radiusvalue;
            if (schedule_radius == 0)
            {
                await CheckInPhoto(vm.assignid);
            }
            else
            {
                string result_message = CheckCurrentLocationWithPreDefineLocation(schedule_lat, schedule_lon, schedule_radius);
                if (result_message == "anywhere")
                {
                    await CheckInPhoto(vm.assignid);
                }
                else
                {
                    titleMessage = resmgr.GetString("Tasks Assign", ci);
                    // A non-empty result other than "anywhere" can only be "No GPS Signal", which
                    // maps to the waiting-for-GPS text. An empty result means the device is
                    // outside the zone.
                    if (!string.IsNullOrEmpty(result_message))
                    {
                        message = resmgr.GetString("Waiting GPS Signal", ci);
                    }
                    else
                    {
                        message = resmgr.GetString("PredefinedZone", ci);
                    }

                    if (App._IsSupportXF_Ios == true)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if ((App._IsSupportXF == true) || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                    {
                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert(titleMessage, message, "OK");
                    }

                }
            }
        }
        private async void Filter_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Opens the filter popup with the "DashboardPage" tag and animation enabled.
                await PopupNavigation.Instance.PushAsync(new DailyTaskFilterPopUpPage("DashboardPage"), true);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Only starts a reload when the view model is not busy. RefreshVisitList is async void, so
        /// this handler ends the pull-to-refresh indicator without waiting for the load to finish.
        /// </summary>
        private void VisitCheckInOutListView_RefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
        {

            if (!visitviewmodel.IsBusy)
                RefreshVisitList();

            VisitCheckInOutListView.IsEnabled = false;
            VisitCheckInOutListView.EndRefresh(false);
            VisitCheckInOutListView.IsEnabled = true;
        }
        /// <summary>
        /// Resets VisitList and the counters the same way a date change does, but leaves
        /// VisitPinList untouched.
        /// </summary>
        private async void RefreshVisitList()
        {
            visitviewmodel.VisitList.Clear();
            visitviewmodel.currentRow = 0;
            visitviewmodel.assiOrder = 0;
            await visitviewmodel.ExecuteLoadVisitListCommand();
        }

        private async void VisitCheckInOutListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            try
            {
                // busy blocks a second tap while a page push is pending. It is cleared on both the
                // success and exception paths, so the guard cannot stay set.
                if (busy)
                    return;

                busy = true;

                VisitModel customviewitems = e.Item as VisitModel;
                await Navigation.PushAsync(new DailyTaskSetUpPage(true, customviewitems));

                busy = false;
            }
            catch (Exception ex)
            {
                busy = false;
            }
        }
        private async void EditEvent(object sender, EventArgs e)
        {
            try
            {
                if (busy)
                    return;

                busy = true;

                // Same guarded navigation as an item tap, but the visit comes from the tap
                // gesture's Parameter and is opened in DailyTaskSetUpPage with true.
                VisitModel customviewitems = ((TappedEventArgs)e).Parameter as VisitModel;
                await Navigation.PushAsync(new DailyTaskSetUpPage(true, customviewitems));

                busy = false;
            }
            catch (Exception ex)
            {
                busy = false;
            }
        }
        /// <summary>
        /// Removes the filter subscription that matches PageName: "DashboardFilter" for
        /// DashboardPage and "Filter" for VisitCheckInOutPage. Any other PageName unsubscribes
        /// nothing.
        /// </summary>
        public void FilterUnSubscribe()
        {
            if (PageName == "DashboardPage")
            {
                MessagingCenter.Unsubscribe<DailyTaskFilterPopUpPage, string>(this, "DashboardFilter");
            }
            else if (PageName == "VisitCheckInOutPage")
            {
                MessagingCenter.Unsubscribe<DailyTaskFilterPopUpPage, string>(this, "Filter");
            }
        }
    }
}
