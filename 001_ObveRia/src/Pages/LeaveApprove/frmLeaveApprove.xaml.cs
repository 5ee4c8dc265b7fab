/*
 * Code-behind for a Xamarin.Forms page that lists leave requests for approval. It builds a
 * one-month date range and a filter object, hands them to the view model, and lets the view model
 * load or refresh the list bound to the page. Each constructor creates the view model with a
 * reference to this page and binds it, then sizes the named controls from App._SCREEN_WIDTH after
 * InitializeComponent. On every appearing the page resets its selection UI, reloads the list and
 * asks a shared API for the final-approver setting. The segmented control switches the view
 * model's status filter and reloads, and tapping an item opens either a multi-leave list or a
 * single request detail.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels.LeaveApproveViewModel;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveApprove : ContentPage
    {
        /// <summary>
        /// Held so the page can set PostDataObject, Headers, SegStatus and isIncludeResignthisMonth
        /// before running the view model's load commands.
        /// </summary>
        LeaveApproveViewModel LeaveApproveViewModel;
        /// <summary>
        /// Month the list is filtered on. Outside the current month it is sent as FromDate
        /// unchanged rather than moved to the 1st, so the range starts on this exact day.
        /// </summary>
        public DateTime dateselection;
        int CurrentSegmentedControl = 0;

        /// <summary>
        /// Points at the view model's collection as it was at construction; a later load that swaps
        /// the view model's collection does not update this field.
        /// </summary>
        public ObservableCollection<LeaveRequest> _leaveApprove;
        private int CurrentPageNumber = 1;
        public string leave_req_json_string = "";
        JObject leaveRequestJson;

        /// <summary>
        /// Re-read from the view model after every load or refresh.
        /// </summary>
        ObservableCollection<LeaveRequest> LeaveApproveSource;
        JObject objLeaveApprove_Detail = new JObject();
        RadListView LeaveSelectedItems;
        /// <summary>
        /// Reset together with FirstTime and LeaveSelectedItems each time the page appears.
        /// </summary>
        LeaveRequest LeaveSelectedItems_FirstTime = null;
        int FirstTime = 1;

        public frmLeaveApprove(DateTime dateSelect, bool isTab)
        {
            // Assigned before InitializeComponent, so bindings created while the XAML is loaded
            // already have their source.
            BindingContext = LeaveApproveViewModel = new LeaveApproveViewModel(this);
            _leaveApprove = LeaveApproveViewModel.LeaveApproveSource;

            dateselection = dateSelect;

            // Named controls such as segControl and cmrDatePicker are only usable after this call,
            // which is why all sizing follows it.
            InitializeComponent();

            if (App._IsSupportXF_Ios)
                StkSeg_Underline.IsVisible = false;

            segControl.SelectedIndex = 0;
            var app_width = App._SCREEN_WIDTH;
            // Leaves a 26-unit margin; a 375-wide screen gives the segmented control a width of
            // 349.
            segControl.WidthRequest = app_width - 26;

            cmrDatePicker.DateSelecting = dateSelect;

            // Each button gets 40% of the screen width, e.g. 375 / 2.5 = 150, so both buttons
            // together take 300.
            BtnApprove.WidthRequest = app_width / 2.5;
            BtnReject.WidthRequest = app_width / 2.5;
        }

        /// <summary>
        /// Same setup as the first constructor, except that taps picks the initially selected
        /// segment instead of 0.
        /// </summary>
        public frmLeaveApprove(DateTime dateSelect, bool isTab, int taps)
        {
            BindingContext = LeaveApproveViewModel = new LeaveApproveViewModel(this);
            _leaveApprove = LeaveApproveViewModel.LeaveApproveSource;

            dateselection = dateSelect;

            InitializeComponent();

            if (App._IsSupportXF_Ios)
                StkSeg_Underline.IsVisible = false;

            segControl.SelectedIndex = taps;
            var app_width = App._SCREEN_WIDTH;
            segControl.WidthRequest = app_width - 26;

            cmrDatePicker.DateSelecting = dateSelect;

            BtnApprove.WidthRequest = app_width / 2.5;
            BtnReject.WidthRequest = app_width / 2.5;
        }

        /// <summary>
        /// Same setup, but the date falls back to the current time.
        /// </summary>
        public frmLeaveApprove()
        {
            BindingContext = LeaveApproveViewModel = new LeaveApproveViewModel(this);
            _leaveApprove = LeaveApproveViewModel.LeaveApproveSource;

            dateselection = DateTime.Now;

            InitializeComponent();

            segControl.SelectedIndex = 0;
            if (App._IsSupportXF_Ios)
                StkSeg_Underline.IsVisible = false;

            var app_width = App._SCREEN_WIDTH;
            segControl.WidthRequest = app_width - 26;

            cmrDatePicker.DateSelecting = dateselection;

            BtnApprove.WidthRequest = app_width / 2.5;
            BtnReject.WidthRequest = app_width / 2.5;
        }
        private object _scrollItem { get; set; }
        private object T = App.alertDialogWarningConfig;
        #region LOCALIZATION

        const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Reads the same base name as ResourceId from the assembly that contains
        /// TranslateExtension.
        /// </summary>
        dynamic resmgr = new ResourceManager(
        "ObveRia.Resources.AppResources",
        typeof(TranslateExtension).GetTypeInfo().Assembly);

        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;

        string ConfirmTitle, ConfirmMessage;
        string Yes;
        string titleMessage = "", message = "", loadingMessage = "", No = string.Empty;
        #endregion
        async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            try
            {
                // Disabled while the navigation is awaited so repeated taps cannot start a second
                // navigation; it is re-enabled on success and in the catch.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex) { notiImg.IsEnabled = true; }
        }
        bool includeResignthismonth;
        async void resignFilter_Tapped(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new AttendanceApprove.ResignFilterPopUpPage("LeaveApprove"), true);
                // When the popup sends a Boolean under this message name, the flag is stored,
                // copied to the view model and the list is reloaded with it.
                MessagingCenter.Subscribe<AttendanceApprove.ResignFilterPopUpPage, Boolean>(this, "LeaveIncludeResignthismonth", (objSender, arg) =>
                {
                    includeResignthismonth = arg;
                    LeaveApproveViewModel.isIncludeResignthisMonth = includeResignthismonth;
                    LoadLeaveApprove();
                });
            }
            catch (Exception)
            {

            }
        }
        private bool isSelectionCancel = false;
        private bool AfterCancel = false;
        private bool AfterSwipe;
        /// <summary>
        /// Pull-to-refresh handler. It builds the same request as LoadLeaveApprove but runs
        /// LoadRefreshCommand and then ends the list's refresh indicator.
        /// </summary>
        void LeaveApprove_Refresh(object sender, PullToRefreshRequestedEventArgs e)
        {
            //Get Current Month First Day + Current Month Last Day
            DateTime currentTimeStamp = DateTime.Now;
            JObject postData_Current = new JObject();
            int currentDate = currentTimeStamp.Month;
            DateTime firstDay = new DateTime(currentTimeStamp.Year, currentTimeStamp.Month, 1);
            // Adding one month to the 1st and then subtracting one day gives the last day of the
            // month, e.g. the 28th for February in a non-leap year.
            DateTime lastDay = firstDay.AddMonths(1).AddDays(-1);

            // The year is also checked, so the same month in another year still counts as not
            // current.
            if (dateselection.Month != currentDate || dateselection.Year != currentTimeStamp.Year)
            {
                DateTime firstMonthDay = dateselection;
                // From the 15th of a month this gives the 14th of the next month.
                var lastMonthDay = firstMonthDay.AddMonths(1).AddDays(-1);
                postData_Current.Add("FromDate", firstMonthDay);
                postData_Current.Add("ToDate", lastMonthDay);
            }
            else
            {
                postData_Current.Add("FromDate", firstDay);
                postData_Current.Add("ToDate", lastDay);
            }

            postData_Current.Add("IsInit", true);
            postData_Current.Add("valCri", "");
            postData_Current.Add("NormalView", true);
            // Asks for the first page of ten rows, starting at row 1.
            postData_Current.Add("Cur_Row", 1);
            postData_Current.Add("limitRow", 10);
            postData_Current.Add("showApproved", false);

            var headers_Current = new Dictionary<string, string>()
                    {
                        { "currentMenu", "Leave Approve" },
                    };

            try
            {
                // The view model reads these values when the command runs, so they must be set
                // before Execute.
                LeaveApproveViewModel.PostDataObject = postData_Current;
                LeaveApproveViewModel.Headers = headers_Current;
                LeaveApproveViewModel.LoadRefreshCommand.Execute(null);
                LeaveApproveSource = LeaveApproveViewModel.LeaveApproveSource;
                ListViewLeaveApprove.EndRefresh(false);
            }
            catch (Exception ex)
            {

            }

        }
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                personImg.IsEnabled = true;
            }
        }
        /// <summary>
        /// Runs each time the page appears and puts it back into its normal, non-selecting state
        /// before reloading.
        /// </summary>
        async void ContentPage_Appearing(object sender, EventArgs e)
        {

            try
            {
                base.OnAppearing();
                LeaveSelectedItems = null;
                LeaveSelectedItems_FirstTime = null;
                FirstTime = 1;
                isSelectionCancel = false;
                StkLeaveSelection.IsVisible = false;
                StkDatePicker.IsVisible = true;
                segContainer.IsVisible = true;
                lblLeaveRequestCount.Text = "0 item selected";
                StkApproveAndRejectButton.IsVisible = false;
                // Single selection started by a hold gesture is the normal mode;
                // LeaveApproveListItemTabbed only navigates while the gesture is Hold.
                ListViewLeaveApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
                ListViewLeaveApprove.SelectionGesture = SelectionGesture.Hold;
                AfterCancel = false;

                // Paging restarts at the first page on every appearance.
                CurrentPageNumber = 1;
                leaveRequestJson = new JObject();
                LoadLeaveApprove();

                var headers = new Dictionary<string, string>()
                    {
                        { "currentMenu", "Attendance Approve" },
                    };

                // Asks the AttendanceApprove endpoint for the isleaveapproverfinal setting. The
                // "data" value is kept as a string in IsFinalApproverSetting.
                JObject checkApprover = new JObject();
                checkApprover.Add("checkFieldName", "isleaveapproverfinal");
                var getIsFinalApprover = JObject.Parse(await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "checkApproverSetting", checkApprover, true, headers));
                // If the response cannot be parsed or has no "data", the exception is swallowed
                // and the setting keeps its previous value, "" at first.
                IsFinalApproverSetting = getIsFinalApprover["data"].ToString();

            }
            catch (Exception ex)
            {

            }



        }
        string IsFinalApproverSetting = "";
        /// <summary>
        /// Public so that other code, such as the resign-filter popup callback, can trigger a
        /// reload. The work is posted to the main thread because it changes the collection that the
        /// list is bound to.
        /// </summary>
        public void LoadLeaveApprove()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                //Get Current Month First Day + Current Month Last Day
                DateTime currentTimeStamp = DateTime.Now;
                JObject postData_Current = new JObject();
                int currentDate = currentTimeStamp.Month;
                DateTime firstDay = new DateTime(currentTimeStamp.Year, currentTimeStamp.Month, 1);
                DateTime lastDay = firstDay.AddMonths(1).AddDays(-1);

                if (dateselection.Month != currentDate || dateselection.Year != currentTimeStamp.Year)
                {
                    DateTime firstMonthDay = dateselection;
                    var lastMonthDay = firstMonthDay.AddMonths(1).AddDays(-1);
                    postData_Current.Add("FromDate", firstMonthDay);
                    postData_Current.Add("ToDate", lastMonthDay);
                }
                else
                {
                    postData_Current.Add("FromDate", firstDay);
                    postData_Current.Add("ToDate", lastDay);
                }

                postData_Current.Add("IsInit", true);
                postData_Current.Add("valCri", "");
                postData_Current.Add("NormalView", true);
                postData_Current.Add("Cur_Row", 1);
                postData_Current.Add("limitRow", 10);
                postData_Current.Add("showApproved", false);

                var headers_Current = new Dictionary<string, string>()
                    {
                        { "currentMenu", "Leave Approve" },
                    };

                try
                {
                    LeaveApproveViewModel.PostDataObject = postData_Current;
                    LeaveApproveViewModel.Headers = headers_Current;
                    // Uses LoadItemsCommand, while pull-to-refresh uses LoadRefreshCommand; both
                    // read the same PostDataObject and Headers.
                    LeaveApproveViewModel.LoadItemsCommand.Execute(null);
                    LeaveApproveSource = LeaveApproveViewModel.LeaveApproveSource;
                }
                catch (Exception ex)
                {

                }
            });
        }

        /// <summary>
        /// Navigation on tap only happens while the list is in its normal hold-to-select mode.
        /// </summary>
        async void LeaveApproveListItemTabbed(object sender, ItemTapEventArgs e)
        {
            if (ListViewLeaveApprove.SelectionGesture == SelectionGesture.Hold)
            {
                try
                {
                    LeaveRequest selectedLeave = e.Item as LeaveRequest;
                    if (selectedLeave != null)
                    {
                        // Multi-leave requests get their own list page; the return keeps the
                        // single-detail page from being pushed as well.
                        if (selectedLeave.IsMultiLeave == true)
                        {
                            await Navigation.PushAsync(new frmMultiLeaveList(selectedLeave));
                            return;
                        }
                        // Passes the request, the employee name, null and the "FromLeaveList" tag
                        // to the detail page.
                        await Navigation.PushAsync(new frmLeaveRequestDetail(selectedLeave, selectedLeave.EmployeeName, null, "FromLeaveList"));
                    }
                }
                catch (Exception ex) { };
            }
        }
        /// <summary>
        /// Highlights the box at the selected position, sets the matching status filter and reloads
        /// with the last PostDataObject. Index 0 maps to Pending, 1 to Approved, 2 to Rejected and
        /// 3 to All. Any other index does nothing.
        /// </summary>
        void OnClickSegmentedControl(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {
            try
            {
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;

                        LeaveApproveViewModel.SegStatus = "Pending";
                        LeaveApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 1:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        LeaveApproveViewModel.SegStatus = "Approved";
                        LeaveApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 2:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;
                        LeaveApproveViewModel.SegStatus = "Rejected";
                        LeaveApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 3:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        LeaveApproveViewModel.SegStatus = "All";
                        LeaveApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                }
            }
            catch (Exception ex) { }
        }
    }
}
