/*
 * Reacts to filter choices from the filter pop-up, resets filter state, rebuilds the calendar and
 * closes a tapped visit. FilterSubscribe picks a message key from PageName, and each message sets
 * the view model's Filter, rewinds currentRow and reloads either the map pins or the visit list.
 * Which of the two is reloaded depends on whether VisitMapPage is visible. ResetFilter puts the
 * page's stored status back to 0 and the filter back to "all". The close handler asks for
 * confirmation, fills DailyTaskAssign from the tapped VisitModel, runs
 * EditDailyTaskCloseSetupCommand and reloads the list from its first row.
 */
using System;
using System.Resources;
using ObveRia.Models.Local;
using ObveRia.ViewModels.Visit;
using Mapsui.Layers;
using Mapsui.Projection;
using Mapsui.UI.Forms;
using Mapsui.Utilities;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// PageName must already be set when this runs, because it picks the message key:
        /// "DashboardFilter" for the dashboard and "Filter" for the check-in page. Any other value
        /// leaves the view with no subscription. Both handlers do the same work.
        /// </summary>
        public void FilterSubscribe()
        {
            if (PageName == "DashboardPage")
            {
                MessagingCenter.Subscribe<DailyTaskFilterPopUpPage, string>(this, "DashboardFilter", async (objSender, arg) =>
                {
                    var tag = arg;
                    // The message string from the pop-up becomes the filter as it is, and
                    // currentRow goes back to 0 so loading starts from the first row under the new
                    // filter.
                    visitviewmodel.Filter = tag;
                    visitviewmodel.currentRow = 0;
                    // Only the visible mode is reloaded, so switching modes later needs its own
                    // load.
                    if (VisitMapPage.IsVisible)
                    {
                        visitviewmodel.VisitPinList.Clear();
                        visitviewmodel.IsMap = true;
                        // The load is awaited so that VisitPinList is filled again before ClearMap
                        // removes the old pins and AddPins draws the new ones.
                        await visitviewmodel.ExecuteLoadVisitListCommand();
                        ClearMap();
                        AddPins();
                    }
                    else
                    {
                        visitviewmodel.VisitList.Clear();
                        // In list mode the command is started without awaiting and fills the
                        // cleared VisitList.
                        visitviewmodel.LoadVisitCommand.Execute(null);
                    }
                });
            }
            else if (PageName == "VisitCheckInOutPage")
            {
                MessagingCenter.Subscribe<DailyTaskFilterPopUpPage, string>(this, "Filter", async (objSender, arg) =>
                {
                    var tag = arg;
                    visitviewmodel.Filter = tag;
                    visitviewmodel.currentRow = 0;
                    if (VisitMapPage.IsVisible)
                    {
                        visitviewmodel.VisitPinList.Clear();
                        visitviewmodel.IsMap = true;
                        await visitviewmodel.ExecuteLoadVisitListCommand();
                        ClearMap();
                        AddPins();
                    }
                    else
                    {
                        visitviewmodel.VisitList.Clear();
                        visitviewmodel.LoadVisitCommand.Execute(null);
                    }
                });
            }
        }

        /// <summary>
        /// A PageName matching neither page leaves both App status fields alone and only changes
        /// Filter.
        /// </summary>
        public void ResetFilter()
        {
            if (PageName == "DashboardPage")
            {
                App._DashboardDailyTaskFilterStatus = 0;
            }
            else if (PageName == "VisitCheckInOutPage")
            {
                App._VisitFilterStatus = 0;
            }
            visitviewmodel.Filter = "all";
        }

        /// <summary>
        /// Replaces the RadCalendar with a new instance instead of restyling it, keeping only the
        /// selected date. Every colour comes from application resources, and a missing key or
        /// failed cast ends in the empty catch.
        /// </summary>
        private void RecreateCalendar()
        {
            try
            {
                // Read before the old calendar is dropped, because the field is reassigned below.
                var selectedDate = calendar.SelectedDate;

                CalendarStk.Children.Clear();
                calendar = new RadCalendar();
                calendar.GridLinesDisplayMode = Telerik.XamarinForms.Common.DisplayMode.Hide;
                calendar.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                calendar.SchedulingUiEnabled = false;

                calendar.SelectionMode = Telerik.XamarinForms.Input.Calendar.CalendarSelectionMode.Single;
                calendar.ViewMode = Telerik.XamarinForms.Input.CalendarViewMode.Month;
                calendar.SelectedDate = selectedDate;
                calendar.HeightRequest = 300;
                calendar.TitleHeight = 70;
                // The handler is attached to the new instance, since the old one and its
                // subscription are discarded.
                calendar.SelectionChanged += calendar_SelectionChanged;

                cellStyle = new CalendarCellStyle
                {
                    BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"],
                    TextColor = (Color)Application.Current.Resources["PrimaryTextColor"],
                };

                todayCellStyle = new CalendarCellStyle
                {
                    BorderColor = (Color)Application.Current.Resources["BorderGrayColor"],
                    BorderThickness = 1.3,
                };

                selectedCellStyle = new CalendarCellStyle
                {
                    BorderColor = (Color)Application.Current.Resources["BorderLightBlueColor"],
                    BorderThickness = 1.3
                };

                // A single cellStyle object serves the title, day and day-name cells, so changing
                // it changes all three.
                calendar.TitleCellStyle = cellStyle;
                calendar.DayCellStyle = cellStyle;
                calendar.DayNameCellStyle = cellStyle;
                calendar.TodayCellStyle = todayCellStyle;
                calendar.SelectedCellStyle = selectedCellStyle;

                CalendarStk.Children.Add(calendar);
            }
            catch (Exception)
            {
            }
        }
        private async void close_button_tapped(object sender, EventArgs e)
        {
            try
            {
                // Only an explicit true goes on to close the visit. False or null leaves the visit
                // untouched.
                bool? answer = false;


                message = resmgr.GetString("To Close", ci);
                titleMessage = resmgr.GetString("CloseTitle", ci);
                string y = resmgr.GetString("Yes", ci);
                string n = resmgr.GetString("No", ci);

                // The Material dialog is used when _IsSupportXF is set, or on iOS when
                // _IsSupportXF_Ios is not. Otherwise the platform DisplayAlert is used and its
                // bool is lifted to bool?.
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    answer = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.ConfirmAsync(message, titleMessage, y, n, App.alertDialogWarningConfig);
                }
                else
                {
                    var result = await Application.Current.MainPage.DisplayAlert(titleMessage, message, y, n);
                    answer = result ? true : false;
                }

                if (answer == true)
                {
                    loadingMessage = resmgr.GetString("Close", ci);
                    titleMessage = resmgr.GetString("Close", ci);

                    // The tap must carry a VisitModel as its parameter. Any other argument makes
                    // this cast throw, and the catch below then ends the handler.
                    var selecteditem = (VisitModel)((TappedEventArgs)e).Parameter;

                    // The payload is emptied first, so each Add starts from a clean set of keys
                    // and no values from an earlier close carry over.
                    visitViewModel.DailyTaskAssign.RemoveAll();
                    visitViewModel.DailyTaskAssign.Add("EmployeeID", selecteditem.employeeid);
                    visitViewModel.DailyTaskAssign.Add("TaskGroupID", selecteditem.taskgroupid);
                    visitViewModel.DailyTaskAssign.Add("TaskTypeID", selecteditem.tasktypeid);
                    visitViewModel.DailyTaskAssign.Add("LocationID", selecteditem.scheduleID);
                    visitViewModel.DailyTaskAssign.Add("Assign_DateTime", selecteditem.assign_date);
                    visitViewModel.DailyTaskAssign.Add("Pre_Assign_Date", selecteditem.preassigndate);
                    visitViewModel.DailyTaskAssign.Add("Reason", selecteditem.reason);
                    visitViewModel.DailyTaskAssign.Add("Remark", selecteditem.remark);
                    // Status is fixed at 1 here, while every other value is copied from the tapped
                    // visit.
                    visitViewModel.DailyTaskAssign.Add("Status", 1);

                    visitViewModel.DailyTaskAssign.Add("AssignID", selecteditem.assignid);
                    visitViewModel.DailyTaskAssign.Add("AttachFileName", selecteditem.AttachFileName);
                    visitViewModel.DailyTaskAssign.Add("prdouctID", selecteditem.prdouctID);
                    visitViewModel.DailyTaskAssign.Add("TeamID", selecteditem.teamid);

                    // The close command is started without awaiting. The reload below is awaited.
                    visitViewModel.EditDailyTaskCloseSetupCommand.Execute(null);

                    visitviewmodel.VisitList.Clear();
                    visitviewmodel.currentRow = 0;
                    // VisitList is cleared and currentRow is reset to 0, so this reload rebuilds
                    // the list from its first row.
                    await visitviewmodel.ExecuteLoadVisitListCommand();

                }
            }
            catch
            {

            }
        }

    }

}
