/*
 * Fills a leave request detail page when it appears. It reads the logged-in employee ID from
 * stored login data, then on the main thread makes a chain of sequential HTTP posts: the request
 * itself, the final-approver setting, leave balances, the approver list, the edit setting, the
 * leave type list and any attachments. Results are kept in page fields such as leaveRequest,
 * par_history, app_req_json_string and lstEmpApprover, which later steps read, so the order of the
 * calls matters. The status values "Approved", "Rejected" and "Pending" decide which controls are
 * enabled or shown. Several steps swallow their own exceptions, so a failed step leaves its
 * controls as they were and the later steps still run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveRequestDetail : ContentPage
    {
        /// <summary>
        /// Runs on every Appearing event as an async void handler. The only work done before the
        /// main-thread lambda is queued is reading the login data. Everything that depends on
        /// server data happens inside that lambda, one awaited call after another.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Blocks input on the main stack while loading. It is re-enabled at the end of this
            // handler whatever the outcome.
            stkMain.IsEnabled = false;
            try
            {
                // When the stored login data is empty, LoginUserId keeps its previous value. Later
                // steps compare that value, as a string, against each approver's ApproverID.
                string items = GlobalFunctions.PreferencesGetLoginData();
                if (!string.IsNullOrEmpty(items))
                {

                    dynamic userModel = JsonConvert.DeserializeObject<dynamic>(items);
                    LoginUserId = userModel.logInEmployeeID.ToString();

                }


                // BeginInvokeOnMainThread queues the lambda and returns without awaiting it. The
                // statements after this call therefore run without waiting for the lambda's
                // awaited HTTP calls to finish.
                Device.BeginInvokeOnMainThread(async () =>
                {


                    // The loading text comes from the resource manager for the culture held in ci.
                    LoadingMessage = resmgr.GetString("Loading", ci);
                    UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

                    // Without a request ID no fetch happens, and leaveRequest keeps whatever value
                    // it already had. Every later step reads that value.
                    if (_LEAVE_REQUESTID != null)
                    {
                        leaveRequest = new LeaveRequest();
                        JObject jsonObj = new JObject();
                        jsonObj.Add("LeaveRequestIdval", _LEAVE_REQUESTID);

                        // The code treats the literal string "false" as the failure result of
                        // HttpPostSharedApi. Any other string is parsed as JSON.
                        string resultData = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "GetLeaveRequestDetail", jsonObj, true, null);
                        if (resultData != "false")
                        {
                            JObject JsonObj = JObject.Parse(resultData);

                            // If "data" is missing, leaveRequest stays the fresh empty
                            // LeaveRequest created above.
                            if (JsonObj["data"] != null)
                            {
                                try
                                {

                                    // A conversion failure is swallowed. In that case leaveRequest
                                    // stays the empty instance and the employee name is not set.
                                    var model = JsonObj["data"].ToObject<LeaveRequest>();
                                    leaveRequest = model;
                                    txtEmpName.Text = leaveRequest.EmployeeName;
                                }
                                catch (Exception)
                                {

                                }



                            }

                        }
                        else
                        {
                            // On a failed fetch the page is shown and the loading dialog hidden,
                            // and the lambda returns early. None of the later calls run.
                            stkMain.IsVisible = true;
                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }

                    // The label area changes only when the request carries a label ID.
                    if (!string.IsNullOrEmpty(leaveRequest.LeaveLabelID))
                    {
                        ShowLabel(new LabelModel { LabelId = leaveRequest.LeaveLabelID, LabelName = leaveRequest.LeaveLabelName });
                    }




                    // A finished request locks the leave type checkbox and the leave section here.
                    // The edit-setting step further down sets these controls again.
                    if (leaveRequest.Status == "Approved" || leaveRequest.Status == "Rejected")
                    {
                        checkBoxType.IsEnabled = false;
                        stkLeaveMain.IsEnabled = false;
                    }


                    // These headers are reused by the edit-setting, leave-type and attachment
                    // calls further down.
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("currentMenu", "Attendance Approve");
                    JObject objApprove = new JObject();
                    objApprove.Add("checkFieldName", "isleaveapproverfinal");
                    // val is sent as a string here. The balance and attachment calls send the raw
                    // value instead.
                    objApprove.Add("val", leaveRequest.val.ToString());


                    // The response is parsed only after the same "false" check used on the other
                    // calls.
                    string approveData = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "CheckLeaveApproverSetting", objApprove, true, headers);
                    if (approveData != "false")
                    {
                        JObject jsonApprove = JObject.Parse(approveData);
                        // Stores the string form of the "data" token. On a "false" response the
                        // field keeps its prior value.
                        IsFinalApproverSetting = jsonApprove["data"].ToString();
                    }




                    JObject pa = new JObject();
                    pa.Add("val", leaveRequest.val);
                    // Captured now; it decides whether btnApproveReject is shown at the very end.
                    ShoworNot = leaveRequest.showButton;
                    string paOBJ = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "GetLeaveTakenBalanceForLeaveRequest", pa, true, null);

                    try
                    {
                        // Taken Leave



                        if (paOBJ != "false")
                        {
                            JObject paObj = JObject.Parse(paOBJ);
                            var paData = paObj["data"].ToString();

                            // SingleOrDefault yields null when no history entry matches the
                            // LeaveID. It throws when more than one entry matches, which jumps to
                            // the catch around this whole block and skips the rest of the page
                            // setup.
                            par_history = JsonConvert.DeserializeObject<List<LeaveHistory>>(paData).Where(x => x.LeaveID == leaveRequest.LeaveID).SingleOrDefault();
                        }



                        // For a pending request the approver's stored remark is shown. Any
                        // IsDisable value other than "2" locks the leave fields; for example "3"
                        // locks them and "2" leaves them editable.
                        if (leaveRequest.Status == "Pending")
                        {


                            txtApproveReason.Text = leaveRequest.ApproveRemark;
                            if ((leaveRequest.IsDisable != "2"))
                            {
                                checkBoxType.IsEnabled = false;
                                stkLeaveMain.IsEnabled = false;
                            }


                        }
                        else
                        {

                            // For a request that is not pending, the approve reason box is locked
                            // as well.
                            checkBoxType.IsEnabled = false;
                            stkLeaveMain.IsEnabled = false;
                            txtApproveReason.IsEnabled = false;
                        }


                        objSelectedLeaveApprove = leaveRequest;
                        segControl.SelectedSegment = leaveRequest.LeaveType;
                        txtleaveName.Text = string.IsNullOrEmpty(selected_Leave.LeaveName) ? leaveRequest.LeaveName : selected_Leave.LeaveName;
                        // LeaveDate is nullable, and .Value throws when it is null. The month is
                        // formatted as a culture-dependent abbreviation and the day as two digits,
                        // so the 5th shows as "05".
                        textLeaveMonth.Text = leaveRequest.LeaveDate.Value.Date.ToString("MMM");
                        txtLeaveDate.Text = leaveRequest.LeaveDate.Value.Date.ToString("dd");

                        txtReason.Text = leaveRequest.Remark;
                        // The balance figures come from the server history when selected_Leave has
                        // no name, and from selected_Leave otherwise. If par_history is null, the
                        // exception is swallowed and the labels keep their previous text.
                        if (string.IsNullOrEmpty(selected_Leave.LeaveName))
                        {

                            try
                            {
                                txtleaveName.Text = par_history.LeaveName.ToString();
                                lblAllowance.Text = par_history.Available.ToString();
                                lblTaken.Text = par_history.Taken.ToString();
                                lblBalance.Text = par_history.Balance.ToString();
                                lblPending.Text = par_history.Pending.ToString();
                            }
                            catch (Exception)
                            {

                            }


                        }
                        else
                        {

                            try
                            {
                                txtleaveName.Text = selected_Leave.LeaveName;
                                lblAllowance.Text = selected_Leave.Available.ToString();
                                lblTaken.Text = selected_Leave.Taken.ToString();
                                lblBalance.Text = selected_Leave.Balance.ToString();
                                lblPending.Text = selected_Leave.Pending.ToString();
                            }
                            catch (Exception)
                            {

                            }


                        }

                        // For a multi-level request that is no longer pending and has IsDisable
                        // "3", no approver list is fetched. The null app_req_json_string then
                        // routes display to the branch that uses the request's own approver and
                        // status.
                        if (leaveRequest.isMultiLevel && leaveRequest.Status != "Pending" && leaveRequest.IsDisable == "3")
                        {
                            LabelStk.IsEnabled = true;
                            app_req_json_string = null;
                        }
                        else
                        {
                            JObject obj_leaveApp = new JObject();
                            obj_leaveApp.Add("LeaveRequestIdval", leaveRequest.LeaveRequestIdval);
                            obj_leaveApp.Add("val", leaveRequest.val.ToString());
                            Dictionary<string, string> HeaderData = new Dictionary<string, string>();
                            HeaderData.Add("currentMenu", "Leave Approve");

                            // The raw response is stored without the "false" check. It is parsed
                            // later inside its own try, so a failure there only skips the approver
                            // display.
                            string app_Req_strData = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "GetMultiApproverById", obj_leaveApp, true, HeaderData);


                            app_req_json_string = app_Req_strData;
                        }



                        JObject obj = new JObject();
                        obj.Add("checkFieldName", "isleaveapproveredit");
                        obj.Add("val", leaveRequest.val.ToString());
                        // Asks whether approvers may edit the request. A "false" response leaves
                        // every control as the earlier steps set it.
                        string getLeaveApproveEdit = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "CheckLeaveApproverSetting", obj, true, headers);
                        if (getLeaveApproveEdit != "false")
                        {
                            leaveRequestJson = JObject.Parse(getLeaveApproveEdit);
                            // When editing is allowed, only an open request gets the button,
                            // checkbox and leave section enabled, and the remark panel is shown
                            // either way. When editing is not allowed, all of these are locked and
                            // the remark panel is hidden.
                            if ((bool)leaveRequestJson["data"] == true)
                            {
                                if (leaveRequest.Status == "Approved" || leaveRequest.Status == "Rejected")
                                {
                                    btnLeave.IsEnabled = false;
                                    checkBoxType.IsEnabled = false;
                                    stkLeaveMain.IsEnabled = false;

                                }
                                else
                                {
                                    btnLeave.IsEnabled = true;
                                    checkBoxType.IsEnabled = true;
                                    stkLeaveMain.IsEnabled = true;
                                }
                                stkRemark.IsVisible = true;

                            }
                            else
                            {
                                stkRemark.IsVisible = false;
                                btnLeave.IsEnabled = false;
                                checkBoxType.IsEnabled = false;
                                stkLeaveMain.IsEnabled = false;
                            }
                        }

                        try
                        {
                            // Loads every leave type so the NeedAttachFile flag can be found by
                            // matching LeaveName. If no type matches, NeedAttach[0] throws and the
                            // catch below skips only the attachment display.
                            string resultListLeave = await HttpGlobalFunction.HttpPostMobileApi("LeaveType", "getAllLeave", null, true, headers);
                            if (resultListLeave != "false")
                            {
                                objLeavesType = JObject.Parse(resultListLeave);
                                LeaveType = JsonConvert.DeserializeObject<List<Leave>>(objLeavesType["data"].ToString());
                                var NeedAttach = LeaveType.Where(o => (o.LeaveName == leaveRequest.LeaveName)).ToList();

                                if (NeedAttach[0].NeedAttachFile != 0)
                                {
                                    stkAttachFile.IsVisible = true;
                                    JObject jsonObj = new JObject();
                                    jsonObj.Add("LeaveRequestIdval", leaveRequest.LeaveRequestIdval);
                                    jsonObj.Add("val", leaveRequest.val);

                                    //attachFile (arr_base64_testimonial)
                                    if (!(imgAttachFile1.IsVisible) && !(imgAttachFile2.IsVisible) && !(imgAttachFile3.IsVisible))
                                    {
                                        string testimonialList = await HttpGlobalFunction.HttpPostMobileApi("File", "GetLeaveAttachDownloadImage", jsonObj, true, headers);
                                        List<string> arrTestimonial = null;
                                        if (!string.IsNullOrEmpty(testimonialList))
                                        {
                                            JObject objTestimonialcontent = JObject.Parse(testimonialList);
                                            if (objTestimonialcontent["data"] != null)
                                            {
                                                arrTestimonial = JsonConvert.DeserializeObject<List<string>>(objTestimonialcontent["data"].ToString());
                                                // A single extension applies to every file in the
                                                // list.
                                                base64Extension = objTestimonialcontent["extension"].ToString();

                                                if (arrTestimonial == null)
                                                {
                                                    stkAttachFile.IsVisible = false;
                                                    StkTestimonialImage.IsVisible = false;
                                                }
                                                else if (arrTestimonial != null)
                                                {

                                                    // Each non-blank item fills the first hidden slot,
                                                    // in the order 1, 2, 3. With three image strings
                                                    // they land in slots 1, 2 and 3, and a fourth finds
                                                    // every slot visible and is skipped. With a
                                                    // non-image extension such as "pdf", slot 1 stays
                                                    // hidden, so every item is routed to slot 1 in turn.
                                                    for (int ri = 0; ri < arrTestimonial.Count; ri++)
                                                    {
                                                        string item = arrTestimonial[ri];

                                                        if (!string.IsNullOrWhiteSpace(item))
                                                        {
                                                            StkTestimonialImage.IsVisible = true;


                                                            if (!(imgAttachFile1.IsVisible))
                                                            {
                                                                base64_testimonial1 = item;
                                                                // arr_base64_testimonial is indexed by the item's
                                                                // position in the list. An index past its size
                                                                // throws, and the catch below handles it.
                                                                arr_base64_testimonial[ri] = base64_testimonial1;


                                                                // FromBase64String throws on malformed input. That
                                                                // exception ends the attachment step through the
                                                                // catch below.
                                                                byte1 = System.Convert.FromBase64String(item);
                                                                // The extension is lowercased before comparing, so
                                                                // "PNG" and "png" both count as images.
                                                                if (base64Extension.ToLower() == "png" || base64Extension.ToLower() == "jpg" || base64Extension.ToLower() == "jpeg" || base64Extension.ToLower() == "jfif" || base64Extension.ToLower() == "bmp" || base64Extension.ToLower() == "tif" || base64Extension.ToLower() == "tiff" || base64Extension.ToLower() == "gif")
                                                                {
                                                                    // The factory creates a new MemoryStream over byte1
                                                                    // each time the image source is read. This is why
                                                                    // the bytes are kept in a field.
                                                                    imgAttachFile1.Source = ImageSource.FromStream(() => new MemoryStream(byte1));
                                                                    imgAttachFile1.IsVisible = true;
                                                                    StkImgTestimonial1.IsVisible = true;
                                                                }
                                                                else
                                                                {
                                                                    imgAttachFile1.IsVisible = false;
                                                                    StkImgTestimonial1.IsVisible = false;

                                                                }



                                                            }
                                                            else if (!(imgAttachFile2.IsVisible))
                                                            {
                                                                base64_testimonial2 = item;
                                                                arr_base64_testimonial[ri] = base64_testimonial2;

                                                                byte2 = System.Convert.FromBase64String(item);
                                                                if (base64Extension.ToLower() == "png" || base64Extension.ToLower() == "jpg" || base64Extension.ToLower() == "jpeg" || base64Extension.ToLower() == "jfif" || base64Extension.ToLower() == "bmp" || base64Extension.ToLower() == "tif" || base64Extension.ToLower() == "tiff" || base64Extension.ToLower() == "gif")
                                                                {
                                                                    imgAttachFile2.Source = ImageSource.FromStream(() => new MemoryStream(byte2));
                                                                    imgAttachFile2.IsVisible = true;
                                                                    StkImgTestimonial2.IsVisible = true;
                                                                }
                                                                else
                                                                {
                                                                    imgAttachFile2.IsVisible = false;
                                                                    StkImgTestimonial2.IsVisible = false;

                                                                }


                                                            }
                                                            else if (!(imgAttachFile3.IsVisible))
                                                            {
                                                                base64_testimonial3 = item;
                                                                arr_base64_testimonial[ri] = base64_testimonial3;

                                                                byte3 = System.Convert.FromBase64String(item);
                                                                if (base64Extension.ToLower() == "png" || base64Extension.ToLower() == "jpg" || base64Extension.ToLower() == "jpeg" || base64Extension.ToLower() == "jfif" || base64Extension.ToLower() == "bmp" || base64Extension.ToLower() == "tif" || base64Extension.ToLower() == "tiff" || base64Extension.ToLower() == "gif")
                                                                {
                                                                    imgAttachFile3.Source = ImageSource.FromStream(() => new MemoryStream(byte3));
                                                                    imgAttachFile3.IsVisible = true;
                                                                    StkImgTestimonial3.IsVisible = true;
                                                                }
                                                                else
                                                                {
                                                                    imgAttachFile3.IsVisible = false;
                                                                    StkImgTestimonial3.IsVisible = false;

                                                                }


                                                            }


                                                        }
                                                        else
                                                        {
                                                            // A blank entry hides both attachment sections. A
                                                            // later non-blank entry makes StkTestimonialImage
                                                            // visible again, but not stkAttachFile.
                                                            stkAttachFile.IsVisible = false;
                                                            StkTestimonialImage.IsVisible = false;

                                                        }

                                                    }

                                                }
                                                else
                                                {
                                                    stkAttachFile.IsVisible = false;
                                                    StkTestimonialImage.IsVisible = false;
                                                }
                                            }
                                            else
                                            {
                                                // A response without "data" hides the attachment
                                                // section.
                                                stkAttachFile.IsVisible = false;
                                            }





                                        }
                                    }


                                }
                            }
                        }
                        catch (Exception)
                        {


                        }


                        if (app_req_json_string != null)
                        {
                            try
                            {
                                // Any failure in this block only hides the loading dialog. The
                                // button visibility and page reveal below still run.
                                leave_app_json = JObject.Parse(app_req_json_string);
                                var approver_list = JsonConvert.DeserializeObject<List<LeaveRequestApprover>>(leave_app_json["data"].ToString());


                                // The label stack is enabled when the first approver in the list
                                // is final, or when IsDisable is "3".
                                if (approver_list[0].IsFinalApprover || leaveRequest.IsDisable == "3")
                                {
                                    LabelStk.IsEnabled = true;
                                }

                                // Looks for the logged-in user among the approvers by comparing
                                // ApproverID as a string. SingleOrDefault throws if that user
                                // appears more than once.
                                LeaveRequestApprover item_of_login_user = approver_list.Where(x => x.ApproverID.ToString() == LoginUserId).SingleOrDefault();


                                //  try scenario 1 
                                if (item_of_login_user != null && !leaveRequest.isMultiLevel)
                                {
                                    lstEmpApprover = item_of_login_user;
                                    //if lstEmpApprover eq current login Approver
                                }
                                else
                                {
                                    // This fallback is used when the user is not an approver or
                                    // the request is multi-level. The only non-pending approver is
                                    // preferred. Otherwise, with several approvers, the first one
                                    // who is not the user is taken. Otherwise the first entry is
                                    // used. For example, with two pending approvers where the user
                                    // is the second, the first approver is shown.
                                    item_of_login_user = approver_list.Where(x => x.Status != "Pending").SingleOrDefault();
                                    if (item_of_login_user != null)
                                    {
                                        lstEmpApprover = item_of_login_user;
                                    }
                                    else if (approver_list.Count > 1)
                                    {

                                        lstEmpApprover = approver_list.Where(x => x.ApproverID.ToString() != LoginUserId).FirstOrDefault();
                                    }
                                    else
                                    {
                                        lstEmpApprover = approver_list[0];
                                    }
                                }




                                // When the approver being shown is someone else, or the request is
                                // multi-level, the status, approver and remark panels show that
                                // approver's decision.
                                if (LoginUserId != lstEmpApprover.ApproverID.ToString() || leaveRequest.isMultiLevel)
                                {
                                    stkStatus.IsVisible = true;
                                    stkApprover.IsVisible = true;
                                    stkRemark.IsVisible = true;
                                    txtApprover.Text = lstEmpApprover.Approver;
                                    txtStatusApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                                    if (lstEmpApprover.Remark != null)
                                    {
                                        // Newlines are removed so the remark shows on one line.
                                        txtRemark.Text = lstEmpApprover.Remark.Replace("\n", "");
                                    }

                                    // For a single-level request, the request's own approve remark
                                    // replaces the text loaded earlier.
                                    if (leaveRequest.ApproveRemark != null && !leaveRequest.isMultiLevel)
                                    {
                                        txtApproveReason.Text = leaveRequest.ApproveRemark.Replace("\n", "");
                                    }

                                }
                                else if (LoginUserId == lstEmpApprover.ApproverID.ToString())
                                {
                                    // An approver who has already acted gets stkPadding disabled.
                                    if (lstEmpApprover.Status != "Pending")
                                    {
                                        stkPadding.IsEnabled = false;
                                    }

                                    //select remark for login Approver if scenario 1
                                    if (lstEmpApprover.Remark != null && lstEmpApprover.Remark != "")
                                    {
                                        txtApproveReason.Text = lstEmpApprover.Remark.Replace("\n", "");
                                    }
                                }


                                // Sets the badge letter and colour from the approver's status. Any
                                // other status leaves the badge unchanged.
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


                                // The reason box stays editable only when the request is pending
                                // and LeaderApprove is true.
                                if (leaveRequest.Status == "Pending")
                                {
                                    if (leaveRequest.LeaderApprove)
                                    {
                                    }
                                    else
                                    {
                                        txtApproveReason.IsEnabled = false;
                                    }

                                }
                                else
                                {
                                    txtApproveReason.IsEnabled = false;
                                }




                            }
                            catch (Exception)
                            {
                                UserDialogs.Instance.HideLoading();
                            }
                        }
                        else
                        {

                            // Without an approver list, any status other than "Approved" gets the
                            // "R" badge. A "Pending" status therefore also shows "R".
                            if (leaveRequest.Status == "Approved")
                            {
                                txtStatus.Text = "A";
                                txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                            }
                            else
                            {
                                txtStatus.Text = "R";
                                txtStatus.BackgroundColor = Color.FromHex("#F96094");
                            }
                            stkStatus.IsVisible = true;
                            stkApprover.IsVisible = true;
                            stkRemark.IsVisible = true;
                            txtApprover.Text = leaveRequest.Approver;
                            txtStatusApprover.Text = leaveRequest.Status + " by " + leaveRequest.Approver;
                            txtRemark.Text = leaveRequest.ApproveRemark;




                        }


                        // Uses the showButton value captured before the balance call.
                        if (ShoworNot)
                        {

                            btnApproveReject.IsVisible = true;

                        }
                        else
                        {

                            btnApproveReject.IsVisible = false;
                        }

                        // The page is revealed only when this point is reached.
                        stkMain.IsVisible = true;
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception)
                    {
                        // An exception raised mid-way hides the dialog but does not make stkMain
                        // visible.
                        UserDialogs.Instance.HideLoading();
                    }
                });

                // This runs once the lambda has been queued, not once it has finished. The lambda
                // hides the dialog again on each of its exit paths.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                // Catches only failures that happen before the lambda is queued, such as reading
                // the login data.
                stkMain.IsVisible = true;

                UserDialogs.Instance.HideLoading();
            }


            // Re-enables input regardless of whether the queued loading succeeded.
            stkMain.IsEnabled = true;
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Stores the label, hides the placeholder and shows the label frame with its name.
        /// labelObj must not be null, because its name is read directly.
        /// </summary>
        private void ShowLabel(LabelModel labelObj)
        {
            selectedLabel = labelObj;
            leavelbl.IsVisible = false;
            selectedleaveLbl.Text = labelObj.LabelName;
            leaveLblFrame.IsVisible = true;
        }
    }
}
