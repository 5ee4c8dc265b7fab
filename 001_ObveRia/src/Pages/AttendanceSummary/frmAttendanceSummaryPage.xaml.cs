/*
 * Shows a month's attendance counts and opens a detail page for each category. Each time the page
 * appears, GetAttendanceHistory has the view model load its attendance list and then copies the
 * view model's day totals into the count labels. The filter popup sends a chosen DateTime through
 * MessagingCenter; the constructor turns it into two month strings and reloads. Tap handlers push
 * detail pages with the view model's objDashboardDetail and one of those strings, and a
 * per-handler flag blocks repeated taps while a push is in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObveRia.Models.Local;
using ObveRia.Pages.Reports.DashboardDetail;
using ObveRia.ViewModels.AttendanceSummaryViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceSummary
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendanceSummaryPage : ContentPage
    {
        /// <summary>
        /// Raises OnPropertyChanged so bindings on the page see a newly assigned collection; item
        /// changes are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<Rules> Rules
        {
            get {
                return _Rules;
            }
            set {
                _Rules = value;
                OnPropertyChanged(nameof(Rules));
            }
        }

        public ObservableCollection<Rules> _Rules = new ObservableCollection<Rules>();
        public List<Rules> ret_rules = new List<Rules>();

        JObject objDetailTab = new JObject();
        bool disableMultiClickAtt;
        bool disableMultiClickAbsent;
        bool disableMultiClickLeave;
        bool disableMultiClickLate;
        bool disableMultiClickEarlyOut;
        bool disableMultiClickOffDay;
        bool disableMultiClickOverTime;
        bool disableMultiClickPending;
        bool disableMultiClickRule;
        public bool isAttendanceSummary = false;
        public DateTime SelectedDate;
        public string selecteddate;
        public string dateselected;

        /// <summary>
        /// The same instance is the BindingContext and is read directly for the count labels and
        /// detail objects.
        /// </summary>
        AttendanceSummaryViewModel AttendanceSummaryViewModel;

        public frmAttendanceSummaryPage()
        {
            InitializeComponent();
            BindingContext = AttendanceSummaryViewModel = new AttendanceSummaryViewModel();
            // The subscription takes a DateTime sent under "Filter_Date_Object" by an
            // AttendanceSummaryFilterPopUpPage sender.
            MessagingCenter.Subscribe<AttendanceSummaryFilterPopUpPage, DateTime>(this, "Filter_Date_Object", (objSender, arg) =>
             {
                 SelectedDate = arg;
                 // Two formats of the same month are kept: a day in month 3 gives selecteddate
                 // "yyyy-03" and dateselected "03-yyyy"; the handlers below pass one or the other.
                 selecteddate = SelectedDate.Date.ToString("yyyy-MM");
                 dateselected = SelectedDate.Date.ToString("MM-yyyy");
                 // Calls the Appearing handler directly to reload with the new month; the handler
                 // ignores its sender and event arguments, so nulls are fine.
                 ContentPage_Appearing(null,null);
              });
        }
        void ContentPage_Appearing(object sender, EventArgs e)
        {
            GetAttendanceHistory();
        }
        async void GetAttendanceHistory()
        {
            try
            {
                // Both strings are set together in the filter callback, so this branch runs only
                // after a date was picked; otherwise the view model loads with whatever
                // CurrentMonth it already holds.
                if (selecteddate != null || dateselected!=null)
                {
                    AttendanceSummaryViewModel.CurrentMonth = selecteddate;
                    await AttendanceSummaryViewModel.ExecuteAttendanceListCommand();
                }
                else
                {
                    await AttendanceSummaryViewModel.ExecuteAttendanceListCommand();
                }
                // Labels are read only after the awaited load finishes, so they reflect the loaded
                // month; if the load throws, the catch leaves them unchanged.
                lblAttendanceCount.Text = AttendanceSummaryViewModel.dblAttendanceDays.ToString();
                lblAbsentCount.Text = AttendanceSummaryViewModel.dblAbsentDays.ToString();
                lblLeaveCount.Text = AttendanceSummaryViewModel.dblLeaveDays.ToString();
                lblLateCount.Text = AttendanceSummaryViewModel.dblLateDays.ToString();
                lblEarlyoutCount.Text = AttendanceSummaryViewModel.dblEarlyoutDays.ToString();
                lblOffdayCount.Text = AttendanceSummaryViewModel.dblOffDays.ToString();
                lblOvertimeCount.Text = AttendanceSummaryViewModel.dblovertimeDays.ToString();
                lblPendingCount.Text = AttendanceSummaryViewModel.dblpendingDays.ToString();
            }
            catch
            {

            }
        }

        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The icon is disabled for the length of the navigation so repeated taps cannot
                // queue several routes, and it is re-enabled on both success and failure.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch
            {
                personImg.IsEnabled = true;
            }
        }

        async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch
            {
                notiImg.IsEnabled = true;
            }
        }

        /// <summary>
        /// The flag is set before the awaited push and cleared after it completes, so taps that
        /// arrive while the page is being pushed return at once.
        /// </summary>
        async void Attendance_Tapped(object sender, EventArgs e)
        {
            
            if (disableMultiClickAtt)
                return;

            disableMultiClickAtt = true;
            // This handler and the absent, leave, late, early-out and off-day handlers pass
            // dateselected in "MM-yyyy" form, which stays null until a filter date is chosen.
            await Navigation.PushAsync(new frmAttendance("attendance",AttendanceSummaryViewModel.objDashboardDetail,dateselected));

            disableMultiClickAtt = false;
            return;
        }

        async void Absent_Tapped(object sender, EventArgs e)
        {
          

            if (disableMultiClickAbsent)
                return;
            disableMultiClickAbsent = true;

            await Navigation.PushAsync(new frmAbsent("absent", AttendanceSummaryViewModel.objDashboardDetail, dateselected));

            disableMultiClickAbsent = false;
            return;
        }

        async void Leave_Tapped(object sender, EventArgs e)
        {
           

            if (disableMultiClickLeave)
                return;

            disableMultiClickLeave = true;
            await Navigation.PushAsync(new frmLeave("leave", AttendanceSummaryViewModel.objDashboardDetail, dateselected));

            disableMultiClickLeave = false;
            return;
        }

        async void Late_Tapped(object sender, EventArgs e)
        {
          

            if (disableMultiClickLate)
                return;
            disableMultiClickLate = true;

            await Navigation.PushAsync(new frmLate("late", AttendanceSummaryViewModel.objDashboardDetail, dateselected));

            disableMultiClickLate = false;
            return;
        }

        async void EarlyOut_Tapped(object sender, EventArgs e)
        {
         
            if (disableMultiClickEarlyOut)
                return;
            disableMultiClickEarlyOut = true;

            await Navigation.PushAsync(new frmEarlyout("earlyout", AttendanceSummaryViewModel.objDashboardDetail, dateselected));

            disableMultiClickEarlyOut = false;
            return;
        }

        async void OffDay_Tapped(object sender, EventArgs e)
        {
           

            if (disableMultiClickOffDay)
                return;

            disableMultiClickOffDay = true;
            await Navigation.PushAsync(new frmOffDay("offday", AttendanceSummaryViewModel.objDashboardDetail, dateselected));

            disableMultiClickOffDay = false;
            return;
        }
        async void Overtime_Tapped(object sender, EventArgs e)
        {
            

            if (disableMultiClickOverTime)
                return;
            disableMultiClickOverTime = true;

            // Overtime, pending and rule pages get selecteddate in "yyyy-MM" form instead of
            // dateselected.
            await Navigation.PushAsync(new frmOverTime("overtime", AttendanceSummaryViewModel.objDashboardDetail, selecteddate));

            disableMultiClickOverTime = false;
            return;
        }

        async void Pending_Tapped(object sender, EventArgs e)
        {
            
            if (disableMultiClickPending)
                return;
            disableMultiClickPending = true;

            await Navigation.PushAsync(new frmPending("pending", AttendanceSummaryViewModel.objDashboardDetail, selecteddate));

            disableMultiClickPending = false;
            return;
        }

        async void Rule_Tapped(object sender, EventArgs e)
        {
            try
            {

                if (disableMultiClickRule)
                    return;

                disableMultiClickRule = true;

                // The tapped Grid's BindingContext is expected to be a Rules item; if the sender
                // is not a Grid, the "as" cast gives null and the member access throws, which the
                // catch handles.
                Rules rlrule = ((sender as Xamarin.Forms.Grid).BindingContext as Rules);

                await Navigation.PushAsync(new frmRuleDeatil("rules", AttendanceSummaryViewModel.objDashboardDetail, rlrule, selecteddate));

                disableMultiClickRule = false;
                return;
            }
            catch (Exception)
            {
                disableMultiClickRule = false;
                return;
            }
            finally
            {
                // Runs on every exit from the try, including the early return, so the flag is
                // cleared whichever way the method leaves.
                disableMultiClickRule = false;
            }
        }

        async void Filter_TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // The constructor's subscription handles the DateTime that this popup type sends
                // under "Filter_Date_Object", which reloads the page for the new month.
                await PopupNavigation.Instance.PushAsync(new AttendanceSummaryFilterPopUpPage());
            }
            catch (Exception)
            {

            }
        }
    }
}
