/*
 * Loads duty swap requests page by page for an approver and sends one approve or reject decision
 * to the server. The list loader posts a month, a status filter, a row counter and a page size to
 * the DutySwap API, then appends the returned items to DutySwapApproveListSource. An empty page
 * stops further paging and, when nothing has been loaded, shows a status-specific no-data text.
 * The decision method posts the approver's choices for tapped_DutySwap, shows the server's message
 * in a dialog whose style follows the returned status, and then pops the page.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.DutySwapService;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Forms;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : BaseViewModel
    {
        #region Methods
        /// <summary>
        /// IsBusy is checked before the try, so an overlapping call returns at once without
        /// reaching the finally block that clears the flags.
        /// </summary>
        async Task ExecuteLoadDutySwapApproveListCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                IsEnabled = false;
                BusyIndicator = true;
                var jsonBody = new JObject();
                // The month filter is sent as a two-digit month, a space and a four-digit year, so
                // the day of Selected_Date is ignored.
                jsonBody.Add("Date", Selected_Date.Date.ToString("MM yyyy"));
                jsonBody.Add("Status", SegStatus);
                // The counter is incremented before it is sent, so a counter of 0 sends 1, and
                // each later call moves it one further.
                jsonBody.Add("Cur_Row", ++currentRow);
                jsonBody.Add("limitRow", 30);
                var _ret_value = await Data_Client.GetListShare("api", "DutySwap", "GetDutySwapRequestList", jsonBody, true, headers);

                // A literal "false", an empty string or null counts as a failed call, and the list
                // is left unchanged.
                if (_ret_value != "false" && _ret_value != "" && _ret_value != null)
                {
                    dutySwap_json = Newtonsoft.Json.Linq.JObject.Parse(_ret_value);
                    // Only the "data" property of the response is deserialized into the page of
                    // items.
                    ret_dutySwapApprove_object = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DutySwap>>(dutySwap_json["data"].ToString());

                    if (ret_dutySwapApprove_object.Count() == 0)
                    {
                        // Turning load-on-demand off on an empty page stops requests for more
                        // pages.
                        IsLoadOnDemand = false;
                        // The no-data text is shown only when no earlier page added items, so an
                        // empty later page keeps the rows already listed.
                        if (DutySwapApproveListSource.Count == 0)
                        {
                            switch (SegStatus)
                            {
                                case "All":
                                    LblNoDataIcon = resmgr.GetString("You have no requested", ci);
                                    break;
                                case "Pending":
                                    LblNoDataIcon = resmgr.GetString("You have no PENDING", ci);
                                    break;
                                case "Approved":
                                    LblNoDataIcon = resmgr.GetString("You have no APPROVED", ci);
                                    break;
                                // Any status other than All, Pending or Approved falls through to
                                // the rejected text.
                                default:
                                    LblNoDataIcon = resmgr.GetString("You have no REJECTED", ci);
                                    break;
                            }

                            LblNoRecordVisible = true;
                            DutySwapApproveListSource.Clear();
                        }
                    }
                    else
                    {
                        IsLoadOnDemand = true;
                        LblNoRecordVisible = false;
                        // The employee images step is awaited with the whole page before any item
                        // is added to the list.
                        await GeEmployeeImage(ret_dutySwapApprove_object);
                        foreach (var item in ret_dutySwapApprove_object)
                        {
                            DutySwapApproveListSource.Add(item);
                        }
                    }
                }
            }
            catch (Exception)
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }
            finally
            {
                // These resets run after success or an exception, so the UI is re-enabled in both
                // cases.
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }
        }
        /// <summary>
        /// The request body comes from tapped_DutySwap plus the approver fields. If tapped_DutySwap
        /// is null, the exception is caught and the page is popped.
        /// </summary>
        async Task ExecuteApproveRejectDutySwapCommand()
        {
            try
            {
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Black);
                var _jsonBody = new JObject();
                _jsonBody.Add("DutySwapID", tapped_DutySwap.DutySwapID);
                _jsonBody.Add("ApproverShiftID", ApproverShiftID);
                _jsonBody.Add("ApproverSubstituteDutySwapDate", Approver_Substitute_Selected_Date);
                _jsonBody.Add("ApproverSubstituteShiftID",ApproverSubstituteShiftID);
                _jsonBody.Add("ApproveStatus", ApproveStatus);
                _jsonBody.Add("Date", tapped_DutySwap.DutySwapDate);
                _jsonBody.Add("Remark", ApproverRemark);
                var _ret_value = await Data_Client.GetListShare("api", "DutySwap", "SaveDutySwapApprove", _jsonBody, true, headers);

                if (_ret_value != "false" && !string.IsNullOrEmpty(_ret_value))
                {
                    dutySwap_json = Newtonsoft.Json.Linq.JObject.Parse(_ret_value);
                    // The response's data is read as a single DutySwap, and only its message and
                    // status fields are used.
                    ret_object_team_member_list = Newtonsoft.Json.JsonConvert.DeserializeObject<DutySwap>(dutySwap_json["data"].ToString());
                    str_message = ret_object_team_member_list.message;
                    status = ret_object_team_member_list.status;

                    // An ApproveStatus of 1 gives the approve title, and any other value gives the
                    // reject title.
                    if (ApproveStatus == 1)
                    {
                        str_title = resmgr.GetString("DutySwap Approve", ci);
                        // A status of 0 selects the success style, 1 the warning style, and any
                        // other value the danger style.
                        if (status == 0)
                            T = App.alertDialogSuccessConfig;
                        else if (status == 1)
                            T = App.alertDialogWarningConfig;
                        else
                            T = App.alertDialogDangerConfig;

                    }
                    else
                    {
                        str_title = resmgr.GetString("DutySwapReject", ci);
                        if (status == 0)
                            T = App.alertDialogSuccessConfig;
                        else if (status == 1)
                            T = App.alertDialogWarningConfig;
                        else
                            T = App.alertDialogDangerConfig;
                    }

                    // The Material dialog is used when App._IsSupportXF is set, or on iOS when
                    // _IsSupportXF_Ios is not set. Otherwise the UserDialogs alert is shown.
                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        MaterialDialog.Instance.AlertAsync(message: str_message, title: str_title, acknowledgementText: "Ok", configuration: T);
                    else
                        await UserDialogs.Instance.AlertAsync(str_message, str_title);

                }
                else
                {
                    // On a failed call the title is a fixed English string, while the message is
                    // localized.
                    str_title = "DutySwap ApproveReject";
                    str_message = resmgr.GetString("Fail", ci);
                    await UserDialogs.Instance.AlertAsync(str_message, str_title);
                }
                // The loading mask is hidden before the page is popped, on both the success and
                // failure branches.
                UserDialogs.Instance.HideLoading();
                await Navigation.PopAsync(true);
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                // On an exception this pops the pushed page, and no message is shown.
                await Navigation.PopAsync(true);
            }
        }
        #endregion


    }
}
