/*
 * Code-behind for a page that creates, shows and deletes a single-day overtime request. The
 * constructor sets up an OvertimeApproveInOutMapViewModel as binding context; the save handler
 * later reads its EmployeeID. The save handler checks the input, builds a JSON body from the
 * pickers, checkboxes and fields such as OTSetting, OTRelievingType and otLabelID, and posts it to
 * api/OTRequest/SaveOTRequestWebandMobile. The delete handler asks for confirmation and then runs
 * cancelOvertimeRequest_Process. The remaining handlers keep the time labels, the duration and the
 * linked checkbox and segment controls in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Threading;
using System.Timers;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.ViewModels;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotification;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Primitives;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using ObveRia.Util;
using ObveRia.ViewModels.OvertimeApproveViewModel;

namespace ObveRia.Pages.OvertimeRequests
{
    public partial class frmOvertimeRequest : ContentPage
    {
        #region EmployeeTag

        List<int> RemoveEmpList = new List<int>();
        List<string> CheckDuplicate = new List<string>();
        List<AttendanceRequest> lstEmployee = new List<AttendanceRequest>();

        #endregion EmployeeTag


        #region init variable

        /// <summary>
        /// Request handed to the second constructor. Deletion reads AttendanceRequestIDval and val
        /// from it. With the approve-id constructor it stays a fresh, empty OvertimeRequest.
        /// </summary>
        private OvertimeRequest par_ot = new OvertimeRequest();
        string _checkinTime = string.Empty;
        string _checkoutTime = string.Empty;
        string _enrollNumber = string.Empty;
        string _employeeName = string.Empty;
        /// <summary>
        /// Passed unchanged to the check-in/check-out map page by both tap handlers.
        /// </summary>
        bool fromRequest = true;

        double devicewidth = Application.Current.MainPage.Width;

        //warning message of no internet or something error
        string titleMessage = "";
        string message = "";
        string loadingMessage = "";
        /// <summary>
        /// Looks up localized strings by key in the ObveRia.Resources.AppResources set, using the
        /// culture held in ci.
        /// </summary>
        ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources",
        typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Declared dynamic, so each resmgr.GetString(key, ci) call is bound at run time.
        /// </summary>
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;
        /// <summary>
        /// When this holds "1", saving is refused while the reason box is blank.
        /// </summary>
        string ReasonMandatory = string.Empty;
        /// <summary>
        /// An empty value is sent to the server as JSON null under "LabelID".
        /// </summary>
        string otLabelID = string.Empty;
        string otLabelName = string.Empty;
        string EmployeeID;
        string _OT_APPROVEID = string.Empty;
        /// <summary>
        /// Selects the save payload shape. With 1, the segment choice goes out as OTType and the
        /// from/to times as null. With any other value, the picked times go out and OTType is null.
        /// </summary>
        int OTSetting;
        /// <summary>
        /// 0 means neither box is ticked, 1 means relieving and 2 means substitute. The two
        /// checkbox handlers keep it current, and save sends it as "OTRelievingType".
        /// </summary>
        int OTRelievingType = 0;
        /// <summary>
        /// Blocks a second tap on check-in or check-out while a navigation push is in progress.
        /// </summary>
        bool disableMultiClick;
        OvertimeRequest current_processing_request;
        OvertimeApproveInOutMapViewModel overtimeApproveInOutMap;
        ObveRia.ViewModels.OvertimeRequestViewModel.OvertimeRequestViewModel overtimeRequestInOutMap;
        #endregion

        System.Threading.CancellationTokenSource throttleCts = new System.Threading.CancellationTokenSource();
        /// <summary>
        /// Stores only the approve id. It does not load employee types or subscribe to token
        /// changes.
        /// </summary>
        public frmOvertimeRequest(string OTAPPROVEID)
        {
            InitializeComponent();
            BindingContext = overtimeApproveInOutMap = new OvertimeApproveInOutMapViewModel();

            _OT_APPROVEID = OTAPPROVEID;
        }

        //Request by supervisor
        public frmOvertimeRequest(OvertimeRequest _par_ot)
        {
            InitializeComponent();
            //get data from parameter
            this.par_ot = _par_ot;
            // Set from the parameter, then replaced by a new empty request a few lines below.
            current_processing_request = par_ot;

            BindingContext = overtimeApproveInOutMap = new OvertimeApproveInOutMapViewModel();
            current_processing_request = new OvertimeRequest();
            // A null request means a new entry. The view model loads employee types, token edits
            // are observed, and the approver status panel is hidden.
            if (this.par_ot == null)
            {
                overtimeApproveInOutMap.LoadGetEmpTypeCommand.Execute(null);
                EmployeeListView.Tokens.CollectionChanged += TokensCollectionChanged;
                ReviewApproverStatusStk.IsVisible = false;
            }
            else
            {
                // For an existing request with a requester, the name line shows for example "Name
                // ( 1234 )", and EmployeeID takes the request's val.
                if(par_ot.RequesterId != null)
                {
                    stkEmployeeName.IsVisible = true;
                    EmpName.Text = par_ot.subsituteEmployee + " ( "+(par_ot.EnrollNumber).ToString()+" )";
                    EmployeeID = par_ot.val;
                }
            }
        }


        #region Save button and prepare js obj

        /// <summary>
        /// Runs the checks in order: supervisor mode needs at least one employee token, then the
        /// reason must be filled when ReasonMandatory is "1". The request is sent only when both
        /// checks pass.
        /// </summary>
        private async void btnSave_Click(object sender, System.EventArgs e)
        {
            titleMessage = resmgr.GetString("Save Overtime Request", ci);
            if ((supervisorCheck.IsChecked == true) && (EmployeeListView.Tokens.Count == 0))
            {
                string message = resmgr.GetString("selectEmp", ci);
                // Every alert in this page picks its dialog the same way. Acr dialogs are used
                // when _IsSupportXF_Ios is set, Material dialogs when _IsSupportXF is set or the
                // device runs iOS, and the built-in DisplayAlert otherwise.
                if (App._IsSupportXF_Ios == true )
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF == true || Device.RuntimePlatform == Device.iOS )
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, message, "OK");
                }
            }
            else if(ReasonMandatory == "1" && (string.IsNullOrEmpty(txtReason.Text) || string.IsNullOrWhiteSpace(txtReason.Text))){
                string msg = resmgr.GetString("FillReason", ci);
                if (App._IsSupportXF_Ios == true)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(msg, titleMessage, "OK");
                }
                else if (App._IsSupportXF == true || Device.RuntimePlatform == Device.iOS)
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(msg, titleMessage, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, msg, "OK");
                }
            }
            else
            {
                // The page stays disabled during the call and is enabled again after the
                // try/catch, on success and on failure alike.
                overtimeRequestPage.IsEnabled = false;
                loadingMessage = resmgr.GetString("Saving", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                try
                {
                    btnSave.IsEnabled = false;
                    string save_msg = "";

                    string save_local = "";
                    Dictionary<string, string> options = new Dictionary<string, string>();
                    options.Add("currentMenu", "OT Request");
                    Newtonsoft.Json.Linq.JObject objf = new Newtonsoft.Json.Linq.JObject();
                    objf.Add("AttendanceRequestID", 0);
                    // From and To both take the one picked date, formatted like "2024-03-05", so
                    // each request covers a single day.
                    objf.Add("AttendanceFromDate", dtpOvertime.Date.ToString("yyyy-MM-dd"));
                    objf.Add("AttendanceToDate", dtpOvertime.Date.ToString("yyyy-MM-dd"));
                    objf.Add("AttendanceType", 0);
                    objf.Add("Reason", txtReason.Text);
                    objf.Add("RequestType", 1);
                    objf.Add("OTRelievingType", OTRelievingType);
                    objf.Add("EmployeeID", overtimeApproveInOutMap.EmployeeID);
                    objf.Add("LanguageStatus", App.LanguageStatus);
                    objf.Add("LabelID", string.IsNullOrEmpty(otLabelID) ? null : otLabelID);
                    if(OTSetting == 1)
                    {
                        // Segments 0, 1 and 2 map to OTType 4, 5 and 6. Any other selection adds
                        // no OTType key at all.
                        if(SegControl.SelectedSegment.ToString() == "0"){
                            objf.Add("OTType", 4);
                        }
                        else if(SegControl.SelectedSegment.ToString() == "1"){
                            objf.Add("OTType", 5);
                        }
                        else if(SegControl.SelectedSegment.ToString() == "2"){
                            objf.Add("OTType", 6);
                        }
                        objf.Add("RequestFrom", null);
                        objf.Add("RequestTo", null);
                        objf.Add("OTSetting", OTSetting);
                    }
                    else
                    {
                        // TimeSpan.ToString gives the invariant "hh:mm:ss" form, so 18:30 is sent
                        // as "18:30:00" whatever App.TimeFormat is.
                        objf.Add("RequestFrom", tpRequestFrom.Time.ToString());
                        objf.Add("RequestTo", tpRequestTo.Time.ToString());
                        objf.Add("OTType", null);
                        objf.Add("OTSetting", OTSetting);
                    }
                    Newtonsoft.Json.Linq.JObject obj = new Newtonsoft.Json.Linq.JObject();
                    obj.Add("objattendanceRequest", objf);
                    // The flat objf object is the request body, and the "currentMenu" header tags
                    // the call as coming from "OT Request".
                    save_local = await HttpGlobalFunction.HttpPostSharedApi("api", "OTRequest", "SaveOTRequestWebandMobile", objf, true, options);
                    var data_save_local = Newtonsoft.Json.Linq.JObject.Parse(save_local);
                    Newtonsoft.Json.Linq.JToken save_result = data_save_local.GetValue("data");
                    var dialogue_config = App.alertDialogWarningConfig;
                    // The server's data.status_color picks the dialog style: 0 means success, 2
                    // means warning and any other number means danger. If "data" is missing,
                    // save_msg stays empty.
                    if (save_result != null)
                    {
                        save_msg = Convert.ToString(save_result["message"]);
                        if (Convert.ToInt32(save_result["status_color"]) == 0)
                        {
                            dialogue_config = App.alertDialogSuccessConfig;
                        }
                        else if (Convert.ToInt32(save_result["status_color"]) == 2)
                        {
                            dialogue_config = App.alertDialogWarningConfig;
                        }
                        else
                        {
                            dialogue_config = App.alertDialogDangerConfig;
                        }
                    }
                    // The status popup shows the server message with the "Save Overtime Request"
                    // title set at the top of the handler.
                    await PopupNavigation.Instance.PushAsync(new ObveRia.Pages.StatusPopUp.StatusPopUpPage(titleMessage, save_msg, "OK"), true);
                    UserDialogs.Instance.HideLoading();
                    btnSave.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    // Only a status_color of 0 leaves the page, by popping back to the shell root.
                    // Any other result leaves the form open for another try.
                    if (Convert.ToInt32(save_result["status_color"]) == 0)
                    {
                        await Shell.Current.Navigation.PopToRootAsync(true);
                    }
                }
                catch
                {
                    // A network or parse failure lands here. The buttons are re-enabled, and a
                    // fixed English error is shown instead of a resource string.
                    UserDialogs.Instance.HideLoading();
                    btnSave.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    overtimeRequestPage.IsEnabled = true;
                    if (App._IsSupportXF == true || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("Something Went Wrong!!", "Save Overtime Request", "Ok", App.alertDialogDangerConfig);
                    }
                    else
                    {
                        await DisplayAlert("Save Overtime Request", "Something Went Wrong!!", "OK");
                    }
                }
                overtimeRequestPage.IsEnabled = true;
            }
        }
        #endregion

        #region Update button

        private async void btnUpdate_Click(object sender, System.EventArgs e)
        {
            GetOTRequest();
        }
        #endregion

        #region Delete button
        /// <summary>
        /// Sets the shared titleMessage, message and loadingMessage fields, then asks for
        /// confirmation. The loading overlay is opened only on "yes"; cancelOvertimeRequest_Process
        /// closes it.
        /// </summary>
        private async void btnDelete_Click(object sender, System.EventArgs e)
        {
            titleMessage = resmgr.GetString("WarningTitle", ci);
            message = resmgr.GetString("Confirmation_Cancel_Any_Attendance_Request", ci);
            loadingMessage = resmgr.GetString("Deleting", ci);
            string yes_btn = resmgr.GetString("YesBtn", ci);
            string no_btn = resmgr.GetString("NoBtn", ci);
            if (App._IsSupportXF_Ios == true)
            {
                var yes = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(message, titleMessage, yes_btn, no_btn);
                if (yes == true)
                {
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Gradient);
                    await cancelOvertimeRequest_Process();
                }
            }
            else if (App._IsSupportXF == true || Device.RuntimePlatform == Device.iOS)
            {
                var yes = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.ConfirmAsync(message, titleMessage, yes_btn, no_btn, App.alertDialogDangerConfig);
                if (yes == true)
                {
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Gradient);
                    await cancelOvertimeRequest_Process();
                }
            }
            else
            {
                var yes = await DisplayAlert(titleMessage, message, yes_btn, no_btn);
                if (yes == true)
                {
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Gradient);
                    await cancelOvertimeRequest_Process();
                }
            }
        }
        #endregion

        /// <summary>
        /// Deletes the request shown (api/OTRequest/DeleteOTRequest), hides the loading overlay
        /// the delete button opened, tells the result, and leaves the page once it is deleted.
        /// </summary>
        private async System.Threading.Tasks.Task cancelOvertimeRequest_Process()
        {
            // Stays "false" when the call throws. Only a server data value of "1" counts as a
            // successful delete.
            string result = "false";
            try
            {
                JObject body = new JObject();
                body.Add("AttendanceRequestIDval", par_ot.AttendanceRequestIDval);
                body.Add("val", par_ot.val);
                var header = new Dictionary<string, string> { { "currentMenu", "OT Request" } };
                result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTRequest", "DeleteOTRequest", body, true, header);
                // A response without "data" leaves result null, which is reported as a failed
                // delete.
                if (result != "false")
                    result = JObject.Parse(result).GetValue("data")?.ToString();
            }
            catch (Exception)
            {
            }
            UserDialogs.Instance.HideLoading();
            // Uses the titleMessage set by the delete handler, so this method expects to be called
            // after it.
            await DisplayAlert(titleMessage, resmgr.GetString(result == "1" ? "DeleteSuccess" : "DeleteFail", ci), "OK");
            if (result == "1")
                await Shell.Current.Navigation.PopToRootAsync(true);
        }

        #region Back button
        /// <summary>
        /// Goes back to the shell root, not just the previous page.
        /// </summary>
        private async void BackButton(System.Object sender, System.EventArgs e)
        {
            await Shell.Current.Navigation.PopToRootAsync();
        }
        #endregion

        #region On click Drop down Date picker
        /// <summary>
        /// Mirrors the picked date into the day and month labels. For example, 5 March shows "5"
        /// and "Mar", and the month is always in English.
        /// </summary>
        private void dtpFrom_Clicked(object sender, DateChangedEventArgs e)
        {
            try
            {
                selectedDay.Text = dtpOvertime.Date.Day.ToString("d");
                selectedMonth.Text = dtpOvertime.Date.ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            }
            catch (System.Exception ex)
            {

            }
        }

        private void DtpOvertime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                selectedDay.Text = dtpOvertime.Date.Day.ToString("d");
                selectedMonth.Text = dtpOvertime.Date.ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            }
            catch (System.Exception ex)
            {

            }
        }
        #endregion

        /// <summary>
        /// First applies App.TimeFormat to both time pickers. Then it updates the from/to labels
        /// and the Duration text from the picked times.
        /// </summary>
        private void TpRequestFrom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                    tpRequestTo.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                    tpRequestTo.Format = "hh:mm a";
                }
            }
            catch (Exception ex)
            {

            }

            try
            {
                DateTime sD = new DateTime();
                // Both times are placed on the picked date so they can be compared and subtracted.
                DateTime eD = dtpOvertime.Date.Add(tpRequestTo.Time);
                sD.AddHours(23);
                sD.AddMinutes(59);
                sD.AddSeconds(59);
                DateTime fD = dtpOvertime.Date.Add(tpRequestFrom.Time);

                // In 24-hour mode the AM/PM labels are still filled with the "tt" designator.
                if (App.TimeFormat == "HH:mm")
                {
                    SelectTime.Text = String.Format("{0: HH:mm}", fD);
                    AMorPM.Text = String.Format("{0: tt}", fD);
                    SelectTimeto.Text = String.Format("{0: HH:mm}", eD);
                    AMorPMto.Text = String.Format("{0: tt}", eD);
                }
                else
                {
                    SelectTime.Text = String.Format("{0: h:mm}", fD);
                    AMorPM.Text = String.Format("{0: tt}", fD);
                    SelectTimeto.Text = String.Format("{0: h:mm}", eD);
                    AMorPMto.Text = String.Format("{0: tt}", eD);
                }
                // An end time at or before the start time is treated as the next day. For example,
                // 22:00 to 06:05 moves the end a day ahead: 8 hours 5 minutes, shown as "8:5"
                // since neither part is zero-padded.
                if (fD.TimeOfDay >= eD.TimeOfDay)
                {
                    eD = eD.AddDays(1.0);
                    // Seconds are dropped before subtracting, so the duration counts whole minutes
                    // only.
                    DateTime startDateTime = new DateTime(fD.Year, fD.Month, fD.Day, fD.Hour, fD.Minute, 0);
                    DateTime endDateTime = new DateTime(eD.Year, eD.Month, eD.Day, eD.Hour, eD.Minute, 0);
                    TimeSpan span = endDateTime.Subtract(startDateTime);
                    Duration.Text = span.Hours.ToString() + ":" + span.Minutes.ToString();
                }
                else
                {
                    DateTime startDateTime = new DateTime(fD.Year, fD.Month, fD.Day, fD.Hour, fD.Minute, 0);
                    DateTime endDateTime = new DateTime(eD.Year, eD.Month, eD.Day, eD.Hour, eD.Minute, 0);
                    TimeSpan span = endDateTime.Subtract(startDateTime);
                    Duration.Text = span.Hours.ToString() + ":" + span.Minutes.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the check-in labels from tpchin on the picked date, always as a 12-hour "h:mm"
        /// plus the AM/PM designator.
        /// </summary>
        private void Tpchin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                }
            }
            catch (Exception ex)
            {

            }
            DateTime fD = dtpOvertime.Date.Add(tpchin.Time);
            CheckinTime.Text = String.Format("{0: h:mm}", fD);
            CheckinAMorPM.Text = String.Format("{0: tt}", fD);
        }

        /// <summary>
        /// Updates the check-out labels from tpchout the same way, in 12-hour form.
        /// </summary>
        private void Tpchout_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                }
            }
            catch (Exception ex)
            {

            }
            DateTime eD = dtpOvertime.Date.Add(tpchout.Time);
            CheckOutTime.Text = String.Format("{0: h:mm}", eD);
            CheckOutAMorPM.Text = String.Format("{0: tt}", eD);
        }

        /// <summary>
        /// Opens the map/photo page for check-in only when OT check-in photo or GPS is enabled. The
        /// flag is cleared only after that push returns.
        /// </summary>
        private async void TapGestureRecognizer_TappedCheckIn(object sender, EventArgs e)
        {
            if (disableMultiClick)
            {
                return;
            }
            disableMultiClick = true;
            bool isFromCheckIn = true;
            try
            {
                if (App._UseOTCheckInPhoto == true || App._UseOTGPSCheckIn == true)
                {
                    // Passes the cached enroll number, name and in/out times along with the view
                    // model's EmployeeID. isFromCheckIn tells the target page which side was
                    // tapped.
                    await Navigation.PushAsync(new ObveRia.Pages.OvertimeApprove.geoOvertimeApprove.frmgeoOvertimeApprove(_enrollNumber, _employeeName, overtimeApproveInOutMap.EmployeeID, _checkinTime, _checkoutTime, isFromCheckIn, fromRequest));
                    disableMultiClick = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same as the check-in tap, but passes isFromCheckIn as false.
        /// </summary>
        private async void TapGestureRecognizer_TappedCheckOut(object sender, EventArgs e)
        {
            if (disableMultiClick)
            {
                return;
            }
            disableMultiClick = true;
            bool isFromCheckIn = false;
            try
            {
                if (App._UseOTCheckInPhoto == true || App._UseOTGPSCheckIn == true)
                {
                    await Navigation.PushAsync(new ObveRia.Pages.OvertimeApprove.geoOvertimeApprove.frmgeoOvertimeApprove(_enrollNumber, _employeeName, overtimeApproveInOutMap.EmployeeID, _checkinTime, _checkoutTime, isFromCheckIn, fromRequest));
                    disableMultiClick = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Keeps the three overtime checkboxes matched to the segment. Segment 0 ticks morning, 1
        /// ticks evening, and any other value ticks holiday.
        /// </summary>
        private void SegControl_OvertimeRequest(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            var segmentedControl = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;
            if (SegControl.SelectedSegment == 0)
            {
                checkboxMorningOverTime.IsChecked = true;
                checkboxEveningOverTime.IsChecked = false;
                checkboxHolidayOverTime.IsChecked = false;
            }
            else if (SegControl.SelectedSegment == 1)
            {
                checkboxEveningOverTime.IsChecked = true;
                checkboxMorningOverTime.IsChecked = false;
                checkboxHolidayOverTime.IsChecked = false;
            }
            else
            {
                checkboxMorningOverTime.IsChecked = false;
                checkboxEveningOverTime.IsChecked = false;
                checkboxHolidayOverTime.IsChecked = true;
            }
        }

        /// <summary>
        /// Relieving and substitute exclude each other: ticking one clears the other. Clearing
        /// either box resets OTRelievingType to 0.
        /// </summary>
        private void CheckboxRelievingOvertime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxRelievingOverTime.IsChecked == true)
            {
                checkboxSubstituteOverTime.IsChecked = false;
                OTRelievingType = 1;
            }
            else
            {
                OTRelievingType = 0;
            }
        }

        private void CheckboxSubstitueOvertime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxSubstituteOverTime.IsChecked == true)
            {
                checkboxRelievingOverTime.IsChecked = false;
                OTRelievingType = 2;
            }
            else
            {
                OTRelievingType = 0;
            }
        }

        /// <summary>
        /// Ticking morning clears the other two boxes and moves the segment to 0. Unticking leaves
        /// the segment as it is.
        /// </summary>
        private void CheckboxMorningOvertime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxMorningOverTime.IsChecked == true)
            {
                checkboxEveningOverTime.IsChecked = false;
                checkboxHolidayOverTime.IsChecked = false;
                SegControl.SelectedSegment = 0;
            }
        }

        /// <summary>
        /// Forwards a plain tap to the checkbox handler. The "as" cast gives null for other event
        /// types, which is harmless because the handler never reads e.
        /// </summary>
        private void CheckMorning(object sender, System.EventArgs e)
        {
            CheckboxMorningOvertime_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        /// <summary>
        /// Ticking evening clears morning and holiday and moves the segment to 1.
        /// </summary>
        private void CheckboxEveningOvertime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxEveningOverTime.IsChecked == true)
            {
                checkboxMorningOverTime.IsChecked = false;
                checkboxHolidayOverTime.IsChecked = false;
                SegControl.SelectedSegment = 1;
            }
        }

        private void CheckEvening(object sender, System.EventArgs e)
        {
            CheckboxEveningOvertime_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

        /// <summary>
        /// Ticking holiday clears morning and evening and moves the segment to 2.
        /// </summary>
        private void CheckboxOffDayOvertime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxHolidayOverTime.IsChecked == true)
            {
                checkboxEveningOverTime.IsChecked = false;
                checkboxMorningOverTime.IsChecked = false;
                SegControl.SelectedSegment = 2;
            }
        }

        private void CheckOffDay(object sender, System.EventArgs e)
        {
            CheckboxOffDayOvertime_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }

    }
}
