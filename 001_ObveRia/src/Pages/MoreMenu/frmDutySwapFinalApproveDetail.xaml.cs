/*
 * Shows one duty swap request to its final approver and lets that approver approve or reject it.
 * The page is built either from a DutySwap the caller already loaded, where the constructor fills
 * every field at once, or from a bare ID, where OnAppearing posts to
 * GetDutySwapFinalApproveDetail, takes the first returned request and refills the header through
 * ShowRequest. For multilevel requests, OnAppearing then works out which approver entry to show
 * and sets the status badge. It builds this either from the request itself or from the approver
 * list and approver-edit setting fetched from the server. The approve and reject handlers pass the
 * current request, a status code and the remark into the shared DutySwapViewModel and run its
 * final approve/reject command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Text;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.Pages.Dashboard;
using ObveRia.Util;
using ObveRia.ViewModels.DutySwapViewModel;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Font = Xamarin.Forms.Font;
namespace ObveRia.Pages.MoreMenu
{
    public partial class frmDutySwapFinalApproveDetail : ContentPage
    {
        DateTime selectedDate;
        DutySwap dutySwapRequest = new DutySwap();
        string No = string.Empty;
        DutySwapViewModel DutySwapViewModel;
        DutySwapApproverModel dutySwapApproverModel = new DutySwapApproverModel();
        string ConfirmTitle; string ConfirmMessage; String Yes;
        AttendanceShift objSelectedShift = new AttendanceShift();
        /// <summary>
        /// Set only by the ID constructor and stays 0 otherwise, which is what makes OnAppearing
        /// skip the server fetch.
        /// </summary>
        long dutyswapID;
        string dutyswapidval = "";
        /// <summary>
        /// Read once when the page is created, with an empty string when no login id is stored; it
        /// is compared as text against approver IDs and converted to a number in the constructor.
        /// </summary>
        public string LoginUserId = Preferences.Get("login_user_id", "");
        #region Multilingual
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Resolves the localized request type labels in ShowRequest, using the culture captured in
        /// ci when the page was created.
        /// </summary>
        private readonly System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        private readonly CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        #endregion
        /// <summary>
        /// Holds the approver-edit setting returned by CheckLeaveApproverSetting as text; only the
        /// value "True" switches the status area on.
        /// </summary>
        string is_FinalApprover = string.Empty;
        /// <summary>
        /// Approver entry whose status, name and remark fill the status area; it starts as an empty
        /// model so its members can be read even when no entry is chosen.
        /// </summary>
        DutySwapApproverModel lstEmpApprover = new DutySwapApproverModel();
        public bool IsMultilevel;
        JObject dus_app_json;
        string titleMessage = ""; string message = ""; string loadingStatus = ""; string LoadingMessage = string.Empty;

        /// <summary>
        /// Used when only the request ID is known: it sets up the view model but leaves
        /// dutySwapRequest as an empty DutySwap until OnAppearing loads it.
        /// </summary>
        public frmDutySwapFinalApproveDetail(long DutySwapID)
        {
            InitializeComponent();
            BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);
            dutyswapID = DutySwapID;
        }
        public frmDutySwapFinalApproveDetail(DutySwap tab_request, DateTime dateselection)
        {

            InitializeComponent();

            BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);

            dutySwapRequest = tab_request;
            selectedDate = dateselection;
            IsMultilevel = dutySwapRequest.ismultilevelapprover;

            var width = App._SCREEN_WIDTH;

            //// Seperate Approve and Reject Button and set WidthRequest
            stkSeperateApproveAndRejectButton.WidthRequest = width / 3 / 3;
            approveBtn.WidthRequest = width / 3; // Width space of 1 Button 
            rejectBtn.WidthRequest = width / 3; // Width space of 1 Button 

            ShowRequest();

            // The three shift IDs from the request are copied into the view model right after its
            // shift-name load is started.
            DutySwapViewModel.LoadShiftNameCommand.Execute(null);
            DutySwapViewModel.RequesterShiftID = dutySwapRequest.RequesterShiftID;
            DutySwapViewModel.SubstituteShiftID = dutySwapRequest.SubstituteShiftID;
            DutySwapViewModel.ApproverShiftID = dutySwapRequest.ApproverShiftID;


            DutySwapDatePick.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy");

            SubstituteDatePick.Text = dutySwapRequest.SubstituteDutySwapDate.ToString("dd MMM yyyy");

            ApproveDatePick.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy");

            // A year of 1 means ApproverSubstituteDutySwapDate still holds the default DateTime;
            // with a zero shift ID this marks that no approver substitute was chosen. A request
            // with no substitute therefore shows its DutySwapDate in both approver date fields and
            // uses ApproverShiftID as the substitute shift.
            if (dutySwapRequest.ApproverSubstituteDutySwapDate.Year == 1 && dutySwapRequest.ApproverSubstituteShiftID == 0)
            {
                ApproverSubstituteDatePick.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy");
                // Value requires DutySwapDate to be set, while Convert.ToDateTime above turns a
                // null into the default date instead.
                DutySwapViewModel.Approver_Substitute_Selected_Date = dutySwapRequest.DutySwapDate.Value;
                DutySwapViewModel.ApproverSubstituteShiftID = dutySwapRequest.ApproverShiftID;
            }
            else
            {
                ApproverSubstituteDatePick.Text = Convert.ToDateTime(dutySwapRequest.ApproverSubstituteDutySwapDate).ToString("dd MMM yyyy");
                DutySwapViewModel.Approver_Substitute_Selected_Date = dutySwapRequest.ApproverSubstituteDutySwapDate;
                DutySwapViewModel.ApproverSubstituteShiftID = dutySwapRequest.ApproverSubstituteShiftID;
            }

            // The final approver gets the editable remark and buttons only while IsApprove is 0.
            // Once the request is approved or rejected, the remark shows ApproveReason read-only
            // and the buttons are hidden.
            if (dutySwapRequest.IsFinalApprover)
            {
                if (dutySwapRequest.IsApprove == 0) { stkApproveReject.IsVisible = true; txtRemark.IsEnabled = true; }
                else if (dutySwapRequest.IsApprove ==  (int)DutySwapApproveStatus.isApprove || dutySwapRequest.IsApprove == (int)DutySwapApproveStatus.isReject) { stkRemark.IsEnabled = false; 
                    txtRemark.Text = dutySwapRequest.ApproveReason; 
                    stkApproveReject.IsVisible = false; 
                    txtRemark.IsReadOnly = true; 
                }

                stkLeaderRemark.IsVisible = true;
                // Among this request's approver entries, picks the last one in list order whose
                // status is a leader approval or leader rejection, so a later leader decision wins
                // over an earlier one. With none, the leader comment stays empty.
                dutySwapApproverModel = dutySwapRequest.ApproverList.Where(x => x.DutySwapID == dutySwapRequest.DutySwapID && (x.ApproveStatus ==  (int)DutySwapApproveStatus.isApproveByLeader || x.ApproveStatus == (int)DutySwapApproveStatus.isRejectByLeader)).Select(x => x).LastOrDefault();
                if (dutySwapApproverModel != null)
                {
                    txt_leader_comment.Text = dutySwapApproverModel.Remark;
                }
            }
            else
            {
                // Non-final viewers get the same leader-entry search; when one exists, the remark
                // becomes read-only and the buttons are hidden.
                dutySwapApproverModel = dutySwapRequest.ApproverList.Where(x => x.DutySwapID == dutySwapRequest.DutySwapID && (x.ApproveStatus == (int)DutySwapApproveStatus.isApproveByLeader|| x.ApproveStatus == (int)DutySwapApproveStatus.isRejectByLeader)).Select(x => x).LastOrDefault();
                if (dutySwapApproverModel != null)
                {
                    txtRemark.IsReadOnly = true;
                    stkApproveReject.IsVisible = false;
                    // Requires the stored login id to be numeric; the leader's remark is filled in
                    // only when the viewer is that leader.
                    if (dutySwapApproverModel.ApproverID == Convert.ToInt32(LoginUserId))
                    {
                        txtRemark.Text = dutySwapApproverModel.Remark;
                    }
                }

            }
        }
        /// <summary>
        /// Shows the request's date, requester, approver, remarks and request type.
        /// </summary>
        void ShowRequest()
        {
            DutySwapDate.Text = Convert.ToDateTime(dutySwapRequest.DutySwapDate).ToString("dd MMM yyyy, dddd");
            RequesterName.Text = dutySwapRequest.RequesterName;
            RequesterDesignation.Text = dutySwapRequest.RequesterDesignation;
            txt_requester_reason.Text = dutySwapRequest.Reason;
            txt_approver_comment.Text = dutySwapRequest.ApproverRemark;
            ApproverName.Text = dutySwapRequest.ApproverName;
            ApproverDesignation.Text = dutySwapRequest.ApproverDesignation;

            // Any request type other than JobRequirement is labelled Personal.
            if (dutySwapRequest.RequestType == (int)JobRequirementType.JobRequirement)
            {
                lblRequestType.Text = resmgr.GetString("Job Requirement", ci);
            }
            else
            {
                lblRequestType.Text = resmgr.GetString("Personal", ci);
            }
        }
        /// <summary>
        /// Runs the page's load steps: an optional fetch by ID first, then the approver status
        /// display, but only for multilevel requests. Any exception in this method is caught, and
        /// the page keeps whatever was already set.
        /// </summary>
        async void OnAppearing(object sender, EventArgs e)
        {
            try
            {
                if (dutyswapID > 0)
                {
                    var headers = new Dictionary<string, string>();
                    headers.Add("currentMenu", "Duty Swap");

                    var jsonapp = JObject.FromObject(new
                    {
                        DutySwapID = dutyswapID,
                    });
                    // The response is read as a data array of DutySwap records, of which only the
                    // first is used.
                    var dutyresponsestring = await HttpGlobalFunction.HttpPostSharedApi("api", "DutySwap", "GetDutySwapFinalApproveDetail", jsonapp, true, headers);

                    if (!string.IsNullOrEmpty(dutyresponsestring))
                    {
                        JObject dutyresult = JObject.Parse(dutyresponsestring);

                        List<DutySwap> multilevellst = JsonConvert.DeserializeObject<List<DutySwap>>(dutyresult["data"].ToString());
                        if (multilevellst.Count() != 0)
                        {
                            // Replacing dutySwapRequest here means every later step, and both
                            // button handlers, work on the fetched request.
                            dutySwapRequest = multilevellst[0];
                            IsMultilevel = dutySwapRequest.ismultilevelapprover;
                            ShowRequest();
                        }
                    }

                }




                // Single-level requests skip everything below and keep the state set by the
                // constructor.
                if (dutySwapRequest.ismultilevelapprover)
                {
                    if (dutySwapRequest != null)
                    {
                        // The request's showButton flag alone decides whether the approve and
                        // reject buttons are visible.
                        if (!dutySwapRequest.showButton)
                        {
                            approveBtn.IsVisible = false;
                            rejectBtn.IsVisible = false;
                        }
                        else
                        {
                            approveBtn.IsVisible = true;
                            rejectBtn.IsVisible = true;


                        }
                    }
                    // IsMultilevel is copied in the constructor, or from the fetched request when
                    // the page is opened by ID.
                    if (dutySwapRequest.Status == "Approved" && IsMultilevel && dutySwapRequest.IsDisable == (int)IsFinalApprove.isFinalApprove)
                    {
                        // When the request is already marked Approved and IsDisable equals the
                        // final-approve value, the summary is built from the request's own Status
                        // and Approver without calling the server. The Rejected branch below does
                        // the same with the letter R and its own color.
                        lstEmpApprover.Status = "Approved";
                        lstEmpApprover.Approver = dutySwapRequest.Approver;
                        status.IsVisible = true;
                        stkApprover.IsVisible = true;
                        txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                        Approver.Text = lstEmpApprover.Approver;
                        stkRemark.IsVisible = true;
                        txtStatus.Text = "A";
                        txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                        if (dutySwapRequest.ApproveReason != null)
                        {
                            // Line breaks are stripped from the reason before it is shown.
                            txtRemark.Text = dutySwapRequest.ApproveReason.Replace("\n", "");
                        }
                    }
                    else if (dutySwapRequest.Status == "Rejected" && IsMultilevel && dutySwapRequest.IsDisable == (int)IsFinalApprove.isFinalApprove)
                    {
                        lstEmpApprover.Status = "Rejected";
                        lstEmpApprover.Approver = dutySwapRequest.Approver;
                        status.IsVisible = true;
                        stkApprover.IsVisible = true;
                        txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                        Approver.Text = lstEmpApprover.Approver;
                        stkRemark.IsVisible = true;
                        txtStatus.Text = "R";
                        txtStatus.BackgroundColor = Color.FromHex("#F96094");
                        if (dutySwapRequest.ApproveReason != null)
                        {
                            txtRemark.Text = dutySwapRequest.ApproveReason.Replace("\n", "");
                        }
                    }
                    else
                    {
                        // Otherwise the approver list and the approver-edit setting are fetched;
                        // both calls send the request's val as text.
                        var jsonapp = JObject.FromObject(new
                        {
                            DutySwapID = dutySwapRequest.DutySwapID,
                            DutySwapIDval = dutySwapRequest.DutySwapIDval,
                            val = dutySwapRequest.val.ToString(),
                        });
                        var headers = new Dictionary<string, string>();
                        headers.Add("currentMenu", "Duty Swap List");
                        var app_req_json_string = await HttpGlobalFunction.HttpPostSharedApi("api", "DutySwap", "GetMultiApproverByIdForDutySwap", jsonapp, true, headers);

                        var jsoncheck = JObject.FromObject(new
                        {
                            checkFieldName = "isdutyswapapproveredit",
                            val = dutySwapRequest.val.ToString(),
                        });

                        // The setting response is parsed directly, so a reply that is not JSON
                        // throws and ends in the outer catch.
                        JObject checkresult = JObject.Parse(await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "CheckLeaveApproverSetting", jsoncheck, true, headers));

                        // A JSON true in data prints as "True" through ToString, which is the only
                        // value that turns the status area on.
                        is_FinalApprover = checkresult["data"].ToString();

                        if (is_FinalApprover == "True")
                        {
                            status.IsVisible = true;
                        }


                        if (app_req_json_string != null)
                        {
                            try
                            {
                                dus_app_json = JObject.Parse(app_req_json_string);
                                // An empty data array still enters the selection when the request
                                // is multilevel; the resulting empty list simply leaves
                                // lstEmpApprover unchanged.
                                if (dus_app_json["data"].Count() > 0 || IsMultilevel)
                                {
                                    List<DutySwapApproverModel> dus_app_model = JsonConvert.DeserializeObject<List<DutySwapApproverModel>>(dus_app_json["data"].ToString());

                                    // Matches the viewer by comparing ApproverID's string form
                                    // with the stored login id; the viewer's own entry is used
                                    // only when the request is not multilevel.
                                    var dus_app = dus_app_model.Where(x => x.ApproverID.ToString() == LoginUserId).FirstOrDefault();
                                    if (dus_app != null && !IsMultilevel)
                                    {

                                        lstEmpApprover = dus_app;
                                    }
                                    else
                                    {
                                        if (!dutySwapRequest.ismultilevelapprover)
                                        {
                                            // For single-level requests, the one entry whose
                                            // status is not Pending is shown, falling back to the
                                            // first entry. If more than one entry is non-pending,
                                            // SingleOrDefault throws, and the catch below leaves
                                            // lstEmpApprover as it was.
                                            dus_app = dus_app_model.Where(x => x.Status != "Pending").SingleOrDefault();
                                            if (dus_app != null)
                                            {
                                                lstEmpApprover = dus_app;
                                            }
                                            else
                                            {
                                                lstEmpApprover = dus_app_model[0];
                                            }
                                        }
                                        else
                                        {
                                            if (dus_app_model.Count > 0)
                                            {
                                                // Walks the entries in order and stops at the first
                                                // Approved or Rejected one; if there is none, the
                                                // last entry is kept. For example, statuses Pending,
                                                // Approved, Pending select the second entry, while
                                                // Pending, Pending select the last.
                                                for (var j = 0; j < dus_app_model.Count; j++)
                                                {
                                                    if (dus_app_model[j].Status == "Approved")
                                                    {
                                                        lstEmpApprover = dus_app_model[j];
                                                        break;
                                                    }
                                                    else if (dus_app_model[j].Status == "Rejected")
                                                    {
                                                        lstEmpApprover = dus_app_model[j];
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        lstEmpApprover = dus_app_model[j];
                                                    }

                                                }
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    status.IsVisible = false;

                                }


                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                        // For multilevel requests, or when the chosen entry belongs to someone
                        // else, the status area shows that approver's status and name with the
                        // request's ApproveReason as the remark. Only the viewer's own
                        // single-level entry hides the status area and shows its own Remark
                        // instead.
                        if (LoginUserId != lstEmpApprover.ApproverID.ToString() || IsMultilevel)
                        {
                            status.IsVisible = true;
                            stkApprover.IsVisible = true;
                            txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                            Approver.Text = lstEmpApprover.Approver;
                            stkRemark.IsVisible = true; // make Remarks visible
                            if (dutySwapRequest.ApproveReason != null)
                            {
                                txtRemark.Text = dutySwapRequest.ApproveReason.Replace("\n", "");
                            }


                        }
                        else
                        {
                            if (LoginUserId == lstEmpApprover.ApproverID.ToString())
                            {
                                status.IsVisible = false;

                                if (!string.IsNullOrEmpty(lstEmpApprover.Remark))
                                {
                                    txtRemark.Text = lstEmpApprover.Remark.Replace("\n", "");
                                }
                            }
                        }

                        // The badge letter and color follow the chosen entry's status; any other
                        // status leaves the badge as it was.
                        if (lstEmpApprover.Status == "Approved")
                        {
                            txtStatus.Text = "A";
                            txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                        }
                        else if (lstEmpApprover.Status == "Rejected")
                        {
                            txtStatus.Text = "R";
                            txtStatus.BackgroundColor = Color.FromHex("#F96094");
                        }
                        else if (lstEmpApprover.Status == "Pending")
                        {
                            txtStatus.Text = "P";
                            txtStatus.BackgroundColor = Color.FromHex("#FFBD71");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }
        async void BackIcon_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync(true);
        }
        /// <summary>
        /// Approve sends status 1 and reject below sends 2. Both hand the view model the page's
        /// current request, so a request fetched in OnAppearing is the one acted on.
        /// </summary>
        void approveButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled while the command is dispatched and re-enabled once
                // Execute returns or throws.
                approveBtn.IsEnabled = false;


                DutySwapViewModel.ApproveStatus = 1;
                DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                // An empty or null remark is sent as "-", while whitespace-only text is sent as
                // typed.
                DutySwapViewModel.ApproveReason = string.IsNullOrEmpty(txtRemark.Text) ? "-" : txtRemark.Text;

                DutySwapViewModel.FinalApproveRejectSwapCommand.Execute(null);
                approveBtn.IsEnabled = true;
            }
            catch (Exception ex)
            {
                approveBtn.IsEnabled = true;
            }
        }
        /// <summary>
        /// Mirrors approveButtonClick, using status 2 and the reject button.
        /// </summary>
        void rejectButtonClick(object sender, EventArgs e)
        {
            try
            {
                rejectBtn.IsEnabled = false;
                DutySwapViewModel.ApproveStatus = 2;
                DutySwapViewModel.tapped_DutySwap = dutySwapRequest;
                DutySwapViewModel.ApproveReason = string.IsNullOrEmpty(txtRemark.Text) ? "-" : txtRemark.Text;
                DutySwapViewModel.FinalApproveRejectSwapCommand.Execute(null);
                rejectBtn.IsEnabled = true;
            }
            catch (Exception ex)
            {
                rejectBtn.IsEnabled = true;
            }
        }
    }
}
