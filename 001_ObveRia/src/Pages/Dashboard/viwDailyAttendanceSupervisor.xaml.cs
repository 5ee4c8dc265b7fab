/*
 * Shows a supervisor's daily attendance dashboard. The constructor binds a fresh view model and
 * sizes five summary labels to the screen. Each reload packs a date, with its time stripped, into
 * a JObject under "Date", assigns it to the view model's SelectDate and runs LoadItemsCommand.
 * Gauge taps push a list page with the current date, a detail key and the team-view flag. The
 * filter handler opens a popup and listens for one "IsViewAsTeam" message. The handlers and the
 * load method catch and ignore all exceptions.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels;
using ObveRia.Views;
using ObveRia.Pages.Dashboard;
using System.Resources;
using System.Reflection;
using Rg.Plugins.Popup.Services;
using ObveRia.Helpers;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.AppCenter;

using Plugin.Multilingual;
using Newtonsoft.Json.Linq;
using ObveRia.ViewModels.DailyAttendanceSupervisorViewModel;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viwDailyAttendanceSupervisor : ContentView
    {
        /// <summary>
        /// Reused by the date-change handler. The other loads build their own local JObject
        /// instead.
        /// </summary>
        private JObject _par = new JObject();
        DailyAttendanceSupervisorViewModel DailyAttendanceSupervisorViewModel;
        public DateTime selectDate;
        public string DetailPage;

        private const string RESOURCEID = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Team-view flag. It starts true, is passed to the popup and list pages, and changes only
        /// when the popup reports a different value.
        /// </summary>
        private bool _CurrentSelectedView = true;
        public viwDailyAttendanceSupervisor()
        {
            // Set the BindingContext.
            BindingContext = DailyAttendanceSupervisorViewModel = new DailyAttendanceSupervisorViewModel();
            // Initialize the Xaml.
            InitializeComponent();

            var screenWidth = App._SCREEN_WIDTH;
            // Each label gets the screen width divided by 4.2, so a width of 420 gives 100 per
            // label.
            lblAttendance.WidthRequest = screenWidth / 4.2;
            lblLeave.WidthRequest = screenWidth / 4.2;
            lblOffDay.WidthRequest = screenWidth / 4.2;
            lblAbsent.WidthRequest = screenWidth / 4.2;
            lblPendingDay.WidthRequest = screenWidth / 4.2;
        }
        /// <summary>
        /// Loads today's data and sets the picker to today. It must be called by the owner, because
        /// the constructor loads nothing.
        /// </summary>
        public void LoadDailyattendanceSupervisor()
        {
            try
            {
                selectDate = new DateTime();
                selectDate = DateTime.Now;
                // Drops the time of day, so 14:35 on a given day becomes midnight of that day.
                selectDate = new DateTime(selectDate.Year, selectDate.Month, selectDate.Day);
                cmrDatePicker.DateSelecting = selectDate;
                JObject _par = new JObject();
                _par.Add("Date", selectDate);
                DailyAttendanceSupervisorViewModel.SelectDate = _par;
                DailyAttendanceSupervisorViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception ex)
            {

            }
        }
        #region DailyAttendanceSupervisor
        /// <summary>
        /// Runs when the picker's date changes and reloads the data for the new day.
        /// </summary>
        private void CustomDatePicker_DayView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            try
            {
                _par = new JObject();
                selectDate = new DateTime();
                // The cast assumes the sender is a DatePicker. If it is not, the exception is
                // swallowed and nothing reloads.
                selectDate = ((DatePicker)senderdate).Date;
                selectDate = new DateTime(selectDate.Year, selectDate.Month, selectDate.Day);
                _par.Add("Date", selectDate);
                DailyAttendanceSupervisorViewModel.SelectDate = _par;
                DailyAttendanceSupervisorViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        async void OnRadialGaugeTap(object sender, EventArgs e)
        {
            try
            {
                // The key tells the list page which detail set to show. The date and flag come
                // from the last load.
                DetailPage = "DailyAttendance";
                await Navigation.PushAsync(new frmDailyAttendanceSupervisorList(selectDate, DetailPage, _CurrentSelectedView));
            }
            catch (Exception ex)
            {
            }
        }

        async void OnRadialGaugeTapEarlyOut(object sender, EventArgs e)
        {
            try
            {
                DetailPage = "DailyEarlyOut";
                await Navigation.PushAsync(new frmDailyAttendanceSupervisorList(selectDate, DetailPage, _CurrentSelectedView));
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Despite the method name, this handler sends the "DailyLate" key.
        /// </summary>
        async void OnRadialGaugeTapLeave(object sender, EventArgs e)
        {
            try
            {
                DetailPage = "DailyLate";
                await Navigation.PushAsync(new frmDailyAttendanceSupervisorList(selectDate, DetailPage, _CurrentSelectedView));
            }
            catch (Exception ex)
            {
            }
        }
        async void DailyAttendanceSupervisorFilter(object sender, EventArgs e)
        {
            try
            {
                var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
                ResourceManager resmgr = new ResourceManager(RESOURCEID, assembly);
                var currentCulture = CrossMultilingual.Current.CurrentCultureInfo;

                await PopupNavigation.Instance.PushAsync(new SupervisorFilterPopUpPage(_CurrentSelectedView));

                // The subscription is registered after the popup push has been awaited. The
                // handler updates the flag and the view model.
                MessagingCenter.Subscribe<SupervisorFilterPopUpPage, Boolean>(this, "IsViewAsTeam", (objSender, arg) =>
                {
                    Boolean _newIsChecked = arg;

                    // Reloads only when the choice differs from the current flag, so confirming
                    // the same option does nothing.
                    if (_CurrentSelectedView != _newIsChecked)
                    {
                        _CurrentSelectedView = _newIsChecked;
                        JObject _par = new JObject();
                        // Takes the date from the picker's DateSelecting rather than from
                        // selectDate.
                        _par.Add("Date", cmrDatePicker.DateSelecting);
                        DailyAttendanceSupervisorViewModel.SelectDate = _par;
                        DailyAttendanceSupervisorViewModel.IsViewAsTeam = _newIsChecked;
                        DailyAttendanceSupervisorViewModel.LoadItemsCommand.Execute(null);
                    }
                    // Removes the subscription after the first message, so repeated filter opens
                    // do not stack listeners.
                    MessagingCenter.Unsubscribe<SupervisorFilterPopUpPage, Boolean>(this, "IsViewAsTeam");
                });
            }
            catch (Exception ex)
            {
            }
        }

    }
}
