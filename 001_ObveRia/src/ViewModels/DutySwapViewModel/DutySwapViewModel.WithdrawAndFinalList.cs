/*
 * Withdraws a duty swap request and loads pages of the final-approve duty swap list for this view
 * model. Withdrawing posts the tapped swap's ID, reads a single DutySwap from the response's
 * "data" member, and shows its message in a Material or Acr dialog depending on platform flags.
 * Loading posts the selected month, filter, status and a row counter that grows by one per call,
 * then appends results to DutySwappedFinalApproveListSource. IsBusy keeps two loads from
 * overlapping, and currentRow is the paging state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Services.DutySwapService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        /// <summary>
        /// A loading overlay is shown before the request and hidden at the end, and any exception
        /// just hides it and returns with no alert.
        /// </summary>
        public async Task ExecuteWithdrawDutySwapCommand()
        {
            try
            {
                loadingMessage = resmgr.GetString("Deleting", ci);
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading(loadingMessage, Acr.UserDialogs.MaskType.None);

                JObject data = new JObject();
                data.Add("DutySwapID", tapped_DutySwap.DutySwapID);
                data.Add("LanguageStatus", App.LanguageStatus);

                string responseSucceeded = await Data_Client.GetListShare("api", "DutySwap", "WithdrawDutySwapRequest", data, true, headers);
                if (!string.IsNullOrEmpty(responseSucceeded))
                {
                    dutySwap_json = JObject.Parse(responseSucceeded);
                    // The "data" member here is one object, not a list, and its message and status
                    // drive the alert below.
                    ret_object_team_member_list = JsonConvert.DeserializeObject<DutySwap>(dutySwap_json["data"].ToString());
                    str_message = ret_object_team_member_list.message;
                    status = ret_object_team_member_list.status;

                    str_title = resmgr.GetString("Withdraw DutySwap", ci);
                    // Only status 1 switches the dialog config to the success style and sets
                    // SaveStatus to "1". Other statuses keep whatever config T already held and
                    // use an unlocalized title.
                    if (status == 1)
                    {
                        T = App.alertDialogSuccessConfig;
                        SaveStatus = "1";
                    }
                    else
                    {
                        str_title = "Withdraw DutySwap";
                    }
                    // The Material dialog is used when _IsSupportXF is set, or on iOS when
                    // _IsSupportXF_Ios is not. That call is not awaited, so HideLoading runs
                    // without waiting for the user, while the Acr branch waits for
                    // acknowledgement.
                    if ((App._IsSupportXF) || ((Device.RuntimePlatform == "iOS") && (!App._IsSupportXF_Ios)))
                    {
                        MaterialDialog.Instance.AlertAsync(message: str_message, title: str_title,
                                                acknowledgementText: "Ok",
                                                configuration: (IMaterialAlertDialogConfiguration)T);
                    }
                    else
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(str_message, str_title, "OK");
                    }


                }
                else
                {

                    // A null or empty response shows the localized failure text instead.
                    str_message = resmgr.GetString("Fail", ci);
                    str_title = resmgr.GetString("Withdraw DutySwap", ci);
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(str_message, str_title, "OK");
                }
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();



            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                return;
            }
        }
      

        async Task ExecuteLoadDutySwapFinalApproveListCommand()
        {
            // Without this guard, repeated load-on-demand triggers could each increment currentRow
            // and request pages out of order.
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                IsEnabled = false;
                BusyIndicator = true;

                // This local dictionary hides the headers field used by the withdraw call.
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "currentMenu", "Duty Swap" },
                   
                };

                JObject data = new JObject();
                data = new JObject();
                // Only month and year are sent, so the whole selected month is requested.
                data.Add("Date", Selected_Date.Date.ToString("MM yyyy"));
                data.Add("filterText", FilterText);
                data.Add("Status", SegStatus);
                // Pre-increment means the first call after currentRow is 0 sends 1, and the next
                // sends 2. The server reads this together with limitRow 30.
                data.Add("Cur_Row", ++currentRow);
                data.Add("limitRow", 30);
                data.Add("LanguageStatus", App.LanguageStatus);
                string responseSucceeded = await Data_Client.GetListShare("api", "DutySwap", "GetDutySwapSwappedList", data, true, headers);
                // On these responses the method returns with currentRow already advanced. The
                // finally block still clears the busy flags.
                if ((responseSucceeded == "false") || (responseSucceeded == "") || (responseSucceeded == null))
                {
                    return;
                }
                else
                {
                    dutySwap_json = JObject.Parse(responseSucceeded);
                    ret_object = JsonConvert.DeserializeObject<List<DutySwap>>(dutySwap_json["data"].ToString());
                    // An empty page turns off load-on-demand. The no-data label is set only when
                    // no earlier page added items, and any status other than All, Pending or
                    // Approved gets the REJECTED text.
                    if (ret_object.Count() == 0)
                    {
                        this.IsLoadOnDemand = false;
                        if (this.DutySwappedFinalApproveListSource.Count == 0)
                        {
                            if (this.SegStatus == "All")
                            {
                                LblNoDataIcon = resmgr.GetString("You have no requested", ci);
                            }
                            else if (this.SegStatus == "Pending")
                            {
                                LblNoDataIcon = resmgr.GetString("You have no PENDING", ci);
                            }
                            else if (this.SegStatus == "Approved")
                            {
                                LblNoDataIcon = resmgr.GetString("You have no APPROVED", ci);
                            }
                            else
                            {
                                LblNoDataIcon = resmgr.GetString("You have no REJECTED", ci);
                            }
                            LblNoRecordVisible = true;
                            this.DutySwappedFinalApproveListSource.Clear();
                        }
                    }
                    else
                    {
                        this.IsLoadOnDemand = true;
                        // The first page replaces whatever the list held, while later pages append
                        // to it.
                        if (this.currentRow == 1)
                        {
                            this.DutySwappedFinalApproveListSource.Clear();
                        }
                        LblNoRecordVisible = false;
                        // Employee images are fetched for the whole page before its items are
                        // added.
                        await GeEmployeeImage(ret_object);
                        foreach (var item in ret_object)
                        {
                             DutySwappedFinalApproveListSource.Add(item);
                        }
                    }
                }
                return;
            }

            catch (Exception ex)
            {
                IsEnabled = true;
                BusyIndicator = false;
                // Resetting currentRow to 0 makes the next load send 1 again, which clears the
                // list before refilling it.
                currentRow = 0;
            }
            finally
            {
                // The finally block also runs after the early returns, so the UI is re-enabled and
                // IsBusy released on every path.
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }
        }
    }
}
