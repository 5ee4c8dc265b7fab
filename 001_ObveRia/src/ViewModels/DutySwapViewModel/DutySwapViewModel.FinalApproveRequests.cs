/*
 * Two async handlers on the duty-swap view model: one sends the final approve or reject decision
 * for the tapped swap and shows the server's reply, and the other pages the approver's swap
 * request list. Both post a JObject to Data_Client.GetListShare for the DutySwap controller and
 * parse the reply's "data" field. The decision handler relies on tapped_DutySwap, ApproveStatus
 * and ApproveReason being set beforehand, and it pops the page on success, on failure and on an
 * exception. The list handler uses IsBusy to refuse overlapping runs and advances currentRow on
 * each call, so repeated calls append successive pages of at most 30 rows to
 * DutySwapRequestListSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using OBVERIA.ViewModels;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Acr.UserDialogs;
using FFImageLoading.Svg.Forms;
using ObveRia.Models.Local;
using ObveRia.Services.DutySwapService;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : BaseViewModel
    {
        private async Task ExecuteFinalApproveRejectSwapCommand()
        {
            try
            {
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.None);

                JObject json_dutySwap = new JObject();
                json_dutySwap.Add("DutySwapID", tapped_DutySwap.DutySwapID);
                json_dutySwap.Add("IsApprove", ApproveStatus);
                json_dutySwap.Add("ApproveReason", ApproveReason);
                json_dutySwap.Add("LanguageStatus", App.LanguageStatus);

                // A null or empty reply skips the parsing and goes to the fixed-title failure
                // alert below.
                var result2 = await Data_Client.GetListShare("api", "DutySwap", "SaveDutySwapFinalApprove", json_dutySwap, true, headers);
                if (!string.IsNullOrEmpty(result2))
                {
                    dutySwap_json = JObject.Parse(result2);
                    ret_object_team_member_list = JsonConvert.DeserializeObject<DutySwap>(dutySwap_json["data"].ToString());
                    str_message = ret_object_team_member_list.message;
                    status = ret_object_team_member_list.status;
                    // Only ApproveStatus 1 gets the approve title; any other value is reported as
                    // a reject.
                    if (this.ApproveStatus == 1)
                    {
                        str_title = this.resmgr.GetString("DutySwap Approve", this.ci);

                        // The returned status picks the dialog style: 0 gives success, 1 gives
                        // warning, and any other value, such as 2 or -1, gives danger.
                        if (status == 0)
                            T = App.alertDialogSuccessConfig;
                        else if (status == 1)
                            T = App.alertDialogWarningConfig;
                        else
                            T = App.alertDialogDangerConfig;
                    }
                    else
                    {
                        str_title = this.resmgr.GetString("DutySwapReject", this.ci);

                        if (status == 0)
                            T = App.alertDialogSuccessConfig;
                        else if (status == 1)
                            T = App.alertDialogWarningConfig;
                        else
                            T = App.alertDialogDangerConfig;
                    }

                    // The Material dialog is used when App._IsSupportXF is true, or on iOS when
                    // App._IsSupportXF_Ios is false. This call is not awaited, so the loading
                    // overlay is hidden and the page popped without waiting for the user to
                    // acknowledge.
                    if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                    {
                        MaterialDialog.Instance.AlertAsync(message: this.str_message,
                         title: str_title,
                         acknowledgementText: "Ok",
                         configuration: T);

                    }
                    else
                        await UserDialogs.Instance.AlertAsync(str_message, str_title, "OK");
                }
                else
                {
                    str_title = "DutySwap  Approve Reject";
                    str_message = this.resmgr.GetString("Fail", this.ci);
                    await UserDialogs.Instance.AlertAsync(str_message, str_title, "OK");
                }

                UserDialogs.Instance.HideLoading();
                // Popping here and in the catch returns the user to the previous page whatever the
                // outcome.
                await Navigation.PopAsync();
            }
            catch (Exception e)
            {
                // The exception is only held in a local; the user sees no error message, only the
                // page closing.
                var exception = e;
                UserDialogs.Instance.HideLoading();
                await Navigation.PopAsync();
            }
        }

        public async Task ExecuteLoadDutySwapRequestListCommand()
        {
            // A call made while a load is running returns at once, so a scroll-triggered load
            // cannot add the same page twice.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                this.IsEnabled = false;
                this.BusyIndicator = true;

                JObject json_DutySwap = new JObject();
                json_DutySwap.Add("Status", ReqSegStatus);
                // The counter is incremented before it is sent, so from a starting value of 0 the
                // first request carries Cur_Row 1 and the next carries 2.
                json_DutySwap.Add("Cur_Row", ++currentRow);
                json_DutySwap.Add("limitRow", 30);
                json_DutySwap.Add("Filter", FilterText);
                var result1 = await Data_Client.GetListShare("api", "DutySwap", "GetDutySwapApproverList", json_DutySwap, true, headers);
                // A literal "false" reply is treated like an empty one, and the list is left as it
                // was.
                if (result1 != "false" && result1 != "" && result1 != null)
                {
                    dutySwap_json = JObject.Parse(result1);
                    ret_dutySwapApprove_object = JsonConvert.DeserializeObject<List<DutySwap>>(dutySwap_json["data"].ToString());

                    // An empty page turns off load-on-demand. The no-data label is shown only when
                    // the list itself is still empty, meaning the first page found nothing.
                    if (ret_dutySwapApprove_object.Count() == 0)
                    {
                        this.IsLoadOnDemand = false;

                        if (this.DutySwapRequestListSource.Count == 0)
                        {
                            // Any status other than All, Pending or Approved falls through to the
                            // rejected text.
                            if (this.ReqSegStatus == "All")
                                LblNoDataIcon = resmgr.GetString("You have no requested", ci);
                            else if (this.ReqSegStatus == "Pending")
                                LblNoDataIcon = resmgr.GetString("You have no PENDING", ci);
                            else if (this.ReqSegStatus == "Approved")
                                LblNoDataIcon = resmgr.GetString("You have no APPROVED", ci);
                            else
                                LblNoDataIcon = resmgr.GetString("You have no REJECTED", ci);

                            this.LblNoRecordVisible = true;
                            DutySwapRequestListSource.Clear();
                        }
                    }
                    else
                    {
                        this.IsLoadOnDemand = true;
                        this.LblNoRecordVisible = false;

                        // Employee images are fetched for the whole page before any item is added
                        // to the bound list.
                        await GeEmployeeImage(ret_dutySwapApprove_object);

                        foreach (DutySwap item in ret_dutySwapApprove_object)
                        {
                            this.DutySwapRequestListSource.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // These resets are repeated in finally, which runs after the catch anyway.
                this.IsEnabled = true;
                this.BusyIndicator = false;
                IsBusy = false;
            }
            finally
            {
                this.IsEnabled = true;
                this.BusyIndicator = false;
                IsBusy = false;
            }
        }
    }
}
