/*
 * Sends the selected leave requests to the server as one batch approval or rejection, chosen by
 * ApproveStatus, behind a loading overlay. The returned status code is turned into a localized
 * title, message and dialog style held in the shared fields titleMessage, message and T. The page
 * list is then reloaded, and FromSelection picks which loader runs. LeaveRequestSelectedList must
 * hold at least one item, because index 0 is read before anything is sent.
 */
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System.Resources;
using ObveRia.Util;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    public partial class LeaveApproveViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        async Task ExecuteSwipeLeaveApprove()
        {
            // The overlay text comes from the resource manager for culture ci. The overlay stays
            // up until one of the HideLoading calls at the end.
            loadingMessage = resmgr.GetString("Confirming", ci);
            UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.None);
            try
            {
                // Only the first selected item has its image fields cleared. An empty list throws
                // here, the outer catch logs it, and no request or reload happens.
                LeaveRequestSelectedList[0].EmployeeImage = null;
                LeaveRequestSelectedList[0].EmployeeDefaultImage = null;

                // The whole list is serialized, including the first item's image fields, which are
                // now null.
                string SaveData = JsonConvert.SerializeObject(LeaveRequestSelectedList);

                // The same currentMenu value is sent for both approve and reject.
                Dictionary<string, string> parameters = new Dictionary<string, string>()
                {
                    { "currentMenu", "Leave Approve" },
                };

                JObject jsonData = new JObject();
                // Re-parsing the serialized string embeds the list as a real JSON array under
                // "data", not as a quoted string.
                jsonData.Add("data", JToken.Parse(SaveData));
                jsonData.Add("ApproveStatus", ApproveStatus);

                string responeString1 = await _DataClient.GetListShare("api", "leaveapprove", "SaveMultiLeaveApprove", jsonData, true, parameters);

                // A reply of "false" or an empty string skips the result dialog, but the list is
                // still reloaded below.
                if (responeString1 != "false" && responeString1 != "")
                {

                    // A non-JSON reply throws here, and the outer catch then skips the reload. A
                    // reply without a "status" key leaves statusText null, so the first ToString
                    // below throws into the same catch.
                    var valueString1 = JObject.Parse(responeString1);
                    var statusText = valueString1["status"];
                    // Only ApproveStatus 1 gets approve wording; any other value falls to the
                    // reject branch, which uses the same code mapping.
                    if (ApproveStatus == 1)
                    {
                        titleMessage = resmgr.GetString("LeaveApprove", ci);
                        // Codes 0 and 3 both mean failure, 2 means not allowed, 4 shows the
                        // server's own message, 5 and 6 give warnings, and any other value is
                        // shown raw with the danger style.
                        if (statusText.ToString() == "0")
                        {
                            message = resmgr.GetString("ApproveFail", ci);
                            T = App.alertDialogDangerConfig;
                        }
                        else if (statusText.ToString() == "1")
                        {
                            message = resmgr.GetString("ApproveSuccess", ci);
                            T = App.alertDialogSuccessConfig;
                        }
                        else if (statusText.ToString() == "2")
                        {
                            message = resmgr.GetString("NotAllowLeave", ci);

                            T = App.alertDialogDangerConfig;
                        }
                        else if (statusText.ToString() == "3")
                        {
                            message = resmgr.GetString("ApproveFail", ci);
                            T = App.alertDialogDangerConfig;

                        }
                        else if (statusText.ToString() == "4")
                        {
                            try
                            {
                                // A missing "message" key makes the indexer return null, and
                                // ToString then throws. The catch shows a fixed alert, and message
                                // and T keep whatever values they held before, which the dialog
                                // below still shows.
                                if (valueString1["message"].ToString() != null)
                                {
                                    message = valueString1["message"].ToString();
                                    T = App.alertDialogWarningConfig;
                                }
                            }
                            catch (Exception ex)
                            {
                                GlobalFunctions.SendToAppCenter(ex);
                                await UserDialogs.Instance.AlertAsync("No Leave Balance!", "Leave Approve", "OK");
                            }
                        }
                        else if (statusText.ToString() == "5")
                        {
                            message = resmgr.GetString("NotificationMail", ci);
                            T = App.alertDialogWarningConfig;
                        }
                        else if (statusText.ToString() == "6")
                        {
                            message = resmgr.GetString("LockApproveDate", ci);
                            T = App.alertDialogWarningConfig;
                        }
                        else
                        {

                            message = statusText.ToString();
                            T = App.alertDialogDangerConfig;
                        }
                    }
                    else
                    {
                        // The reject branch differs only in its resource keys and fallback alert
                        // title.
                        titleMessage = resmgr.GetString("LeaveReject", ci);
                        if (statusText.ToString() == "0")
                        {
                            message = resmgr.GetString("RejectFail", ci);
                            T = App.alertDialogDangerConfig;
                        }
                        else if (statusText.ToString() == "1")
                        {
                            message = resmgr.GetString("RejectSuccess", ci);
                            T = App.alertDialogSuccessConfig;
                        }
                        else if (statusText.ToString() == "2")
                        {
                            message = resmgr.GetString("NotAllowReject", ci);

                            T = App.alertDialogDangerConfig;
                        }
                        else if (statusText.ToString() == "3")
                        {
                            message = resmgr.GetString("RejectFail", ci);
                            T = App.alertDialogDangerConfig;

                        }
                        else if (statusText.ToString() == "4")
                        {
                            try
                            {
                                if (valueString1["message"].ToString() != null)
                                {
                                    message = valueString1["message"].ToString();
                                    T = App.alertDialogWarningConfig;
                                }
                            }
                            catch (Exception ex)
                            {
                                GlobalFunctions.SendToAppCenter(ex);
                                // This alert is awaited, so it closes before the result dialog
                                // opens.
                                await UserDialogs.Instance.AlertAsync("No Leave Balance!", "Leave Reject", "OK");
                            }
                        }
                        else if (statusText.ToString() == "5")
                        {
                            message = resmgr.GetString("NotificationMail", ci);
                            T = App.alertDialogWarningConfig;
                        }
                        else if (statusText.ToString() == "6")
                        {
                            message = resmgr.GetString("LockRejectDate", ci);
                            T = App.alertDialogWarningConfig;
                        }
                        else

                        {
                            message = statusText.ToString();
                            T = App.alertDialogDangerConfig;
                        }

                    }
                    // && binds tighter than ||, so the Material dialog is used when _IsSupportXF
                    // is set, or on iOS when _IsSupportXF_Ios is not set.
                    if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                    {
                        // The dialog task is not awaited, so the reload below starts while the
                        // dialog is still open.
                        XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                                                    title: titleMessage,
                                                    acknowledgementText: "Ok",
                                                    configuration: T);
                    }
                    else {

                        // Discarding the return value lets the alert show without blocking the
                        // method.
                        _ = UserDialogs.Instance.Alert(message, titleMessage, "OK");
                    
                    }

                }

                // The value "FromMultiLeaveList" reloads through ExecuteMultiLeave; any other
                // value, including null, reloads through ExecuteLoadItemCommand.
                if (FromSelection == "FromMultiLeaveList")
                {
                    // The reload is posted to the UI thread and not awaited, so it may run after
                    // this method has returned.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExecuteMultiLeave();
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExecuteLoadItemCommand();
                    });
                }



            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
                // On the error path the overlay is hidden here and again by the call after the
                // catch.
                UserDialogs.Instance.HideLoading();
            }
            // This call runs on both the success and handled-error paths.
            UserDialogs.Instance.HideLoading();
        }




    }
}
