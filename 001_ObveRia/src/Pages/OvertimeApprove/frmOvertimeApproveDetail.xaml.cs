/*
 * A Xamarin.Forms page that shows one overtime request to an approver and sets which parts of it
 * can be edited. It is built either from an already loaded request or from a request ID, in which
 * case OnAppearing fetches the details before anything else is set up. Each appearance loads the
 * overtime setting, asks the server whether the user is a final approver, fills the fields from
 * the request, and then, on the main thread, picks one approver record for the status area. par_ot
 * and current_processing_request point to the same request object, and most steps read both.
 * Server calls report failure with the string "false".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Extensions;
using ObveRia.ViewModels;
using ObveRia.ViewModels.OvertimeApproveViewModel;

namespace ObveRia.Pages.OvertimeApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeApproveDetail : ContentPage
    {
        /// <summary>
        /// Used with ci to look up localized strings such as "Loading" from the AppResources
        /// resources in the assembly that holds TranslateExtension.
        /// </summary>
        private readonly dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the page is created, so a language change after that is not seen by this
        /// instance.
        /// </summary>
        private readonly dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string titleMessage = "";
        private string loadingMessage = "";
        private string message = "";
        /// <summary>
        /// Approver record shown in the status area. It is either copied from the request for a
        /// finished multilevel request or chosen from the approver list that the server returns.
        /// </summary>
        OvertimeRequestApprover lstEmpApprover = new OvertimeRequestApprover();
        /// <summary>
        /// Starts with the stored "txtUserID" preference. OnAppearing replaces it with
        /// logInEmployeeID whenever login data is stored, and it is compared as a string with each
        /// approver's ApproverID.
        /// </summary>
        public string LoginUserId = Preferences.Get("txtUserID", "");
        /// <summary>
        /// The request on display. It is set by the request constructor, or replaced by the fetched
        /// request when the page was opened by ID.
        /// </summary>
        OvertimeRequest par_ot = new OvertimeRequest();
        /// <summary>
        /// Takes the EnrollNumber of whichever approver record is chosen from the list.
        /// </summary>
        int? ApproverEnrollmentBumber = 0;
        /// <summary>
        /// These five strings are copied from par_ot in the main-thread setup on each appearance.
        /// </summary>
        string _enrollNumber = string.Empty;
        string _employeeName = string.Empty;
        string _attendancetype = string.Empty;
        string _checkinTime = string.Empty;
        string _checkoutTime = string.Empty;
        int approveType = 1;
        string LoadingMessage = string.Empty;
        private Button BtnApprove = new Button();
        private Button BtnGPSApprove = new Button();
        private Button BtnReject = new Button();
        private StackLayout stkSeperateApproveAndRejectButton = new StackLayout();
        /// <summary>
        /// Read from App when the page is created; only the request constructor uses it.
        /// </summary>
        double ScreenWidth = App._SCREEN_WIDTH;
        string No = string.Empty;
        string attendanceOutTime = string.Empty;
        string attendanceInTime = string.Empty;
        /// <summary>
        /// Empty unless the ID constructor ran. A non-empty value is what triggers the detail fetch
        /// in OnAppearing.
        /// </summary>
        string _OT_REQUESTID = string.Empty;
        /// <summary>
        /// Always the same object as par_ot, because both paths assign them together.
        /// </summary>
        OvertimeRequest current_processing_request = new OvertimeRequest();
        /// <summary>
        /// A new view model is created on every appearance and becomes the page's BindingContext.
        /// </summary>
        OvertimeApproveInOutMapViewModel overtimeApproveInOutMap;
        /// <summary>
        /// Parsed approver-list response; it is only filled when the request is not a finished
        /// multilevel one.
        /// </summary>
        JObject ot_app_json;
        Grid grid;
        /// <summary>
        /// Stays at its previous value, initially 0, when the settings call fails or has no "data".
        /// </summary>
        int OTSetting;
        /// <summary>
        /// isMultiLevel copies the request's IsMultilevel flag; ShoworNot copies showButton and
        /// decides whether the action buttons show.
        /// </summary>
        bool isMultiLevel, ShoworNot, disableMultiClick, isFromTimeClicked, isToTimeClicked;
        bool fromRequest = false;
        string ConfirmTitle = string.Empty, ConfirmMessage = string.Empty, Yes = string.Empty;

        /// <summary>
        /// Runs every time the page appears, so each return to it repeats all the calls below. The
        /// loading dialog opened here is hidden by the catch blocks, by the early return on a
        /// failed detail call, and at the end of the main-thread block.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The loading dialog stays up until one of the HideLoading calls below.
            LoadingMessage = resmgr.GetString("Loading", ci);
            UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Clear);

            Dictionary<string, string> headerValues = new Dictionary<string, string>();
            headerValues.Add("OTRequest", "GetOtRequestSetting");
            // Fetches the overtime request setting; the header repeats the controller and action
            // names.
            string OtSetting = await HttpGlobalFunction.HttpGetShareApi("api", "OTRequest", "GetOtRequestSetting", true, headerValues);
            if (OtSetting != "false")
            {
                try
                {

                    JObject OtSettingData = JObject.Parse(OtSetting);
                    if (OtSettingData["data"] != null)
                    {
                        // The "data" token is converted straight to an integer. A parse or
                        // conversion error hides the loading dialog, and the method still goes on
                        // to the detail block.
                        OTSetting = Convert.ToInt32(OtSettingData["data"]);
                    }
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                }
            }

            try
            {
                // Only the ID constructor leaves an ID here; the request constructor already
                // supplied par_ot.
                if (!string.IsNullOrEmpty(_OT_REQUESTID))
                {
                    JObject sendParam = new JObject();
                    sendParam.Add("OverTimeRequestIDval", _OT_REQUESTID);
                    string getApiData = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "GetOvertimeRequestDetail", sendParam, true);
                    // A failed detail call ends the method. No binding context is set and the
                    // main-thread setup does not run, so the page keeps whatever it showed before.
                    if (getApiData == "false")
                    {
                        UserDialogs.Instance.HideLoading();
                        return;
                    }
                    JObject json_obj = JObject.Parse(getApiData);
                    if (json_obj["data"] != null)
                    {
                        // Runs before par_ot is replaced and before AddApproveRejectButton, the
                        // same order the request constructor uses.
                        GenerateApproveRejectButton();

                        OvertimeRequest overtimeReqData = json_obj["data"].ToObject<OvertimeRequest>();
                        // Both fields are pointed at the fetched request so that every later step
                        // reads the fetched data.
                        par_ot = overtimeReqData;
                        isMultiLevel = par_ot.IsMultilevel;
                        current_processing_request = par_ot;
                        // In this path the employee name comes from the fetched request. The
                        // request constructor takes it from its argument instead.
                        txtEmpName.Text = par_ot.EmployeeName;
                        AddApproveRejectButton();
                    }
                }

                //to check is leave final approver or not
                Dictionary<string, string> headerValue = new Dictionary<string, string>();
                // Asks whether the user may edit overtime approvals for this employee. The header
                // names the menu and the body names the setting field and the employee val.
                headerValue.Add("currentMenu", "Overtime Approve");
                JObject ckApproverParam = new JObject();
                ckApproverParam.Add("checkFieldName", "isovertimeapproveredit");
                ckApproverParam.Add("val", par_ot.val.ToString());
                string check_Approver = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "CheckLeaveApproverSetting", ckApproverParam, true, headerValue);
                JObject json_resCheckApprover = JObject.Parse(check_Approver);
                // A JSON boolean true becomes the string "True" through JToken.ToString, and that
                // string is what the next check compares against.
                is_FinalApprover = json_resCheckApprover["data"].ToString();
                // A final approver may always change the date and both times, but may pick a label
                // only while the request is Pending. Anyone else gets all four controls disabled.
                if (is_FinalApprover == "True")
                {
                    if (current_processing_request.Status != "Pending")
                    {
                        LabelPopup.IsEnabled = false;
                    }
                    else
                    {
                        LabelPopup.IsEnabled = true;
                    }

                    dtpOvertime.IsEnabled = true;
                    tpRequestFrom.IsEnabled = true;
                    tpRequestTo.IsEnabled = true;
                }
                else
                {
                    LabelPopup.IsEnabled = false;
                    dtpOvertime.IsEnabled = false;
                    tpRequestFrom.IsEnabled = false;
                    tpRequestTo.IsEnabled = false;
                }

                if (!string.IsNullOrEmpty(current_processing_request.OtLabelID))
                {
                    // Preselects the request's saved label, if it has one, so the popup opens on
                    // it.
                    LabelPopup.SelectedLabel = new LabelModel { LabelId = current_processing_request.OtLabelID, LabelName = current_processing_request.LabelName };
                }

                var date = current_processing_request.AttendanceFromDate;
                var empid = current_processing_request.val;
                // The attendance date and the employee val of the current request are passed on to
                // look up and show check-in and check-out times.
                GetandShowCheckInOutTime(date,empid);

                // When the app-wide approve type is "1", the single or double choice is shown.
                // ApproveType 2 checks doubleOT and any other value checks singleOT.
                if (App._OtApproveType == "1")
                {
                    ApproveTypeStk.IsVisible = true;
                    if (par_ot.ApproveType == 2)
                        doubleOT.IsChecked = true;
                    else
                        singleOT.IsChecked = true;
                }
                else
                    ApproveTypeStk.IsVisible = false;
            }
            catch (Exception ex)
            {
            }

            // par_ot is the request passed to the constructor, or the one fetched above when the
            // page was opened by ID. A request with an OvertimeType shows the type section;
            // otherwise the request time and relieving sections are shown instead.
            if (par_ot.OvertimeType != null)
            {
                stkOtType.IsVisible = true;
                stkRequestTime.IsVisible = false;
                stkRelieving.IsVisible = false;
                stkSubstitute.IsVisible = false;
            }
            else
            {
                stkOtType.IsVisible = false;
                stkRequestTime.IsVisible = true;
                stkRelieving.IsVisible = true;
                // The substitute section is shown only when App.substituteLeave is "1"; otherwise
                // it keeps whatever visibility it already had.
                if ("1".Equals(App.substituteLeave))
                {
                    stkSubstitute.IsVisible = true;
                }
            }

            try
            {
                // An empty approved time puts the picker at 00:00:01. A stored value keeps only
                // its time of day, so "18:30" gives 18:30:00. If the From value fails to parse,
                // the To picker is not set on this pass.
                if (current_processing_request.ApproveFromTime == null || current_processing_request.ApproveFromTime == "")
                    tpRequestFrom.Time = new TimeSpan(0, 0, 1);
                else
                    tpRequestFrom.Time = DateTime.Parse(current_processing_request.ApproveFromTime).TimeOfDay;
                if (current_processing_request.ApproveToTime == null || current_processing_request.ApproveToTime == "")
                    tpRequestTo.Time = new TimeSpan(0, 0, 1);
                else
                    tpRequestTo.Time = DateTime.Parse(current_processing_request.ApproveToTime).TimeOfDay;
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            string info = GlobalFunctions.PreferencesGetLoginData();
            if (!string.IsNullOrEmpty(info))
            {
                // The stored login data is JSON, and its logInEmployeeID replaces the
                // preference-based user ID used in the approver comparisons below.
                dynamic data = JsonConvert.DeserializeObject(info);
                LoginUserId = data.logInEmployeeID.ToString();
            }
            // Replacing the view model here discards any values bound on an earlier appearance.
            this.BindingContext = overtimeApproveInOutMap = new OvertimeApproveInOutMapViewModel();
            try
            {
                // The block is queued to the main thread, so the outer try only covers queuing it.
                // Errors inside the block are caught by the inner catch, which hides the loading
                // dialog and leaves stkMain hidden unless it was already shown.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // With no request, only the From and To labels are reset.
                        if (par_ot != null)
                        {
                            if (par_ot.OvertimeType != null)
                            {
                                lblOTType.Text = par_ot.OvertimeType;
                            }
                            else
                            {
                                lblOTType.Text = "OTType";
                            }

                            if (par_ot.Status == "Approved")
                            {
                                lblRequestFrom.Text = "Approved From";
                                lblRequestTo.Text = "Approved To";
                            }
                            else
                            {
                                lblRequestFrom.Text = "Request From";
                                lblRequestTo.Text = "Request To";
                            }

                            // OTRelievingType 1 checks and shows the relieving section, 2 checks
                            // and shows the substitute section, and any other value unchecks and
                            // hides both. This overrides the visibility set earlier in
                            // OnAppearing.
                            if (par_ot.OTRelievingType == 1)
                            {
                                checkboxRelievingOverTime.IsChecked = true;
                                stkRelieving.IsVisible = true;

                            }
                            else if (par_ot.OTRelievingType == 2)
                            {
                                checkboxSubstituteOverTime.IsChecked = true;
                                stkSubstitute.IsVisible = true;
                            }
                            else
                            {
                                checkboxRelievingOverTime.IsChecked = false;
                                checkboxSubstituteOverTime.IsChecked = false;
                                stkRelieving.IsVisible = false;
                                stkSubstitute.IsVisible = false;
                            }
                            // The view model gets the employee and the raw check-in and check-out
                            // values, which are also kept as strings in the fields.
                            overtimeApproveInOutMap.EmployeeID = par_ot.val;
                            overtimeApproveInOutMap.CheckInTime = par_ot.CheckinTime.ToString();
                            overtimeApproveInOutMap.CheckOutTime = par_ot.CheckoutTime.ToString();
                            ShoworNot = par_ot.showButton;
                            _enrollNumber = par_ot.EnrollNumber.ToString();
                            _employeeName = par_ot.EmployeeName.ToString();
                            _attendancetype = par_ot.AttendanceType.ToString();
                            _checkinTime = par_ot.CheckinTime.ToString();
                            _checkoutTime = par_ot.CheckoutTime.ToString();

                            // The remark box stays editable only for a Pending request whose
                            // LeaderApprove flag is set. Every other case disables it and sets the
                            // padding to 1.
                            if (par_ot.Status == "Pending")
                            {
                                if (!par_ot.LeaderApprove)
                                {
                                    txtRemark.IsEnabled = false;
                                    stkPadding.Padding = 1;
                                }
                            }
                            else
                            {
                                txtRemark.IsEnabled = false;
                                stkPadding.Padding = 1;
                            }
                            JObject sendparam = new JObject();
                            Dictionary<string, string> headerValues2 = new Dictionary<string, string>();
                            sendparam.Add("AttendanceRequestIDval", par_ot.AttendanceRequestIDval);
                            sendparam.Add("val", par_ot.val.ToString());
                            headerValues2.Add("currentMenu", "Attendance Approve");
                            // The approver list is fetched for every request, but only the last
                            // branch below reads it.
                            var request = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "GetMultiApproverByIdForAttOT", sendparam, true, headerValues2);
                            // A multilevel request already Approved with IsDisable "2" takes its
                            // status, approver and reason from the request itself, without looking
                            // at the list.
                            if (current_processing_request.Status == "Approved" && current_processing_request.IsDisable == "2" && isMultiLevel == true)
                            {
                                StatusStackLayout.IsVisible = true;
                                lstEmpApprover.Status = "Approved";
                                lstEmpApprover.Approver = current_processing_request.Approver;
                                btnStatus.Text = "A";
                                btnStatus.BackgroundColor = Color.FromHex("#35E4AE");
                                txtApprover.Text = lstEmpApprover.Approver;
                                txtStatus.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                                stkApprover.IsVisible = true;
                                stkRemark.IsVisible = true;
                                if (current_processing_request.ApproveReason != null)
                                {
                                    txtApproveReason.Text = current_processing_request.ApproveReason.Replace("\n", "");
                                }

                            }
                            else if (current_processing_request.Status == "Rejected" && current_processing_request.IsDisable == "2" && isMultiLevel == true)
                            {
                                StatusStackLayout.IsVisible = true;
                                lstEmpApprover.Status = "Rejected";
                                lstEmpApprover.Approver = current_processing_request.Approver;
                                btnStatus.Text = "R";
                                btnStatus.BackgroundColor = Color.FromHex("#F96094");
                                txtApprover.Text = lstEmpApprover.Approver;
                                txtStatus.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                                stkApprover.IsVisible = true;
                                stkRemark.IsVisible = true;
                                if (current_processing_request.ApproveReason != null)
                                {
                                    txtApproveReason.Text = current_processing_request.ApproveReason.Replace("\n", "");
                                }
                            }
                            else
                            {
                                // A null response or the failure string leaves the status area
                                // untouched. An empty "data" list does the same.
                                if (request != null && request != "false")
                                {
                                    ot_app_json = JObject.Parse(request);
                                    if (ot_app_json["data"].Count() > 0)
                                    {
                                        List<OvertimeRequestApprover> otApproverdetaillist = JsonConvert.DeserializeObject<List<OvertimeRequestApprover>>(ot_app_json["data"].ToString());
                                        // Finds the entry whose ApproverID text equals the user
                                        // ID, or null if the user is not in the list.
                                        OvertimeRequestApprover approver = otApproverdetaillist.Where(x => x.ApproverID.ToString() == LoginUserId).FirstOrDefault();
                                        // For a single-level request where the user is listed, the
                                        // user's own entry is shown.
                                        if (approver != null && isMultiLevel == false)
                                        {
                                            lstEmpApprover = approver;
                                        }
                                        else if (current_processing_request.IsMultilevel == true)
                                        {
                                            if (otApproverdetaillist.Count > 0)
                                            {
                                                // Multilevel: the first Approved or Rejected entry
                                                // wins. If every entry is something else, the last
                                                // one is kept. For example, [Pending, Approved,
                                                // Pending] picks index 1, and [Pending, Pending]
                                                // picks index 1.
                                                for (int i = 0; i < otApproverdetaillist.Count; i++)
                                                {
                                                    if (otApproverdetaillist[i].Status == "Approved")
                                                    {
                                                        lstEmpApprover = otApproverdetaillist[i];
                                                        break;
                                                    }
                                                    else if (otApproverdetaillist[i].Status == "Rejected")
                                                    {
                                                        lstEmpApprover = otApproverdetaillist[i];
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        lstEmpApprover = otApproverdetaillist[i];
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // SingleOrDefault allows at most one non-Pending
                                            // entry; two or more make it throw, and the inner
                                            // catch ends the setup. With none, the first entry is
                                            // used.
                                            OvertimeRequestApprover excludePending = otApproverdetaillist.Where(x => x.Status != "Pending").SingleOrDefault();
                                            if (excludePending != null)
                                            {
                                                lstEmpApprover = excludePending;
                                            }
                                            else
                                            {
                                                lstEmpApprover = otApproverdetaillist[0];
                                            }
                                        }

                                        // Taken from the chosen record, whichever branch chose it.
                                        ApproverEnrollmentBumber = lstEmpApprover.EnrollNumber;
                                        // Someone else's record, or any multilevel request, shows
                                        // the status badge. Approved shows "A", Pending shows "P",
                                        // and every other status, not only Rejected, shows "R".
                                        if (LoginUserId != lstEmpApprover.ApproverID.ToString() || isMultiLevel == true)
                                        {
                                            StatusStackLayout.IsVisible = true;
                                            stkRemark.IsVisible = true;
                                            if (lstEmpApprover.Status.Equals("Approved"))
                                            {
                                                btnStatus.Text = "A";
                                                btnStatus.BackgroundColor = Color.FromHex("#35E4AE");
                                            }
                                            else if (lstEmpApprover.Status.Equals("Pending"))
                                            {
                                                btnStatus.Text = "P";
                                                btnStatus.BackgroundColor = Color.FromHex("#FFBD71");
                                            }
                                            else
                                            {
                                                btnStatus.Text = "R";
                                                btnStatus.BackgroundColor = Color.FromHex("#F96094");
                                            }
                                            txtApprover.Text = lstEmpApprover.Approver;
                                            txtStatus.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                                            stkApprover.IsVisible = true;
                                            stkRemark.IsVisible = true;
                                            if (lstEmpApprover.Remark != null)
                                            {
                                                txtRemark.Text = lstEmpApprover.Remark.Replace("\n", "");
                                            }
                                            if (par_ot.ApproveReason != null)
                                            {
                                                txtApproveReason.Text = par_ot.ApproveReason.Replace("\n", "");
                                            }
                                        }
                                        else if (LoginUserId == lstEmpApprover.ApproverID.ToString())
                                        {
                                            txtStatus.Text = lstEmpApprover.Status;
                                            dtpOvertime.IsVisible = false;
                                            stkRemark.IsVisible = false;

                                            if (lstEmpApprover.Remark != null && lstEmpApprover.Remark != "")
                                            {
                                                txtApproveReason.Text = lstEmpApprover.Remark;
                                                txtRemark.IsVisible = true;
                                                txtRemark.Text = lstEmpApprover.Remark.Replace("\n", "");
                                            }
                                        }

                                        // Only Approved, DisApprove and Pending set a colour; any
                                        // other status keeps the text colour it already had.
                                        if (lstEmpApprover.Status == "Approved")
                                        {
                                            txtStatus.TextColor = Color.Green;
                                        }
                                        else if (lstEmpApprover.Status == "DisApprove")
                                        {
                                            txtStatus.TextColor = Color.Red;
                                        }
                                        else if (lstEmpApprover.Status == "Pending")
                                        {
                                            txtStatus.TextColor = Color.Orange;
                                        }
                                    }
                                }
                            }
                            // AttendanceFromDate is nullable; .Value throws when it is empty, and
                            // the inner catch then ends the setup. The text uses a two-digit day,
                            // the abbreviated month name of the current culture and a four-digit
                            // year.
                            txtOvertimeDate.Text = par_ot.AttendanceFromDate.Value.Date.ToString("dd-MMM-yyyy");
                            dtpOvertime.Date = par_ot.AttendanceFromDate.Value.Date;
                            // A request without a reason leaves the reason box empty.
                            if (!string.IsNullOrEmpty(par_ot.Reason))
                            {
                                txtReason.Text = par_ot.Reason.Replace("\n", "");
                            }
                            // The main layout becomes visible only here or in the outer catch.
                            stkMain.IsVisible = true;

                            // Applies the same remark rule as earlier, after the approver branches
                            // have set the remark text.
                            if (par_ot.Status == "Pending")
                            {
                                if (!par_ot.LeaderApprove)
                                {
                                    txtRemark.IsEnabled = false;
                                    stkPadding.Padding = 1;
                                }
                            }
                            else
                            {
                                txtRemark.IsEnabled = false;
                                stkPadding.Padding = 1;
                            }
                            // A check-in time shows its label and hides the picker, but the
                            // picker's Time is still set. Formatting as HH:mm:ss and parsing back
                            // drops the date and any fraction, so 08:05:30.7 becomes 08:05:30.
                            if (par_ot.CheckinTime != null)
                            {
                                lblin.IsVisible = true;
                                tpCheckIn.IsVisible = false;
                                Checkinlbl.IsVisible = true;
                                DateTime CheckInOutTime = Convert.ToDateTime(par_ot.CheckinTime);
                                tpCheckIn.Time = TimeSpan.Parse(CheckInOutTime.ToString("HH:mm:ss"));
                            }
                            if (par_ot.CheckoutTime != null)
                            {
                                lblout.IsVisible = true;
                                tpCheckout.IsVisible = false;
                                CheckOutlbl.IsVisible = true;
                                DateTime CheckInOutTime = Convert.ToDateTime(par_ot.CheckoutTime);
                                tpCheckout.Time = TimeSpan.Parse(CheckInOutTime.ToString("HH:mm:ss"));
                            }
                            // When showButton is set, only Approve and Reject are shown and the
                            // GPS button keeps its visibility. Otherwise all three buttons and the
                            // date and time pickers are hidden, and the approve type choice is
                            // disabled.
                            if (ShoworNot)
                            {
                                BtnApprove.IsVisible = true;
                                BtnReject.IsVisible = true;
                            }
                            else
                            {
                                BtnApprove.IsVisible = false;
                                BtnReject.IsVisible = false;
                                BtnGPSApprove.IsVisible = false;
                                tpRequestTo.IsVisible = false;
                                tpRequestFrom.IsVisible = false;
                                dtpOvertime.IsVisible = false;
                                ApproveTypeStk.IsEnabled = false;
                            }
                        }
                        else
                        {
                            lblRequestFrom.Text = "Request From";
                            lblRequestTo.Text = "Request To";
                        }
                        // Normal end of the setup; this is where the loading dialog is hidden when
                        // nothing failed.
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }

                });
            }
            catch (Exception ex)
            {
                // Reached only if queuing the block fails. The main layout is still shown so the
                // page is not left blank.
                stkMain.IsVisible = true;
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Only stores the ID. Fetching, button setup and all field filling wait for OnAppearing.
        /// </summary>
        public frmOvertimeApproveDetail(string OTRequestID)
        {
            InitializeComponent();
            _OT_REQUESTID = OTRequestID;
        }
        /// <summary>
        /// The request and its name are set before the page appears. Because _OT_REQUESTID stays
        /// empty, OnAppearing skips the fetch and keeps this name.
        /// </summary>
        public frmOvertimeApproveDetail(OvertimeRequest _par_ot, string EmpName)
        {
            InitializeComponent();
            // The separator between the action buttons is a ninth of the screen width; a width of
            // 360 gives 40. Only this constructor sets it.
            stkSeperateApproveAndRejectButton.WidthRequest = (ScreenWidth / 3) / 3;
            par_ot = _par_ot;
            current_processing_request = par_ot;
            isMultiLevel = par_ot.IsMultilevel;
            txtEmpName.Text = EmpName;
            GenerateApproveRejectButton();
            AddApproveRejectButton();
        }
        /// <summary>
        /// Holds the "data" text from the approver-setting check; only "True" enables editing.
        /// </summary>
        string is_FinalApprover = string.Empty;
    }
}
