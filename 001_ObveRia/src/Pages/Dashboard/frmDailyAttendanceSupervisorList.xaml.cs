/*
 * Builds the request that the supervisor daily-attendance list loads from, and reloads the list
 * when the page appears, the date changes or a status segment is picked. The page starts in one of
 * three modes given by its detail-page string: full attendance with status segments, early-out
 * only or late only. Each load rebuilds a JSON body of the form {data, gridState} and stores it in
 * the view model's PostDataObject. It then runs LoadDailyAttendanceList; segment taps change only
 * SegStatus and reuse the last body. A flag set by the phone-call tap makes the next Appearing
 * skip one reload, and a second flag stops the filter popup from opening twice.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels.DailyAttendanceListSupervisorViewModel;
using Telerik.XamarinForms.Common;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using ObveRia.Helpers;
using Plugin.Multilingual;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDailyAttendanceSupervisorList : ContentPage
    {
        /// <summary>
        /// Serves as both the page's BindingContext and the only route to the data: every reload
        /// sets its properties and runs its LoadDailyAttendanceList command.
        /// </summary>
        private DailyAttendanceListSupervisorViewModel DailyAttendanceListSupervisorViewModel;
        /// <summary>
        /// The recognised modes are "DailyAttendance", "DailyEarlyOut" and "DailyLate"; any other
        /// value sends no "Type" and sets no title.
        /// </summary>
        public string detailPage = "";
        public DateTime dateselection;
        /// <summary>
        /// The request body as {"data": _par, "gridState": _gridState}; all three objects are
        /// replaced before each build because JObject.Add throws when a property name already
        /// exists.
        /// </summary>
        public JObject _postData = new JObject();
        public JObject _par = new JObject();
        public JObject _gridState = new JObject();
        /// <summary>
        /// Set by the phone-call tap so that exactly one following Appearing event skips its
        /// reload; that event clears it again.
        /// </summary>
        public bool fromPhCall = false;

        /// <summary>
        /// Re-entrancy guard for the filter button, true only while the filter popup is being
        /// pushed.
        /// </summary>
        private bool _LOADSTATUS = false;

        /// <summary>
        /// isViewasTeam is passed straight to the view model; the list itself is not loaded here
        /// but on the first Appearing event.
        /// </summary>
        public frmDailyAttendanceSupervisorList(DateTime selectDate, string DetailPage, bool isViewasTeam)
        {
            InitializeComponent();
            BindingContext = DailyAttendanceListSupervisorViewModel = new DailyAttendanceListSupervisorViewModel();
            DailyAttendanceListSupervisorViewModel.IsViewAsTeam = isViewasTeam;

            // On iOS with this flag set, the underline box under the segments is hidden.
            if (App._IsSupportXF_Ios == true)
            {
                underlineBoxView.IsVisible = false;
            }

            dateselection = selectDate;
            detailPage = DetailPage;
            // Seeds the custom date picker with the starting date, so the picker and dateselection
            // agree before any change event.
            cmrDatePicker.DateSelecting = selectDate;

            double SCREEN_WIDTH = App._SCREEN_WIDTH;
            double SCREEN_HEIGHT = App._SCREEN_HEIGHT;
            segControl.WidthRequest = SCREEN_WIDTH;

            // Empties the shared App company, department and designation lists each time a new
            // page is built, so the page starts with no earlier selections.
            App.Companies.Clear();
            App.Departments.Clear();
            App.Designations.Clear();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Normal path: reload on every appearance. After a phone call the reload is skipped
            // once and the flag is reset, so the list and its segment are kept.
            if(!fromPhCall)
            {
                base.OnAppearing();
                LoadAttendanceList();
            }
            else
            {
                fromPhCall = false;
            }


        }

        public void LoadAttendanceList()
        {
            // Page titles come from the AppResources resource set in the current multilingual
            // culture, looked up by their English key.
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // All control and title updates are queued on the UI thread; any exception inside is
            // swallowed, leaving the page as it was.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // Each full load moves the segment back to the first one, "All".
                    segControl.SelectedIndex = 0;
                    // Only the full-attendance mode shows and enables the status segments;
                    // early-out and late modes hide them.
                    if (detailPage != "DailyAttendance")
                    {
                        segContainer.IsVisible = false;
                        if(detailPage == "DailyEarlyOut")
                        {
                            Title = resmgr.GetString("Daily EarlyOut List", ci);
                        }
                        else if (detailPage == "DailyLate")
                        {
                            Title = resmgr.GetString("Daily Late List", ci);
                        }
                        
                    }
                    else if (detailPage == "DailyAttendance")
                    {
                        Title = resmgr.GetString("Daily Attendance List", ci);
                        segContainer.IsVisible = true;
                        segContainer.IsEnabled = true;
                    }

                    _par = new JObject();
                    _gridState = new JObject();
                    _postData = new JObject();

                    // Example: in "DailyLate" mode, data becomes {AttDate, Company, Department,
                    // Designation, Type:"Late"} and SegStatus becomes "Late". In "DailyAttendance"
                    // mode Type is "All" and SegStatus is left as it was.
                    _par.Add("AttDate", dateselection);
                    _par.Add("Company",DailyAttendanceListSupervisorViewModel.company);
                    _par.Add("Department",DailyAttendanceListSupervisorViewModel.department);
                    _par.Add("Designation",DailyAttendanceListSupervisorViewModel.designation);
                    if (detailPage == "DailyAttendance")
                    {
                        _par.Add("Type", "All");
                    }
                    else if (detailPage == "DailyEarlyOut")
                    {
                        _par.Add("Type", "EarlyOut");
                        DailyAttendanceListSupervisorViewModel.SegStatus = "EarlyOut";
                    }
                    else if(detailPage == "DailyLate")
                    {
                        _par.Add("Type", "Late");
                        DailyAttendanceListSupervisorViewModel.SegStatus = "Late";
                    }
                    // Every load asks for page 1 of 30 rows, sorted by EnrollNumber in ascending
                    // order.
                    _gridState.Add("sort", "EnrollNumber-asc");
                    _gridState.Add("page", 1);
                    _gridState.Add("pageSize", 30);

                    _postData.Add("data", _par);
                    _postData.Add("gridState", _gridState);
                    // The body must be in place before the command runs, because the command reads
                    // it from PostDataObject.
                    DailyAttendanceListSupervisorViewModel.PostDataObject = _postData;
                    DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                }
                catch (Exception)
                {

                }
            });

        }

        /// <summary>
        /// Rebuilds the same request body as LoadAttendanceList, with the picked date, but leaves
        /// the title, segments and segment index unchanged. The keys are the same and only their
        /// order differs.
        /// </summary>
        private void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            try
            {
                // The sender is cast to DatePicker; if that cast fails, the catch below drops the
                // change without reloading.
                dateselection = ((DatePicker)senderdate).Date;
                _par = new JObject();
                _postData = new JObject();
                _gridState = new JObject();

                _par.Add("AttDate", dateselection);
                if (detailPage == "DailyAttendance")
                {
                    _par.Add("Type", "All");
                }
                else if (detailPage == "DailyEarlyOut")
                {
                    _par.Add("Type", "EarlyOut");
                    DailyAttendanceListSupervisorViewModel.SegStatus = "EarlyOut";
                }
                else if (detailPage == "DailyLate")
                {
                    _par.Add("Type", "Late");
                    DailyAttendanceListSupervisorViewModel.SegStatus = "Late";
                }
                _par.Add("Company", DailyAttendanceListSupervisorViewModel.company);
                _par.Add("Department", DailyAttendanceListSupervisorViewModel.department);
                _par.Add("Designation", DailyAttendanceListSupervisorViewModel.designation);

                _gridState.Add("sort", "EnrollNumber-asc");
                _gridState.Add("page", 1);
                _gridState.Add("pageSize", 30);

                _postData.Add("data", _par);
                _postData.Add("gridState", _gridState);
                DailyAttendanceListSupervisorViewModel.PostDataObject = _postData;
                DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Highlights the picked segment's box in the accent colour and resets the other five to
        /// the theme's SecondaryBackgroundColor. It then reloads with a new SegStatus and the
        /// existing PostDataObject.
        /// </summary>
        private void OnClickSegmentedControl(object sender, ValueChangedEventArgs<int> e)
        {
            try
            {
                // Index order differs from the box field order: 0 All, 1 AttendanceOnly, 2 Onduty,
                // 3 Leave, 4 "Off Day", 5 Absent. For example, index 2 highlights boxOnDuty.
                // Indexes outside 0–5 do nothing.
                switch (e.NewValue)
                {
                    case 0:
                        {
                            boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                            boxAttendance.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxLeave.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDay.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                            DailyAttendanceListSupervisorViewModel.SegStatus = "All";
                            DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                        }
                        break;
                    case 1:
                        {
                            boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxAttendance.BackgroundColor = Color.FromHex("#07A3F2");
                            boxLeave.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDay.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                            DailyAttendanceListSupervisorViewModel.SegStatus = "AttendanceOnly";
                            DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                        }
                        break;
                    case 2:
                        {
                            boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxAttendance.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxLeave.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDay.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOnDuty.BackgroundColor = Color.FromHex("#07A3F2");

                            DailyAttendanceListSupervisorViewModel.SegStatus = "Onduty";
                            DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                        }
                        break;
                    case 3:
                        {
                            boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxAttendance.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxLeave.BackgroundColor = Color.FromHex("#07A3F2");
                            boxOffDay.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                            DailyAttendanceListSupervisorViewModel.SegStatus = "Leave";
                            DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                        }
                        break;
                    case 4:
                        {
                            boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxAttendance.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxLeave.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDay.BackgroundColor = Color.FromHex("#07A3F2");
                            boxOffDayAbsent.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                            DailyAttendanceListSupervisorViewModel.SegStatus = "Off Day";
                            DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                        }
                        break;
                    case 5:
                        {
                            boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxAttendance.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxLeave.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDay.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                            boxOffDayAbsent.BackgroundColor = Color.FromHex("#07A3F2");
                            boxOnDuty.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                            DailyAttendanceListSupervisorViewModel.SegStatus = "Absent";
                            DailyAttendanceListSupervisorViewModel.LoadDailyAttendanceList.Execute(null);
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The tapped gesture's CommandParameter carries the number to dial; fromPhCall is set
        /// first, so even a failed dial skips the next reload.
        /// </summary>
        private void onPhoneCallTap(object sender, EventArgs e)
        {
            try
            {
                fromPhCall = true;
                // A null Parameter throws at ToString and ends in the outer catch, with fromPhCall
                // still set.
                TappedEventArgs _TappedEventArgs = (TappedEventArgs)e;
                string number = _TappedEventArgs.Parameter.ToString();
                try
                {
                    PhoneDialer.Open(number);
                }
                catch (ArgumentNullException)
                {
                    // Number was null or white space
                }
                catch (FeatureNotSupportedException)
                {
                    // Phone Dialer is not supported on this device.
                }
                catch (Exception)
                {
                    // Other error has occurred.
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Opens the filter popup for the "DailyAttendance" filter page after filterSubscribe runs.
        /// </summary>
        private async void dailyAttendanceFilter(object sender, EventArgs e)
        {
            // A second tap while a push is in progress returns at once, so only one popup is
            // opened.
            if (_LOADSTATUS) return;
            _LOADSTATUS = true;
            filterSubscribe();
            await PopupNavigation.Instance.PushAsync(new Pages.FilterforPages.frmFilterforPages("DailyAttendance"));

            // Cleared once the push await finishes, so the button works again.
            _LOADSTATUS = false;

        }

    }
}
