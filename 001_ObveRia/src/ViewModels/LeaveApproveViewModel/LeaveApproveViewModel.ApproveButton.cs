/*
 * Approves one leave request, the one whose ID is in ApproveBtnleaveReqID. The request body comes
 * from the cached tmpLeaveObj when its LeaveRequestID matches. Otherwise it comes from a
 * LeaveRequest found in LeaveApproveSource, then in MultiLeaveApproveSource. The body is posted to
 * LeaveApprove/SaveLeaveApprover, and the returned status code is turned into a localized message
 * and dialog style. After the message is shown, ExecuteMultiLeave is queued on the main thread to
 * reload. The page stays disabled under a loading overlay until the finally block restores it on
 * every exit path.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    public partial class LeaveApproveViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        private async Task ExecuteApproveButtonClick()
        {
            // Both flags stay false while the request is pending so the page cannot be used again;
            // only the finally block sets them back to true.
            IsEnable = false;
            IsEnableWholePage = false;
            titleMessage = resmgr.GetString("LeaveApprove", ci);
            loadingMessage = resmgr.GetString("Confirming", ci);
            UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
            try
            {
                JObject _content = new JObject();
                // IDs are compared as strings, so the JSON token and ApproveBtnleaveReqID must
                // render alike. If LeaveRequestID is absent, calling ToString on the null result
                // throws, and the outer catch handles it.
                if (tmpLeaveObj != null && tmpLeaveObj.GetValue("LeaveRequestID").ToString() == ApproveBtnleaveReqID)
                {
                    _content.Add("FromDate", tmpLeaveObj.GetValue("FromDate"));
                    _content.Add("ToDate", tmpLeaveObj.GetValue("ToDate"));
                    _content.Add("LeaveRequestID", tmpLeaveObj.GetValue("LeaveRequestID"));
                    // As in the list path, the status is set to 1 (approved).
                    _content.Add("ApproveStatus", 1);
                    _content.Add("LeaveID", tmpLeaveObj.GetValue("LeaveID"));
                    _content.Add("LeaveType", tmpLeaveObj.GetValue("LeaveType"));
                    _content.Add("NormalView", true);//Normal View
                    _content.Add("val", tmpLeaveObj.GetValue("val"));
                    // ApproveRemark is always sent; when no remark is held, an empty string takes
                    // its place.
                    if (LeaveApprove_Detail["ApproveRemark"] != null)
                    {
                        _content.Add("ApproveRemark", LeaveApprove_Detail["ApproveRemark"]);
                    }
                    else
                    {
                        _content.Add("ApproveRemark", "");
                    }
                }
                else
                {
                    // The single-approval list is searched first, and the multi-approval list only
                    // when nothing matches there.
                    LeaveRequest obj = LeaveApproveSource.Where(l => l.LeaveRequestIdval.ToString() == ApproveBtnleaveReqID).FirstOrDefault();
                    if (obj == null)
                    {
                        obj = MultiLeaveApproveSource.Where(l => l.LeaveRequestIdval.ToString() == ApproveBtnleaveReqID).FirstOrDefault();
                        if (obj == null)
                        {
                            // The alert comes before the return; the finally block still hides the
                            // overlay and re-enables the page.
                            await UserDialogs.Instance.AlertAsync("Please reload data to reopen!", "Leave Approve", "OK");
                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }
                    _content.Add("LeaveRequestID", obj.LeaveRequestIdval);
                    _content.Add("ApproveStatus", 1);
                    _content.Add("LeaveID", obj.LeaveID);
                    // This path always sends a single day, because FromDate and ToDate both take
                    // the item's LeaveDate.
                    _content.Add("FromDate", obj.LeaveDate);
                    _content.Add("ToDate", obj.LeaveDate);
                    if (LeaveApprove_Detail["ApproveRemark"] != null)
                    {
                        _content.Add("ApproveRemark", LeaveApprove_Detail["ApproveRemark"]);
                    }
                    else
                    {
                        _content.Add("ApproveRemark", "");
                    }
                    _content.Add("LeaveType", obj.LeaveType);
                    _content.Add("NormalView", true);//Normal View
                    _content.Add("val", obj.val);
                }


                // The only header sent is currentMenu, which names the menu the call comes from.
                Dictionary<string, string> headerdata = new Dictionary<string, string>
                {
                    { "currentMenu", "Leave Approve" }
                };

                try
                {
                    var tmpShareSampleResult = await _DataClient.GetListShare("api", "LeaveApprove", "SaveLeaveApprover", _content, true, headerdata);
                    // The status token is compared by its string form. For example, a 4 shows the
                    // LeaveBalance text with warning style. An unlisted value such as 9 is shown
                    // raw with danger style. A response with no status field makes ToString throw,
                    // and the inner catch handles it.
                    var tmpresult = JObject.Parse(tmpShareSampleResult)["status"];
                    titleMessage = resmgr.GetString("LeaveApprove", ci);
                    if (tmpresult.ToString() == "0")
                    {
                        message = resmgr.GetString("ApproveFail", ci);
                        T = App.alertDialogSuccessConfig;
                    }
                    else if (tmpresult.ToString() == "1")
                    {
                        message = resmgr.GetString("ApproveSuccess", ci);
                        T = App.alertDialogSuccessConfig;
                    }
                    else if (tmpresult.ToString() == "2")
                    {
                        message = resmgr.GetString("NotAllowLeave", ci);
                        T = App.alertDialogDangerConfig;//danger
                    }
                    else if (tmpresult.ToString() == "3")
                    {
                        message = resmgr.GetString("ApproveFail", ci);
                        T = App.alertDialogDangerConfig;//danger
                    }
                    else if (tmpresult.ToString() == "4")
                    {
                        message = resmgr.GetString("LeaveBalance", ci);
                        T = App.alertDialogWarningConfig;//warning
                    }
                    else if (tmpresult.ToString() == "5")
                    {
                        message = resmgr.GetString("NotificationMail", ci);
                        T = App.alertDialogWarningConfig;//warning
                    }
                    else if (tmpresult.ToString() == "6")
                    {
                        message = resmgr.GetString("LockApproveDate", ci);
                        T = App.alertDialogWarningConfig;//warning
                    }
                    else
                    {
                        message = tmpresult.ToString();
                        T = App.alertDialogDangerConfig;
                    }

                    // A Material alert is used when XF support is on, or on iOS without iOS XF
                    // support; other cases use an awaited UserDialogs alert. The Material call is
                    // not awaited, so the reload below starts while it is still on screen.
                    if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", T);
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    ReloadTime_Pending = false;
                    // Posting to the main thread lets ExecuteMultiLeave refresh the bound lists
                    // after this approval.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExecuteMultiLeave();
                    });
                }
                catch (Exception)
                {
                    // A failed call or unparseable reply gets no message, but the page is
                    // re-enabled and the lists are still reloaded.
                    IsEnable = true;
                    IsEnableWholePage = true;
                    UserDialogs.Instance.HideLoading();
                    ReloadTime_Pending = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExecuteMultiLeave();
                    });
                    return;
                }

            }
            catch (Exception ex)
            {
                // Errors from building the body land here; they are reported through
                // GlobalFunctions.SendToAppCenter, and unlike the inner catch no reload is queued.
                GlobalFunctions.SendToAppCenter(ex);
                UserDialogs.Instance.HideLoading();
                IsEnable = true;
                IsEnableWholePage = true;
                return;
            }
            finally
            {
                // This block runs after every return above as well, so the overlay is always
                // hidden and the page always re-enabled.
                UserDialogs.Instance.HideLoading();
                IsEnable = true;
                IsEnableWholePage = true;
            }

        }
    }
}
