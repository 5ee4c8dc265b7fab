/*
 * Shows one month of overtime requests for a manager and lets them approve the selected ones. Each
 * constructor creates a view model, makes it the binding context and aliases its source
 * collection, then sizes the controls from the screen width. Every appearance, date change or
 * resign-filter reply posts a month-range query with paging fields to the view model and runs one
 * of its load commands. A tap opens a request's detail page while the list is in single,
 * tap-to-select mode. A selection change under the "Pending" status switches the list to
 * multi-select with an approve/reject bar, and btnGPS_Approve_Click then sends one approval per
 * selected item and reloads the list.
 */
using Acr.UserDialogs;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.LatestVersion;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.Pages.AttendanceApprove;
using ObveRia.Resources;


namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// The page's only view model; it is also the BindingContext, so XAML bindings and the code
        /// here act on the same instance.
        /// </summary>
        ObveRia.ViewModels.OvertimeApproveViewModel.OvertimeApproveViewModel OvertimeApproveViewModel;
        /// <summary>
        /// Only its year and month reach the server: every query spans the first to the last day of
        /// that month.
        /// </summary>
        public DateTime dateselection;
        /// <summary>
        /// Mirrors the segment index (0 to 3) last chosen through SegControl_OTRequest.
        /// </summary>
        int CurrentSegmentedControl = 0;
        private JObject overtimeRequestJsondatechange;
        private bool IsLoading = false;
        /// <summary>
        /// Reset to 1 on each appearance and date change.
        /// </summary>
        private int CurrentPageNumber = 1;
        private List<Models.Local.OvertimeRequest> ret_object = new List<Models.Local.OvertimeRequest>();
        private List<Models.Local.OvertimeRequest> lstOriginalList = new List<Models.Local.OvertimeRequest>();
        /// <summary>
        /// Holds the JSON for the single request being approved; each pass of the approval loop
        /// overwrites it.
        /// </summary>
        private JObject ot_req_json;
        private JObject OvertimeRequestJsonNew;
        /// <summary>
        /// During approval, holds the selected requests; after the reload it is replaced by the
        /// reloaded source list.
        /// </summary>
        List<Models.Local.OvertimeRequest> ot_req;
        /// <summary>
        /// This and OvertimeApproveSource both point at the view model's OvertimeApproveSource
        /// collection, so any change the view model makes shows through either field.
        /// </summary>
        public ObservableCollection<Models.Local.OvertimeRequest> _overTimeApprove;
        ObservableCollection<Models.Local.OvertimeRequest> OvertimeApproveSource;
        /// <summary>
        /// The list view taken from the selection-changed sender; its SelectedItems is read for the
        /// count and extended with the first selected item.
        /// </summary>
        RadListView OvertimeSelectedItems;
        /// <summary>
        /// The item selected when FirstTime was 1, re-added to the multi-selection on a later pass
        /// so the row that started selection mode stays counted.
        /// </summary>
        Models.Local.OvertimeRequest OvertimeSelectedItems_FirstTime;
        /// <summary>
        /// While true, SelectionItemMode does not switch the list into multi-select mode.
        /// </summary>
        bool isSelectionCancel = false;
        /// <summary>
        /// While true, the next SelectionItemMode update leaves the count label alone, then clears
        /// the flag.
        /// </summary>
        bool AfterCancel = false;
        /// <summary>
        /// While true, reselecting the same item skips one SelectionItemMode call;
        /// OnSelectionChanged clears it afterwards.
        /// </summary>
        bool AterSwipe = false;
        private Models.Local.OvertimeRequest ot_Req = new Models.Local.OvertimeRequest();
        /// <summary>
        /// Receives the JObject that frmOvertimeApproveDetail sends on the "OTApprove_Object"
        /// message.
        /// </summary>
        JObject objOvertimeApprove_Detail = new JObject();
        /// <summary>
        /// Base name of the resource set loaded by resmgr below.
        /// </summary>
        const string ResourceId = "ObveRia.Resources.AppResources";
        XF.Material.Forms.UI.Dialogs.Configurations.MaterialAlertDialogConfiguration T = App.alertDialogWarningConfig;
        /// <summary>
        /// Keeps the event args of the last approve or reject click.
        /// </summary>
        object approverejectvalues = null;
        /// <summary>
        /// ConfirmTitle, ConfirmMessage, Yes and No feed the confirmation dialog shown before
        /// approving.
        /// </summary>
        string ConfirmTitle;
        string ConfirmMessage;
        string Yes;
        /// <summary>
        /// Counts SelectionItemMode calls: 1 means no first item has been captured yet; OnAppearing
        /// resets it.
        /// </summary>
        int FirstTime = 1;
        /// <summary>
        /// Set by the resign-filter popup reply and copied into the view model before reloading.
        /// </summary>
        bool includeResignthismonth = false;
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        string titleMessage = "";
        string message = "";
        string loadingMessage = "";
        int ot_approvetype = 1;
        string No = string.Empty;

        /// <summary>
        /// Opens on segment 0 with the list scoped to the month of dateSelect.
        /// </summary>
        public frmOvertimeApprove(DateTime dateSelect, bool isTab)
        {
            // The source fields alias the view model's collection, so the page and the bound list
            // share one collection.
            var ch = new ObveRia.ViewModels.OvertimeApproveViewModel.OvertimeApproveViewModel();
            BindingContext = OvertimeApproveViewModel = ch;
            _overTimeApprove = OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
            dateselection = dateSelect;
            InitializeComponent();

            // When App._IsSupportXF_Ios is set, the underline strip below the segments is hidden.
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            segControl.SelectedIndex = 0;

            // With a width of 390, the segmented control gets 364 and each button 156.
            var width = App._SCREEN_WIDTH;
            segControl.WidthRequest = width - 26;
            BtnApprove.WidthRequest = width / 2.5;
            BtnReject.WidthRequest = width / 2.5;

            cmrDatePicker.DateSelecting = dateSelect;

           
        }


        /// <summary>
        /// Same setup as the first constructor, but opens on the segment index given in taps.
        /// </summary>
        public frmOvertimeApprove(DateTime dateSelect, bool isTab, int taps)
        {
            var ch = new ObveRia.ViewModels.OvertimeApproveViewModel.OvertimeApproveViewModel();
            BindingContext = OvertimeApproveViewModel = ch;
            _overTimeApprove = OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
            dateselection = dateSelect;
            InitializeComponent();

            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            segControl.SelectedIndex = taps;

            var width = App._SCREEN_WIDTH;
            segControl.WidthRequest = width - 26;
            BtnApprove.WidthRequest = width / 2.5;
            BtnReject.WidthRequest = width / 2.5;

            cmrDatePicker.DateSelecting = dateSelect;

        }

        /// <summary>
        /// Uses the current date, so the list opens on the present month.
        /// </summary>
        public  frmOvertimeApprove()
        {
            var ch = new ObveRia.ViewModels.OvertimeApproveViewModel.OvertimeApproveViewModel();
            BindingContext = OvertimeApproveViewModel = ch;
            _overTimeApprove = OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
            dateselection = DateTime.Now;
            InitializeComponent();
            segControl.SelectedIndex = 0;

            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            var width = App._SCREEN_WIDTH;
            segControl.WidthRequest = width - 26;
            BtnApprove.WidthRequest = width / 2.5;
            BtnReject.WidthRequest = width / 2.5;

            cmrDatePicker.DateSelecting = dateselection;

           

        }

        /// <summary>
        /// Runs every time the page shows, including on return from the detail page, so selection
        /// mode and its flags are reset before the list reloads.
        /// </summary>
        protected override void OnAppearing()
        {

            CurrentPageNumber = 1;
            base.OnAppearing();


            OvertimeSelectedItems = null;
            OvertimeSelectedItems_FirstTime = null;
            FirstTime = 1;
            isSelectionCancel = false;
            StkOvertimeSelection.IsVisible = false;
            StkDatePicker.IsVisible = true;
            segContainer.IsVisible = true;
            // Uses the same singular wording for zero that SelectionItemMode uses for 0 or 1
            // items.
            lblOvertimeRequestCount.Text = "0 item selected";
            StkApproveAndRejectButton.IsVisible = false;

            // Back to single selection by tap, which is the mode OvertimeApproveItemTabbed
            // requires before it opens a detail page.
            ListViewOvertimeRequest.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
            ListViewOvertimeRequest.SelectionGesture = SelectionGesture.Tap;
            // ot_req and ot_req_json are reset here.
            ot_req = new List<Models.Local.OvertimeRequest>();
            ot_req_json = new JObject();
            LoadOvertimeApprove();
        }
     
        /// <summary>
        /// The icon is disabled while navigation runs so a second tap cannot start another
        /// navigation; it is re-enabled on both success and failure.
        /// </summary>
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {

            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                notiImg.IsEnabled = true;

            }
        }

        /// <summary>
        /// Opens the resign filter popup, then subscribes to its "OTIncludeResignthismonth" reply;
        /// each reply sets the view model's flag and reloads the list.
        /// </summary>
        async void resignFilter_Tapped(object sender, EventArgs e)
        {
            try
            {

                await PopupNavigation.Instance.PushAsync(new ResignFilterPopUpPage("OTApprove"));


                MessagingCenter.Subscribe<ResignFilterPopUpPage, bool>(this, "OTIncludeResignthismonth", (objSender, arg) =>
                {
                    includeResignthismonth = arg;


                    OvertimeApproveViewModel.isIncludeResignthisMonth = includeResignthismonth;

                    LoadOvertimeApprove();
                });

            }
            catch
            {
                
            }
        }

        private async void OvertimeApprove_Refresh(object sender, PullToRefreshRequestedEventArgs e)
        {
           
        }

        /// <summary>
        /// Same pattern as the notification icon, navigating to the employee information route.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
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
        /// Queues the load on the main thread because it touches controls. Example: any day in a
        /// February of a leap year gives FromDate the 1st and ToDate the 29th, since the first of
        /// the next month minus one day is the month's last day.
        /// </summary>
        private void LoadOvertimeApprove()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                BusyLoading.IsBusy = true;
                overtime_request_list.IsVisible = false;
                

                // Paging restarts at row 1 so the query returns the first page.
                OvertimeApproveViewModel.currentRow = 1;
                JObject jsonMenu = new JObject();

                var OTRequest_GetDate = new DateTime(dateselection.Year, dateselection.Month, 1);

                var OTRequest_LastDate = OTRequest_GetDate.AddMonths(1).AddDays(-1);

                jsonMenu.Add("FromDate", OTRequest_GetDate);
                jsonMenu.Add("ToDate", OTRequest_LastDate);
                jsonMenu.Add("IsInit", true);
                jsonMenu.Add("valCri", "");
                jsonMenu.Add("NormalView", true);
                // Cur_Row is the start row and limitRow the page size taken from
                // ServiceURI.RecordPerPage.
                jsonMenu.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
                jsonMenu.Add("limitRow", ServiceURI.RecordPerPage);
                jsonMenu.Add("showApproved", false);

                Dictionary<string, string> additionalData = new Dictionary<string, string>();
                additionalData.Add("currentMenu", "OT Approve");


                OvertimeApproveViewModel.PostDataObject = jsonMenu;


                OvertimeApproveViewModel.Headers = additionalData;
                // The view model reads PostDataObject, Headers and IsFirstTimeFunction when the
                // command runs, so all three are set before Execute.
                OvertimeApproveViewModel.IsFirstTimeFunction = false;

                // ICommand.Execute returns void, so the busy indicator and list visibility are
                // restored as soon as the call returns; they do not wait for work the command
                // starts.
                OvertimeApproveViewModel.LoadItemsCommand.Execute(null);

                overtime_request_list.IsVisible = true;
                BusyLoading.IsBusy = false;
            });
        }

        /// <summary>
        /// Shows the busy indicator and disables the list while LoadApproveAsync runs; both are
        /// restored on success and on exception, and the exception message is shown.
        /// </summary>
        private async void btnApprove_Click(object sender, EventArgs e)
        {
            approverejectvalues = e;

            try
            {
                BusyLoading.IsBusy = true;
                overtime_request_list.IsEnabled = false;

                await LoadApproveAsync();

                BusyLoading.IsBusy = false;
                overtime_request_list.IsEnabled = true;
            }
            catch (Exception ex)
            {
                BusyLoading.IsBusy = false;
                overtime_request_list.IsEnabled = true;
                await Application.Current.MainPage.DisplayAlert(App.PopupHeader_Message, ex.Message, "OK");
            }

        }

        /// <summary>
        /// Mirrors btnApprove_Click, but runs LoadRejectAsync.
        /// </summary>
        private async void btnReject_Click(object sender, EventArgs e)
        {
            approverejectvalues = e;
            
            try
            {
                BusyLoading.IsBusy = true;
                overtime_request_list.IsEnabled = false;

                await LoadRejectAsync();
                BusyLoading.IsBusy = false;
                overtime_request_list.IsEnabled = true;
            }
            catch (Exception ex)
            {
                BusyLoading.IsBusy = false;
                overtime_request_list.IsEnabled = true;
                await Application.Current.MainPage.DisplayAlert(App.PopupHeader_Message, ex.Message, "OK");
            }
            
        }

        /// <summary>
        /// Acts only while the gesture is Tap, that is before multi-select mode switches the
        /// gesture to LongPress.
        /// </summary>
        private async void OvertimeApproveItemTabbed(object sender, ItemTapEventArgs e)
        {
            if (ListViewOvertimeRequest.SelectionGesture == SelectionGesture.Tap)
            {
                
                try
                {

                    overtime_request_list.IsEnabled = false;

                    Models.Local.OvertimeRequest obj = (Models.Local.OvertimeRequest)e.Item;

                    if (obj != null) {

                        // The detail page gets the request and its employee name; after the push,
                        // the page subscribes to the JObject the detail page sends back.
                        await Navigation.PushAsync(new frmOvertimeApproveDetail(obj, obj.EmployeeName));

                        MessagingCenter.Subscribe<frmOvertimeApproveDetail, JObject>(this, "OTApprove_Object", (objSender, arg) =>
                        {
                            objOvertimeApprove_Detail = arg;
                        });

                    }
                       



                    
                    // The list is re-enabled only after navigation and subscription complete.
                    overtime_request_list.IsEnabled = true;
                    
                }
                catch (Exception err)
                {

                }
            }
            

        }

        /// <summary>
        /// Maps segment 0 to 3 onto the lowercase statuses "all", "pending", "approved" and
        /// "rejected", then runs the status-filter command.
        /// </summary>
        private void SegControl_OTRequest(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            switch (((SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender).SelectedSegment)
            {
                case 0:

                    CurrentSegmentedControl = 0;
                    var result = _overTimeApprove;

                    OvertimeApproveViewModel.SegStatus = "all";
                    OvertimeApproveViewModel.LoadItemsCommandSegStatus.Execute(null);
                   break;

                case 1:

                    CurrentSegmentedControl = 1;
                    OvertimeApproveViewModel.SegStatus = "pending";
                    OvertimeApproveViewModel.LoadItemsCommandSegStatus.Execute(null);
                    break;

                case 2:

                    CurrentSegmentedControl = 2;
                    OvertimeApproveViewModel.SegStatus = "approved";
                    OvertimeApproveViewModel.LoadItemsCommandSegStatus.Execute(null);
                    break;

                case 3:
                    CurrentSegmentedControl = 3;
                    OvertimeApproveViewModel.SegStatus = "rejected";
                    OvertimeApproveViewModel.LoadItemsCommandSegStatus.Execute(null);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Highlights one box and sets a capitalised status: 0 gives "Pending", 1 "Approved", 2
        /// "Rejected", 3 "All". Paging is reset to row 1 and the full load command runs.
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

                        var result = _overTimeApprove;

                        // OnSelectionChanged compares the status with "Pending" by exact,
                        // case-sensitive match, so multi-select only starts after this branch
                        // runs, not after the lowercase "pending" set by SegControl_OTRequest.
                        OvertimeApproveViewModel.SegStatus = "Pending";
                        OvertimeApproveViewModel.currentRow = 1;
                        OvertimeApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 1:

                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;

                        OvertimeApproveViewModel.SegStatus = "Approved";
                        OvertimeApproveViewModel.currentRow = 1;
                        OvertimeApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 2:

                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;

                        OvertimeApproveViewModel.SegStatus = "Rejected";
                        OvertimeApproveViewModel.currentRow = 1;
                        OvertimeApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                    case 3:

                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");

                        OvertimeApproveViewModel.SegStatus = "All";
                        OvertimeApproveViewModel.currentRow = 1;
                        OvertimeApproveViewModel.LoadItemsCommand.Execute(null);
                        break;

                }
            }
            catch (Exception err)
            {

            }
        }

        /// <summary>
        /// Builds the same month query as LoadOvertimeApprove, but with a fixed page size of 10. It
        /// runs directly on the event thread and disables the list until Execute returns.
        /// </summary>
        private async void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            
            // The picker's DateSelecting holds the new date; only its month and year are used
            // below.
            dateselection = cmrDatePicker.DateSelecting;
            CurrentPageNumber = 1;
            ListViewOvertimeRequest.IsEnabled = false;
            OvertimeApproveViewModel.currentRow = 1;

            JObject jsonMenu = new JObject();

            var OTRequest_GetDate = new DateTime(dateselection.Year, dateselection.Month, 1);

            var OTRequest_LastDate = OTRequest_GetDate.AddMonths(1).AddDays(-1);

            jsonMenu.Add("FromDate", OTRequest_GetDate);
            jsonMenu.Add("ToDate", OTRequest_LastDate);
            jsonMenu.Add("IsInit", true);
            jsonMenu.Add("valCri", "");
            jsonMenu.Add("NormalView", true);
            jsonMenu.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
            jsonMenu.Add("limitRow", 10);
            jsonMenu.Add("showApproved", false);

            Dictionary<string, string> additionalData = new Dictionary<string, string>();
            additionalData.Add("currentMenu", "OT Approve");


            OvertimeApproveViewModel.PostDataObject = jsonMenu;


            OvertimeApproveViewModel.Headers = additionalData;
            OvertimeApproveViewModel.IsFirstTimeFunction = false;



            OvertimeApproveViewModel.LoadItemsCommand.Execute(null);


            overtime_request_list.IsEnabled = true;
            ListViewOvertimeRequest.IsEnabled = true;
            



        }


        /// <summary>
        /// Sends one approval per selected request after the user confirms. An empty selection
        /// shows a prompt instead.
        /// </summary>
        private async void btnGPS_Approve_Click(object sender, EventArgs e)
        {
            approverejectvalues = e;

            try
            {
                BusyLoading.IsBusy = true;
                overtime_request_list.IsEnabled = false;

                // SelectedOvertimeApproveItems is read for both the count check and the copy into
                // ot_req.
                if (SelectedOvertimeApproveItems.Count() > 0)
                {



                    var confirmResult = await Application.Current.MainPage.DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);

                    if (confirmResult == true)
                    {
                        // ot_req is reset before each approval, so only the current selection is
                        // sent.
                        ot_req = new List<Models.Local.OvertimeRequest>();
                        foreach (var item in SelectedOvertimeApproveItems)
                        {
                            ot_req.Add(item);
                        }


                        // Each request is posted on its own, so the server receives one JSON
                        // object per call.
                        for (int i = 0; i < ot_req.Count(); i++)
                        {
                            JObject jItemInd = new JObject();
                            jItemInd.Add("OT_PERNR", ot_req[i].EmployeeId);
                            jItemInd.Add("AttendanceRequestIDval", ot_req[i].AttendanceRequestIDval);
                            // Only the time-of-day part of check-in and check-out is sent; a null
                            // time gives a null value.
                            jItemInd.Add("ApproveFrom", ot_req[i].CheckinTime?.TimeOfDay.ToString());
                            jItemInd.Add("ApproveTo", ot_req[i].CheckoutTime?.TimeOfDay.ToString());

                            jItemInd.Add("OT_BEGDA", ot_req[i].RequestDate);

                            jItemInd.Add("OT_DEVICEID", App.deviceId);
                            jItemInd.Add("OT_APPLICATIONTYPE", App.appTypeeId);
                            jItemInd.Add("OT_APP_DEVICEID", App.deviceId);
                            // The same note text from the view model goes with every request in
                            // this batch.
                            jItemInd.Add("OT_COMMENT", OvertimeApproveViewModel._noteTxt.Text.ToString());




                            // Location and deviation values come from LocationApproveHandling's
                            // current state and are the same for every item.
                            jItemInd.Add("OT_LOCATIONID", LocationApproveHandling.CurrentLocationId);
                            jItemInd.Add("OT_DEVIATIONDETAIL", LocationApproveHandling.StrCurrentDevice);
                            jItemInd.Add("OT_DEVIATIONREASON", LocationApproveHandling.CurrentDeviationReason);
                            jItemInd.Add("OT_DEVIATIONFLAG", LocationApproveHandling.CurrentIsDeviated);

                            ot_req_json = jItemInd;

                            // Each request has its own try block, so a failure shows its own alert
                            // and the loop moves on to the next item.
                            try
                            {
                                int totalcouncil = ot_req.Count();

                                string approve_resp = await OvertimeApproveTransactions.OvertimeDoApprovedAsync(ot_req_json, true);


                                // Success is recognised only when the reply equals the resource
                                // string AppResources.Success_ShowRequestID_Mess; any other reply
                                // shows the GPS exception message.
                                if (approve_resp == AppResources.Success_ShowRequestID_Mess)
                                {

                                   
                                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                                    {
                                        Message = AppResources.OTRequest_AppovedSuccess,
                                        OkText = AppResources.DestroyApplication_Ok,
                                        OnAction = () => { Application.Current.MainPage.DisplayAlert(App.PopupHeader_Message, AppResources.OTRequest_AppovedSuccess, "OK"); },
                                    });


                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert(App.PopupHeader_Message, AppResources.OTRequest_GPSException, "OK");
                                }


                            }
                            catch (Exception ex)
                            {

                                
                                // The exception text goes to ServiceCommon before the message is
                                // shown.
                                ServiceCommon._serviceCommon.RedirectLoginPageNoLocationPermission(ex.ToString());
                                await Application.Current.MainPage.DisplayAlert(App.PopupHeader_Message, ex.Message, "OK");
                            }

                        }


                        // After all items are sent, the list is cleared and reloaded from row 1.
                        await OvertimeApproveViewModel.ClearData();



                        OvertimeApproveViewModel.currentRow = 1;


                        var div_all = ot_req.Count();


                        await OvertimeApproveViewModel.OvertimeApproveListLoad();



                        // ReCalApprove is the count after reload and DivApprove is sent minus
                        // reloaded. With 12 sent and 10 reloaded, DivApprove is 2, calwhile is 14
                        // / 10 = 1, and since 10 < 14 it becomes 2. With 3 sent and 7 reloaded,
                        // the sum is -1, which integer division truncates to 0, so the loop below
                        // does not run.
                        ot_req = OvertimeApproveViewModel.OvertimeApproveSource.ToList();
                        ReCalApprove = ot_req.Count();
                        DivApprove = div_all - ReCalApprove;
                        calwhile = (div_all + DivApprove) / 10;
                        calwhileResult = calwhile;

                        if (calwhile * 10 < (div_all + DivApprove))
                        {
                            calwhile += 1;
                        }
                        wloopCount = 1;
                        // Each pass reposts the month query and runs LoadItemsCommandSegStatus.
                        // The loop stops once the source count equals ReCalApprove, calwhile is 0
                        // or FirstOnLoad is true; wloopCount counts passes.
                        while (OvertimeApproveViewModel.OvertimeApproveSource.Count() != ReCalApprove && calwhile != 0 && FirstOnLoad == false)
                        {


                            JObject jsonMenu = new JObject();

                            var OTRequest_GetDate = new DateTime(dateselection.Year, dateselection.Month, 1);

                            var OTRequest_LastDate = OTRequest_GetDate.AddMonths(1).AddDays(-1);

                            jsonMenu.Add("FromDate", OTRequest_GetDate);
                            jsonMenu.Add("ToDate", OTRequest_LastDate);
                            jsonMenu.Add("IsInit", true);
                            jsonMenu.Add("valCri", "");
                            jsonMenu.Add("NormalView", true);
                            jsonMenu.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
                            jsonMenu.Add("limitRow", ServiceURI.RecordPerPage);
                            jsonMenu.Add("showApproved", false);

                            Dictionary<string, string> additionalData = new Dictionary<string, string>();
                            additionalData.Add("currentMenu", "OT Approve");


                            OvertimeApproveViewModel.PostDataObject = jsonMenu;


                            OvertimeApproveViewModel.Headers = additionalData;
                            OvertimeApproveViewModel.IsFirstTimeFunction = false;
                            wloopCount += 1;
                            OvertimeApproveViewModel.LoadItemsCommandSegStatus.Execute(null);
                            


                        }



                    }
                    // Reached also when the user declines the confirmation, so the busy state
                    // never stays on.
                    BusyLoading.IsBusy = false;
                    overtime_request_list.IsEnabled = true;

                }
                else
                {
                    BusyLoading.IsBusy = false;
                    overtime_request_list.IsEnabled = true;
                    await UserDialogs.Instance.AlertAsync(new AlertConfig
                    {
                        Message = AppResources.Common_SelectOption,
                        OkText = AppResources.DestroyApplication_Ok,
                    });
                }


            }
            catch (Exception ex)
            {
                BusyLoading.IsBusy = false;
                overtime_request_list.IsEnabled = true;
                ServiceCommon._serviceCommon.RedirectLoginPageNoLocationPermission(ex.ToString());
                await Application.Current.MainPage.DisplayAlert(App.PopupHeader_Message, ex.Message, "OK");
            }






        }

        /// <summary>
        /// Acts only while SegStatus is exactly "Pending". It decides whether a selection change
        /// enters or updates multi-select mode, or restores the selection during a swipe.
        /// </summary>
        private void OnSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (OvertimeApproveViewModel.SegStatus == "Pending") {
                try
                {

                    RadListView dd = (RadListView)sender;
                    dynamic tappeditem = null;
                    // Adds a tap handler on every call; the handler stores the tapped item only
                    // when a later tap fires it.
                    this.ListViewOvertimeRequest.ItemTapped += (s1, e1) =>
                    {
                        tappeditem = e1.Item;
                    };

                    // A different selection during a swipe is put back to tappeditem; otherwise
                    // the selection mode is entered or updated.
                    if (dd.SelectedItem != tappeditem)
                    {
                        if (ListViewOvertimeRequest.IsSwipingInProgress)
                        {
                            ListViewOvertimeRequest.SelectedItem = tappeditem;

                        }
                        else
                        {
                            SelectionItemMode(sender);
                        }

                    }
                    else
                    {

                        // A repeated selection in tap mode updates the selection unless it
                        // directly follows a swipe; AterSwipe is cleared either way.
                        if (!ListViewOvertimeRequest.IsSwipingInProgress && ListViewOvertimeRequest.SelectionGesture == SelectionGesture.Tap)
                        {

                            if (!AterSwipe)
                            {
                                SelectionItemMode(sender);
                            }

                            AterSwipe = false;

                        }
                    }





                }
                catch (Exception err)
                {

                }
            }
                
        }

        /// <summary>
        /// On the first call after OnAppearing it captures the selected item, then switches the
        /// list to long-press, multiple selection, shows the approve/reject bar and hides the date
        /// picker and segments. Later calls update the count and the select-all icon.
        /// </summary>
        public void SelectionItemMode(object sender) {

            try
            {
                OvertimeSelectedItems = (RadListView)sender;



                // Trace: OnAppearing sets 1, so the first call captures the item and makes it 2.
                // The second call raises it to 3, re-adds the item and makes it 4. The third call
                // makes it 5, so no further re-adding happens.
                if (FirstTime == 1)
                {
                    OvertimeSelectedItems_FirstTime = (Models.Local.OvertimeRequest)OvertimeSelectedItems.SelectedItem;
                    FirstTime += 1;
                }


                if (ListViewOvertimeRequest.SelectionGesture == SelectionGesture.Tap && !isSelectionCancel && ListViewOvertimeRequest.SelectionMode == Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single)
                {
                    ListViewOvertimeRequest.SelectionGesture = SelectionGesture.LongPress;
                    ListViewOvertimeRequest.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple;
                    StkApproveAndRejectButton.IsVisible = true;
                    StkOvertimeSelection.IsVisible = true;
                    StkDatePicker.IsVisible = false;
                    segContainer.IsVisible = false;
                    
                }
                else
                {
                    FirstTime += 1;

                    if (OvertimeSelectedItems_FirstTime != null && FirstTime <= 4)
                    {
                        OvertimeSelectedItems.SelectedItems.Add(OvertimeSelectedItems_FirstTime);
                        FirstTime += 1;
                    }

                    if (!AfterCancel)
                    {
                        // Counts of 0 and 1 use "item"; larger counts use "items".
                        if (OvertimeSelectedItems.SelectedItems.Count().ToString() == "0" || OvertimeSelectedItems.SelectedItems.Count().ToString() == "1")
                        {
                            lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                        }
                        else
                        {
                            lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " items selected";
                        }
                    }
                    AfterCancel = false;
                }

                // Blue only when every source row is selected; an empty list with nothing selected
                // also matches, since both counts are 0.
                if (OvertimeApproveSource.Count() == OvertimeSelectedItems.SelectedItems.Count())
                {
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
                else
                {
                    ImgSelectAll.Source = "SelectionAllGray.png";
                }

            }
            catch (Exception err)
            {
                // Errors are only written to the console; the selection state stays as it was
                // before the exception.
                System.Console.WriteLine(err.Message);
            }

        }

    }
}
