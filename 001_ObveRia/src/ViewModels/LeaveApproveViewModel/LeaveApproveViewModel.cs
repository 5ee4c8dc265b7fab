/*
 * Rejects one leave request from the leave-approval screen. It finds the request whose id matches
 * RejectBtnleaveReqID, first in LeaveApproveSource and then in MultiLeaveApproveSource. It posts a
 * SaveLeaveApprover body with ApproveStatus 0 and shows a localized message chosen from the
 * returned status. The page is disabled behind a loading mask while this runs, and the finally
 * block re-enables it on every exit path. After the save call answers or throws, ExecuteMultiLeave
 * is queued on the main thread, with ReloadTime_Pending set according to which list held the item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Resources;
using ObveRia.Services.LeaveApproveService;
using ObveRia.Util;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    public partial class LeaveApproveViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        private async Task ExecuteRejectButtonClick()
        {
            // Both flags go false before the first await, so the user cannot start a second reject
            // while this one runs.
            IsEnable = false;
            IsEnableWholePage = false;
            // isreject becomes true only when the id is missing from LeaveApproveSource, so it
            // marks that the item came from MultiLeaveApproveSource.
            bool isreject = false;
            loadingMessage = resmgr.GetString("Rejecting", ci);
            titleMessage = resmgr.GetString("LeaveReject", ci);
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading(loadingMessage, Acr.UserDialogs.MaskType.Black);
            try
            {
                // Ids are compared as strings, so an id of 1042 matches "1042"; FirstOrDefault
                // yields null when no entry matches.
                var Item = LeaveApproveSource.Where(l => l.LeaveRequestIdval.ToString() == RejectBtnleaveReqID).FirstOrDefault();
                if (Item == null)
                {
                    isreject = true;
                    Item = MultiLeaveApproveSource.Where(l => l.LeaveRequestIdval.ToString() == RejectBtnleaveReqID).FirstOrDefault();
                    if (Item == null)
                    {
                        // When neither list holds the id, the user is told to reload and the
                        // method returns without calling the server; finally still re-enables the
                        // page.
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Please reload data to reopen!", "Leave Approve", "OK", null);
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        return;
                    }
                }
                JObject LeaveApprove = new JObject();
                JObject Body = new JObject();
                // FromDate and ToDate both take the single LeaveDate, so the request covers one
                // day.
                Body.Add("FromDate", Item.LeaveDate);
                Body.Add("ToDate", Item.LeaveDate);
                Body.Add("LeaveRequestID", Item.LeaveRequestIdval);
                Body.Add("ApproveStatus", 0);
                Body.Add("LeaveID", Item.LeaveID);
                Body.Add("LeaveType", Item.LeaveType);
                Body.Add("NormalView", true);
                Body.Add("val", Item.val);
                // When LeaveApprove_Detail gives null for ApproveRemark, an empty string is sent
                // instead, so the field is always in the body.
                if (LeaveApprove_Detail["ApproveRemark"] != null)
                {
                    Body.Add("ApproveRemark", LeaveApprove_Detail["ApproveRemark"]);
                }
                else
                {
                    Body.Add("ApproveRemark", "");

                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("currentMenu", "Leave Approve");
                try
                {
                    // A response that is not valid JSON throws inside this try and is handled by
                    // the inner catch, as is a missing status, because status.ToString() is then
                    // called on null.
                    var Datanya = JObject.Parse(await _DataClient.GetListShare("api", "LeaveApprove", "SaveLeaveApprover", Body,true, dict));
                    var status = (Datanya)["status"];
                    // Status 0 and 3 show the failure text, 1 the success text, and 4, 5 and 6
                    // warnings; each branch sets both the message and the dialog style T.
                    if (status.ToString() == "0")
                    {
                        message = resmgr.GetString("RejectFail", ci);
                        T = App.alertDialogDangerConfig;
                    }
                    else if (status.ToString() == "1")
                    {
                        message = resmgr.GetString("RejectSuccess", ci);
                        T = App.alertDialogSuccessConfig;
                    }

                    else if (status.ToString() == "3")
                    {
                        message = resmgr.GetString("RejectFail", ci);
                        T = App.alertDialogDangerConfig;
                    }
                    else if (status.ToString() == "4")
                    {
                        message = resmgr.GetString("LeaveBalance", ci);
                        T = App.alertDialogWarningConfig;
                    }
                    else if (status.ToString() == "5")
                    {
                        message = resmgr.GetString("NotificationMail", ci);
                        T = App.alertDialogWarningConfig;
                    }
                    else if (status.ToString() == "6")
                    {
                        message = resmgr.GetString("LockDate", ci);
                        T = App.alertDialogWarningConfig;
                    }

                    // The Material dialog is used when XF support is on, or on iOS when the iOS
                    // flag is off; otherwise the Acr alert is awaited.
                    if (App._IsSupportXF == true || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                    {
                        MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", T);
                    }
                    else
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK", null);
                    }

                    // ReloadTime_Pending is true only for an item found in
                    // MultiLeaveApproveSource.
                    if (isreject == true)
                    {
                        ReloadTime_Pending = true;
                        isreject = false;
                    }
                    else
                    {
                        ReloadTime_Pending = false;
                    }
                    // The refresh is queued rather than awaited, so the method goes on to finally
                    // without waiting for it.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => { await ExecuteMultiLeave(); });

                }
                catch (Exception ex)
                {
                    // If the save call fails, the error is reported, ReloadTime_Pending is cleared
                    // and the lists are still refreshed.
                    GlobalFunctions.SendToAppCenter(ex);
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    IsEnable = true;
                    IsEnableWholePage = true;
                    ReloadTime_Pending = false;
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => { await ExecuteMultiLeave(); });
                }
            }
            catch (Exception ex)
            {
                // This catch covers the lookup and body building; unlike the inner catch it queues
                // no refresh.
                GlobalFunctions.SendToAppCenter(ex);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                IsEnable = true;
                IsEnableWholePage = true;
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                IsEnable = true;
                IsEnableWholePage = true;
            }


        }
    }
}
