/*
 * Handles the approve toolbar action on the leave-request detail page. After the user confirms, it
 * builds a JSON approval payload from the current request and the page controls, and posts it to
 * SaveLeaveApprover. When the final-approver setting is "True" or the request's IsDisable is "2",
 * it first posts the request to CheckDeductOn. If that call returns any LeaveRequest rows, the
 * user is sent to frmConfirmOffDayLeaveRequest instead of saving here. The save reply's status
 * code picks a localized message and dialog style, and every status but 4 returns to the Shell
 * root. State is shared with the rest of the partial page through fields such as leaveRequest,
 * selected_Leave, resmgr, ci and the message strings.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Util;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveRequestDetail : ContentPage
    {
        /// <summary>
        /// As an async void event handler, nothing awaits this method, so its exceptions have to be
        /// caught inside it. The finally clears IsBusy on every exit, including the early return
        /// for a missing request.
        /// </summary>
        async void ToolbarActionAccept(object sender, EventArgs e)
        {
            // Anything thrown outside the inner try blocks, such as by the confirmation alert or
            // while building the payload, ends in a catch that hides the loading dialog without
            // telling the user.
            try
            {
                // These localized strings come from the shared resource manager for culture ci and
                // overwrite the page fields of the same names rather than locals.
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Approve", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                // DisplayAlert returns true only for the accept button, labelled Approve. Cancel
                // leaves answer false, and the method falls through to a HideLoading for a dialog
                // that was never shown.
                var answer = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
                if (answer)
                {
                    loadingStatus = resmgr.GetString("Approving", ci);
                    titleMessage = resmgr.GetString("LeaveApprove", ci);
                    // The loading dialog stays visible through every await below, including the
                    // result alerts and navigation, until a catch block or the final HideLoading.
                    UserDialogs.Instance.ShowLoading(loadingStatus);
                    // listApproveLeave is the SaveLeaveApprover payload in both branches below; it
                    // is filled before the CheckDeductOn decision so either path can send it
                    // unchanged.
                    var listApproveLeave = new JObject();
                    LeaveRequest request = leaveRequest;
                    // A missing request means the page data is stale. The user is asked to reload
                    // and the method returns early, hiding the loading dialog itself because the
                    // HideLoading at the end of the method is skipped on this path.
                    if (leaveRequest == null)
                    {
                        message = resmgr.GetString("ReloadData", ci);
                        // Because && binds tighter than ||, this reads as _IsSupportXF or (iOS and
                        // not _IsSupportXF_Ios), which is a different test from the one used for
                        // the result dialogs further down.
                        if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios)
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message,titleMessage, "Ok", App.alertDialogWarningConfig);
                        else
                            await DisplayAlert(titleMessage, message, "OK");
                        UserDialogs.Instance.HideLoading();
                        return;
                    }
                    else
                    {
                        // A LeaveID of 0 on selected_Leave makes the request's own LeaveID the one
                        // sent. For example, selected 0 with request 57 sends 57, while selected
                        // 12 sends 12 whatever the request holds.
                        if (selected_Leave.LeaveID == 0)
                        {
                            listApproveLeave.Add("LeaveID", request.LeaveID);
                        }
                        else
                        {
                            listApproveLeave.Add("LeaveID", selected_Leave.LeaveID);
                        }

                        // Null and empty text both become an empty string, so the ApproveRemark
                        // key is always present in the payload.
                        if (!string.IsNullOrEmpty(txtApproveReason.Text))
                        {
                            listApproveLeave.Add("ApproveRemark", txtApproveReason.Text);
                        }
                        else
                        {
                            listApproveLeave.Add("ApproveRemark", "");
                        }
                        // SelectedSegment is the index of the chosen segment in segControl, and it
                        // is sent as the LeaveType value.
                        listApproveLeave.Add("LeaveType", segControl.SelectedSegment);
                        listApproveLeave.Add("NormalView", true);
                        listApproveLeave.Add("val", request.val);
                        listApproveLeave.Add("LeaveRequestIdval", request.LeaveRequestIdval);
                        // ApproveStatus 1 is the same value written to the view model before the
                        // off-day confirmation page is opened.
                        listApproveLeave.Add("ApproveStatus", 1);
                        // The request's own dates are sent; a request without them covers its
                        // single LeaveDate.
                        listApproveLeave.Add("FromDate", request.FromDate ?? request.LeaveDate);
                        listApproveLeave.Add("ToDate", request.ToDate ?? request.LeaveDate);
                        listApproveLeave.Add("LabelID", request.LeaveLabelID);


                    }
                    // The same headers go with both the CheckDeductOn and the SaveLeaveApprover
                    // posts.
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("currentMenu", "Leave Approve");
                    // Errors from CheckDeductOn, from parsing its reply or from navigation land in
                    // the catch that only hides the loading dialog, so the user sees no message
                    // for those failures.
                    try
                    {
                        // Both settings are compared as strings, so only the exact text "True" or
                        // "2" turns on the deduction check; any other value, null included, goes
                        // straight to the save.
                        if (IsFinalApproverSetting == "True" || leaveRequest.IsDisable == "2")
                        {
                            // The check payload repeats the LeaveID, remark, type and date choices
                            // made for listApproveLeave, and adds EmployeeName, EnrollNumber and
                            // the raw LeaveDate. A change to one of those choices needs the same
                            // change in both places, or the check and the save describe different
                            // leave.
                            List<Check_LeaveRequest_Holiday> check_leaveRequests = new List<Check_LeaveRequest_Holiday>();
                            var check_LeaveRequest = new Check_LeaveRequest_Holiday();
                            if (selected_Leave.LeaveID == 0)
                            {
                                check_LeaveRequest.LeaveID = request.LeaveID;
                            }
                            else
                            {
                                check_LeaveRequest.LeaveID = selected_Leave.LeaveID;
                            }

                            if (!string.IsNullOrEmpty(txtApproveReason.Text))
                            {
                                check_LeaveRequest.ApproveRemark = txtApproveReason.Text;
                            }
                            else
                            {
                                check_LeaveRequest.ApproveRemark = "";
                            }

                            check_LeaveRequest.LeaveType = segControl.SelectedSegment;
                            check_LeaveRequest.val = request.val;
                            check_LeaveRequest.LeaveRequestIdval = request.LeaveRequestIdval;
                            check_LeaveRequest.FromDate = request.FromDate ?? request.LeaveDate;
                            check_LeaveRequest.EmployeeName = request.EmployeeName;
                            check_LeaveRequest.EnrollNumber = request.EnrollNumber;
                            check_LeaveRequest.ToDate = request.ToDate ?? request.LeaveDate;
                            check_LeaveRequest.LeaveDate = request.LeaveDate;

                            check_leaveRequests.Add(check_LeaveRequest);

                            // The single-item list is serialized and parsed back into a JToken so
                            // that "data" is sent as a JSON array rather than as a quoted string.
                            string jsonString = JsonConvert.SerializeObject(check_leaveRequests);

                            var data2 = new JObject();
                            data2.Add("data", JToken.Parse(jsonString));
                            data2.Add("formName", "LeaveApprove");
                            var fullResult = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "CheckDeductOn", data2, true, headers);
                            // A reply of "false", "null" or empty ends the method with the
                            // approval failure shown and no save; the user is left on this page.
                            if (fullResult != "false" && fullResult != "null" && fullResult != "")
                            {
                                JObject jsonObject = new JObject();
                                jsonObject = JObject.Parse(fullResult);

                                // A reply without a "data" key yields a null token and a
                                // NullReferenceException here, which is handled by the silent
                                // catch described above.
                                List<LeaveRequest> listLeaveNo = JsonConvert.DeserializeObject<List<LeaveRequest>>(jsonObject["data"].ToString());
                                // Any returned rows send the user to frmConfirmOffDayLeaveRequest
                                // with those rows, and this method then posts nothing to
                                // SaveLeaveApprover. An empty list goes on to the save below.
                                if (listLeaveNo.Count() > 0)
                                {
                                    // The RadListView is never shown; it only carries the one
                                    // check request in SelectedItems, matching the
                                    // multi-leave-list source named by FromSelection.
                                    RadListView radMultiLeave = new RadListView();
                                    radMultiLeave.SelectedItems.AddRange(check_leaveRequests);
                                    // These are static view model values set before PushAsync, so
                                    // they already hold these values when the new page is
                                    // constructed.
                                    LeaveApproveViewModel.ApproveStatus = 1;
                                    LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                                    await Navigation.PushAsync(new frmConfirmOffDayLeaveRequest(listLeaveNo, radMultiLeave));
                                }
                                else
                                {
                                    // A failed post, a non-JSON reply or a missing status key
                                    // throws inside this block and is reported as ApproveFail,
                                    // with the page left open.
                                    try
                                    {
                                        var approverResult = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "SaveLeaveApprover", listApproveLeave, true, headers);

                                        JObject approverObject = JObject.Parse(approverResult);
                                        var status = approverObject["status"].ToString();
                                        status.ToString();
                                        // config affects only the Material dialog branch; the
                                        // other two dialog calls ignore it.
                                        dynamic config = App.alertDialogWarningConfig;
                                        // Codes 0, 3 and any unlisted value give ApproveFail in
                                        // the danger style, and 1 gives ApproveSuccess. Codes 4, 5
                                        // and 6 give the LeaveBalance, NotificationMail and
                                        // LockDate warnings. For example, a reply of {"status":6}
                                        // shows LockDate and then pops to the root.
                                        if (status.ToString() == "0")
                                        {
                                            message = resmgr.GetString("ApproveFail", ci);
                                            config = App.alertDialogDangerConfig;
                                        }
                                        else if (status.ToString() == "1")
                                        {
                                            message = resmgr.GetString("ApproveSuccess", ci);
                                            config = App.alertDialogSuccessConfig;
                                        }
                                        else if (status.ToString() == "3")
                                        {
                                            message = resmgr.GetString("ApproveFail", ci);
                                            config = App.alertDialogDangerConfig;
                                        }
                                        else if (status.ToString() == "4")
                                        {
                                            message = resmgr.GetString("LeaveBalance", ci);
                                            config = App.alertDialogWarningConfig;
                                        }
                                        else if (status.ToString() == "5")
                                        {
                                            message = resmgr.GetString("NotificationMail", ci);
                                            config = App.alertDialogWarningConfig;
                                        }
                                        else if (status.ToString() == "6")
                                        {
                                            message = resmgr.GetString("LockDate", ci);
                                            config = App.alertDialogWarningConfig;
                                        }
                                        else
                                        {
                                            message = resmgr.GetString("ApproveFail", ci);
                                            config = App.alertDialogDangerConfig;
                                        }

                                        // _IsSupportXF_Ios is tested first, so when it is set the
                                        // UserDialogs alert is used on every platform, even where
                                        // _IsSupportXF is also set.
                                        if (App._IsSupportXF_Ios)
                                        {
                                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                        }
                                        else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                                        {
                                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", config);
                                        }
                                        else
                                        {
                                            await DisplayAlert(titleMessage, message, "OK");
                                        }
                                        // Status 4 is the only code that keeps this page open
                                        // after the alert. Every other code, failures included,
                                        // returns to the Shell's root page.
                                        if (status.ToString() != "4")
                                            await Shell.Current.Navigation.PopToRootAsync();
                                    }
                                    catch (Exception ex) { message = resmgr.GetString("ApproveFail", ci); await DisplayAlert(titleMessage, message, "OK"); }
                                }
                            }
                            else
                            {
                                // This failure path shows the plain alert on every platform and
                                // leaves the user on the page with the loading dialog still up
                                // until the end of the method.
                                message = resmgr.GetString("ApproveFail", ci);
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                        }
                        else
                        {
                            // With the deduction check off, listApproveLeave is saved directly,
                            // and the reply handling below matches the save in the checked branch
                            // code for code. Any exception here shows ApproveFail and leaves the
                            // page open.
                            try
                            {
                                var non_HRM_ApproverResult = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "SaveLeaveApprover", listApproveLeave, true, headers);

                                JObject jsonObject = new JObject();
                                jsonObject = JObject.Parse(non_HRM_ApproverResult);
                                var status = jsonObject["status"].ToString();
                                status.ToString();
                                dynamic config = App.alertDialogWarningConfig;
                                // The mapping is the same as above: 1 means success, 4, 5 and 6
                                // are warnings, and everything else is ApproveFail.
                                if (status.ToString() == "0")
                                {
                                    message = resmgr.GetString("ApproveFail", ci);
                                    config = App.alertDialogDangerConfig;
                                }
                                else if (status.ToString() == "1")
                                {
                                    message = resmgr.GetString("ApproveSuccess", ci);
                                    config = App.alertDialogSuccessConfig;
                                }
                                else if (status.ToString() == "3")
                                {
                                    message = resmgr.GetString("ApproveFail", ci);
                                    config = App.alertDialogDangerConfig;
                                }
                                else if (status.ToString() == "4")
                                {
                                    message = resmgr.GetString("LeaveBalance", ci);
                                    config = App.alertDialogWarningConfig;
                                }
                                else if (status.ToString() == "5")
                                {
                                    message = resmgr.GetString("NotificationMail", ci);
                                    config = App.alertDialogWarningConfig;
                                }
                                else if (status.ToString() == "6")
                                {
                                    message = resmgr.GetString("LockDate", ci);
                                    config = App.alertDialogWarningConfig;
                                }
                                else
                                {
                                    message = resmgr.GetString("ApproveFail", ci);
                                    config = App.alertDialogDangerConfig;
                                }

                                // The dialog is chosen in the same order as above, so
                                // _IsSupportXF_Ios wins over the Material dialog whenever it is
                                // set.
                                if (App._IsSupportXF_Ios)
                                {
                                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                                {
                                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", config);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                                // As in the checked branch, only status 4 keeps the user on this
                                // page.
                                if (status.ToString() != "4")
                                    await Shell.Current.Navigation.PopToRootAsync();
                            }
                            catch (Exception ex) { message = resmgr.GetString("ApproveFail", ci); await DisplayAlert(titleMessage, message, "OK"); }
                        }
                    }
                    catch (Exception ex) { UserDialogs.Instance.HideLoading(); }
                }
            }
            catch (Exception ex) { UserDialogs.Instance.HideLoading(); }
            finally { IsBusy = false; }
            // Reached after success, after cancel and after a caught error, but not after the
            // early return for a missing request, which hides the loading dialog itself.
            UserDialogs.Instance.HideLoading();
        }
    }
}
