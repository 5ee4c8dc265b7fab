/*
 * Sends the user's multi-selected leave requests to the server for approval or rejection in a
 * single call, then reports the result and reloads the list. ExecuteSelectionApprove reads
 * ApproveStatus, where 1 means approve and any other value means reject. It filters
 * LeaveSelectedItems.SelectedItems in place and posts the remaining items, together with the
 * status, as one JSON body. It then turns the returned status code into a localized message and
 * dialog style. The shared fields loadingMessage, titleMessage, message and T are written here,
 * and FromSelection picks which reload runs afterwards.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Acr.UserDialogs;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    public partial class LeaveApproveViewModel : BaseViewModel
    {
        /// <summary>
        /// Drives the whole batch action behind a loading overlay that is hidden once the method
        /// finishes, including after a caught exception.
        /// </summary>
        private async Task ExecuteSelectionApprove()
        {
            // Only the value 1 counts as approving; any other value, such as 0 or 2, takes the
            // reject wording here and the default branch of the switch below.
            if (ApproveStatus == 1)
                loadingMessage = resmgr.GetString("Confirming", ci);
            else
                loadingMessage = resmgr.GetString("Rejecting", ci);

            UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
            try
            {
                // With an empty selection nothing is sent, no dialog appears and no reload runs;
                // the overlay simply shows and hides.
                if (LeaveSelectedItems.SelectedItems.Count() > 0)
                {
                    //validate is not did before
                    for (int i = 0; i < LeaveSelectedItems.SelectedItems.Count(); i++)
                    {
                        // Every selected item must be a LeaveRequest; any other type throws here
                        // and lands in the outer catch.
                        LeaveRequest selected = (LeaveRequest)LeaveSelectedItems.SelectedItems[i];
                        // Items whose showButton is false are dropped from the selection, and i is
                        // stepped back so the next item, which shifts into the freed slot, is not
                        // skipped. For example, with [A, B, C] and B hidden, B is removed at i =
                        // 1, i drops to 0, and the loop then reads C at index 1.
                        if (!selected.showButton)
                        {
                            LeaveSelectedItems.SelectedItems.Remove(selected);
                            i--;
                        }
                        else
                        {
                            // Both image properties are cleared on the items that stay, so the
                            // images are not serialized into the request body.
                            selected.EmployeeImage = null;
                            selected.EmployeeDefaultImage = null;
                        }
                    }
                    // If filtering removed every item, nothing is sent and the warning branch
                    // explains that the records were already handled.
                    if (LeaveSelectedItems.SelectedItems.Count() > 0)
                    {
                        // Because this is serialized after filtering, only the items still
                        // selected reach the server.
                        var useapprovalr = JsonConvert.SerializeObject(LeaveSelectedItems.SelectedItems);
                        Dictionary<string, string> eventParam = new Dictionary<string, string>
                                {
                                    { "currentMenu", "Leave Approve" }
                                };

                        // The body takes the shape {"data": [...items], "ApproveStatus": n}; the
                        // item JSON is parsed back into a token so it nests as an array rather
                        // than as a quoted string.
                        JObject jObj = new JObject();
                        jObj.Add("data", JToken.Parse(useapprovalr));
                        jObj.Add("ApproveStatus", ApproveStatus);

                        // The call is tagged with the menu name through eventParam.
                        var userResult = await _DataClient.GetListShare("api", "leaveapprove", "SaveMultiLeaveApprove", jObj, true, eventParam);

                        // A reply of "false" or an empty string skips the result dialog, but the
                        // list is still reloaded below.
                        if (userResult != "false" && userResult != "")
                        {
                            // A reply that is not valid JSON, or one without a "status" key,
                            // throws during parsing or at Status.ToString() and is handled by the
                            // outer catch.
                            var obj = JObject.Parse(userResult);
                            var Status = obj["status"];

                            // Both branches compare the status as text, with codes "0" to "6"
                            // mapped to messages; each code keeps the same meaning, and only the
                            // approve or reject wording changes.
                            switch (ApproveStatus)
                            {
                                case 1:
                                    titleMessage = resmgr.GetString("LeaveApprove", ci);
                                    if (Status.ToString() == "0")
                                    {
                                        message = resmgr.GetString("ApproveFail", ci);
                                        T = App.alertDialogDangerConfig;
                                    }
                                    else if (Status.ToString() == "1")
                                    {
                                        message = resmgr.GetString("ApproveSuccess", ci);
                                        T = App.alertDialogSuccessConfig;
                                    }
                                    else if (Status.ToString() == "2")
                                    {
                                        message = resmgr.GetString("NotAllowLeave", ci);
                                        T = App.alertDialogDangerConfig;
                                    }
                                    else if (Status.ToString() == "3")
                                    {
                                        message = resmgr.GetString("ApproveFail", ci);
                                        T = App.alertDialogDangerConfig;
                                    }
                                    else if (Status.ToString() == "4")
                                    {
                                        // For code 4 the server's own "message" text is shown as a
                                        // warning. If that key is missing, the indexer returns
                                        // null, ToString throws, and a fixed alert is shown
                                        // instead.
                                        try
                                        {
                                            if (obj["message"].ToString() != null)
                                            {
                                                message = obj["message"].ToString();
                                                T = App.alertDialogWarningConfig;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.SendToAppCenter();
                                            await UserDialogs.Instance.AlertAsync("No Leave Balance!", "Leave Approve", "OK");
                                        }

                                    }
                                    else if (Status.ToString() == "5")
                                    {
                                        message = resmgr.GetString("NotificationMail", ci);
                                        T = App.alertDialogWarningConfig;
                                    }
                                    else if (Status.ToString() == "6")
                                    {
                                        message = resmgr.GetString("LockApproveDate", ci);
                                        T = App.alertDialogWarningConfig;
                                    }
                                    else
                                    {
                                        // Codes outside 0 to 6 are shown as raw text; a status of
                                        // 7 would display "7" in a danger-styled dialog.
                                        message = Status.ToString();
                                        T = App.alertDialogDangerConfig;
                                    }
                                    break;
                                default:
                                    titleMessage = resmgr.GetString("LeaveReject", ci);

                                    if (Status.ToString() == "0")
                                    {
                                        message = resmgr.GetString("RejectFail", ci);
                                        T = App.alertDialogDangerConfig;
                                    }
                                    else if (Status.ToString() == "1")
                                    {
                                        message = resmgr.GetString("RejectSuccess", ci);
                                        T = App.alertDialogSuccessConfig;
                                    }
                                    else if (Status.ToString() == "2")
                                    {
                                        message = resmgr.GetString("NotAllowReject", ci);
                                        T = App.alertDialogDangerConfig;
                                    }
                                    else if (Status.ToString() == "3")
                                    {
                                        message = resmgr.GetString("RejectFail", ci);
                                        T = App.alertDialogDangerConfig;
                                    }
                                    else if (Status.ToString() == "4")
                                    {
                                        // Same handling as the approve branch for code 4, with the
                                        // fixed alert titled for rejection.
                                        try
                                        {
                                            if (obj["message"].ToString() != null)
                                            {
                                                message = obj["message"].ToString();
                                                T = App.alertDialogWarningConfig;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ex.SendToAppCenter();
                                            await UserDialogs.Instance.AlertAsync("No Leave Balance!", "Leave Reject", "OK");
                                        }
                                    }
                                    else if (Status.ToString() == "5")
                                    {
                                        message = resmgr.GetString("NotificationMail", ci);
                                        T = App.alertDialogWarningConfig;
                                    }
                                    else if (Status.ToString() == "6")
                                    {
                                        message = resmgr.GetString("LockRejectDate", ci);
                                        T = App.alertDialogWarningConfig;
                                    }
                                    else
                                    {
                                        // As in the approve branch, an unknown status code is
                                        // shown as raw text.
                                        message = Status.ToString();
                                        T = App.alertDialogDangerConfig;
                                    }
                                    break;
                            }

                            // The material dialog is not awaited, so on that path the reload below
                            // starts while the dialog is still open; the UserDialogs path waits
                            // for the user to dismiss it.
                            if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                                XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: this.titleMessage, acknowledgementText: "Ok", configuration: T);
                            else
                                await UserDialogs.Instance.AlertAsync(message, this.titleMessage, "OK");
                        }

                        // The reload is queued on the main thread and not awaited, so HideLoading
                        // at the end can run before the reload finishes. "FromMultiLeaveList"
                        // reloads the multi-leave view, and any other value reloads the standard
                        // item list.
                        if (FromSelection == "FromMultiLeaveList")
                            Device.BeginInvokeOnMainThread(async () => await ExecuteMultiLeave());
                        else
                            Device.BeginInvokeOnMainThread(async () => await ExecuteLoadItemCommand());
                    }
                    else
                    {

                        if (ApproveStatus == 1)
                            titleMessage = resmgr.GetString("LeaveApprove", ci);
                        else
                            titleMessage = resmgr.GetString("LeaveReject", ci);
                        T = App.alertDialogWarningConfig;
                        // This message is a fixed English string, unlike the localized resources
                        // used elsewhere.
                        message = "These records are already approved or rejected";

                        if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                            XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: this.titleMessage, acknowledgementText: "Ok", configuration: T);
                        else
                            await UserDialogs.Instance.AlertAsync(message, this.titleMessage, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is reported, and the overlay is hidden here and again by the call
                // after the catch.
                ex.SendToAppCenter();
                UserDialogs.Instance.HideLoading();
            }
            UserDialogs.Instance.HideLoading();
        }
    }
}
