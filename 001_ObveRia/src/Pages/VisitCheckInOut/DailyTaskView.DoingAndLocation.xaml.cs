/*
 * Confirms moving a daily task to the doing state and starts or stops location tracking for the
 * task view. On a confirmed tap, it fills the view model's assignment data from the tapped
 * VisitModel with status 3, runs the close-setup command, and reloads the visit list.
 * LocationObtainedSubscribe sets isTimerStop to false, starts a one-second timer and attaches
 * GeoLocationObtained to the source that App._UseXamarinGPS selects. LocationObtainedUnSubscribe
 * sets isTimerStop to true and detaches from that same source.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using System.Resources;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using ObveRia.ViewModels.Visit;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        private async void doing_button_tapped(object sender, EventArgs e)
        {
            try
            {
                bool? choice = false;

                message = resmgr.GetString("To Doing", ci);
                titleMessage = resmgr.GetString("DoingTitle", ci);

                string yes = resmgr.GetString("Yes", ci);
                string no = resmgr.GetString("No", ci);

                // Uses the Material dialog when XF support is on, or on iOS when the iOS-specific
                // flag is off; otherwise it uses the native alert.
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    choice = await MaterialDialog.Instance.ConfirmAsync(message, titleMessage, yes, no, configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    var ret = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(titleMessage,
                            message,
                            yes,
                            no);
                    choice = ret;
                }

                // choice is nullable because ConfirmAsync returns bool?, so a dismissed dialog
                // counts the same as "No".
                if (choice == true)
                {
                    loadingMessage = resmgr.GetString("Doing", ci);
                    titleMessage = resmgr.GetString("Doing", ci);

                    // Assumes the tap came from a gesture whose parameter is a VisitModel; any
                    // other sender makes the cast throw, and the catch below ends the handler
                    // quietly.
                    var menu = (Xamarin.Forms.TappedEventArgs)e;
                    VisitModel dict = (VisitModel)menu.Parameter;
                    // Clears the previous contents before refilling, so only the tapped task's
                    // fields are present; LocationID is filled from scheduleID.
                    visitViewModel.DailyTaskAssign.RemoveAll();
                    visitViewModel.DailyTaskAssign.Add("EmployeeID", dict.employeeid);
                    visitViewModel.DailyTaskAssign.Add("TaskGroupID", dict.taskgroupid);
                    visitViewModel.DailyTaskAssign.Add("TaskTypeID", dict.tasktypeid);
                    visitViewModel.DailyTaskAssign.Add("LocationID", dict.scheduleID);
                    visitViewModel.DailyTaskAssign.Add("Assign_DateTime", dict.assign_date);
                    visitViewModel.DailyTaskAssign.Add("Pre_Assign_Date", dict.preassigndate);
                    visitViewModel.DailyTaskAssign.Add("Reason", dict.reason);
                    visitViewModel.DailyTaskAssign.Add("Remark", dict.remark);
                    visitViewModel.DailyTaskAssign.Add("Status", 3);
                    visitViewModel.DailyTaskAssign.Add("AssignID", dict.assignid);
                    visitViewModel.DailyTaskAssign.Add("AttachFileName", dict.AttachFileName);
                    visitViewModel.DailyTaskAssign.Add("prdouctID", dict.prdouctID);
                    visitViewModel.DailyTaskAssign.Add("TeamID", dict.teamid);
                    visitViewModel.EditDailyTaskCloseSetupCommand.Execute(null);
                    // Emptying the list and resetting currentRow to 0 makes the reload start from
                    // the first row instead of adding to old rows.
                    visitviewmodel.VisitList.Clear();
                    visitviewmodel.currentRow = 0;
                    await visitviewmodel.ExecuteLoadVisitListCommand();
                }

            }
            catch
            {
                
            }

        }

        public void LocationObtainedUnSubscribe()
        {
            isTimerStop = true;
            if (App._UseXamarinGPS)
            {
                // Must detach from the same source that LocationObtainedSubscribe attached to, so
                // App._UseXamarinGPS should not change between the two calls.
                _getLocation.locationObtained -= GeoLocationObtained;
            }
            else
            {
                loc.locationObtained -= GeoLocationObtained;
            }
        }

        private async void ObtainMyLocation()
        {
            try
            {
                if (App._UseXamarinGPS)
                {
                    // On this path a location is requested only when loc reports GPS as enabled;
                    // otherwise CURRENT_LOCATION keeps its previous value.
                    if(loc.IsGPsEnabled() == true)
                    {
                        CURRENT_LOCATION = await _getLocation.ObtainMyLocation();
                    }
                }
                else
                {
                    CURRENT_LOCATION = await loc.ObtainMyLocation();
                    
                }
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, so callers get no signal and
                // CURRENT_LOCATION stays unchanged.
                System.Console.WriteLine(ex.Message);
            }
        }
        public void LocationObtainedSubscribe()
        {
            isTimerStop = false;

            // Each call starts another one-second timer that calls OnTimerTick.
            Device.StartTimer(TimeSpan.FromSeconds(1), OnTimerTick);

            if (App._UseXamarinGPS)
            {
                _getLocation.locationObtained += GeoLocationObtained;

            }
            else
            {
                loc.locationObtained += GeoLocationObtained;
            }
        }
    }
}
