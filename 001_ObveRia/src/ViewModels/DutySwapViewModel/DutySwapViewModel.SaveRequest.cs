/*
 * Both methods send a duty swap request to the server and report the outcome to the user. Each
 * builds a JSON body from the view model's selected dates, shift IDs and the tapped duty swap
 * entry, then sends it through Data_Client.GetListShare to a DutySwap endpoint. The reply's "data"
 * part is read as a DutySwap, whose message and status pick the alert text and style. Save and
 * update differ only in the endpoint name, in update adding DutySwapID, and in where the
 * page-closing check sits. Both overwrite fields shared with the rest of the partial class, such
 * as status, str_message, str_title and T, on every call.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using Xamarin.Forms;
using FFImageLoading;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using ObveRia.Services.DutySwapService;
using Xamarin.Forms.PlatformConfiguration;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : BaseViewModel
    {
        /// <summary>
        /// Shows a loader, posts a new request, alerts with the server's message, and pops the page
        /// when a non-empty reply carries status 0.
        /// </summary>
        private async Task ExecuteSaveRequestDutySwapCommand()
        {
            try
            {
                // The loading text is looked up in resmgr for the current culture ci, so it
                // follows the app language.
                loadingMessage = resmgr.GetString("Saving", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.None);

                JObject jO = new JObject();
                jO.Add("Date", Selected_Date); 
                jO.Add("SubstituteDutySwapDate", Substitute_Selected_Date); 
                jO.Add("RequesterShiftID", RequesterShiftID);
                jO.Add("ApproverSubstituteDutySwapDate", Approver_Substitute_Selected_Date);
                jO.Add("ApproverSubstituteShiftID", ApproverSubstituteShiftID);
                jO.Add("SubstituteShiftID", SubstituteShiftID);
                jO.Add("ApproverID", tapped_DutySwap.val);
                jO.Add("RequestType", RequestType);
                jO.Add("Reason", ApproverRemark);
                jO.Add("LanguageStatus", App.LanguageStatus);
                // When the approver is off (ApproverIsOff == 1), ApproverShiftID is sent as 0
                // instead of the tapped entry's shift. For example, an entry with ApproverIsOff 1
                // and ApproverShiftID 7 sends 0.
                if (tapped_DutySwap.ApproverIsOff == 1)
                {
                    jO.Add("ApproverShiftID", 0);
                }
                else
                {
                    jO.Add("ApproverShiftID", tapped_DutySwap.ApproverShiftID);
                }
                // A null or empty reply goes to the failure branch below, not to parsing.
                String result_string = await Data_Client.GetListShare("api", "DutySwap", "SaveDutySwapRequest",
                                            jO, true,
                                            headers);
                if (!String.IsNullOrEmpty(result_string))
                {
                    // A reply that is not valid JSON throws here and goes to the catch, which only
                    // hides the loader.
                    dutySwap_json = JObject.Parse(result_string);

                    // The JObject indexer returns null when "data" is missing, so ToString then
                    // throws, and the catch handles it.
                    ret_object_team_member_list = JsonConvert.DeserializeObject<DutySwap>(
                                                    dutySwap_json["data"].ToString());

                    str_message = ret_object_team_member_list.message;
                    status = ret_object_team_member_list.status;

                    str_title = resmgr.GetString("DutySwap Request Detail", ci);
                    // Status 0 means success, 1 means warning, and any other value, for example 2
                    // or -1, gets the danger style.
                    if (status == 0)
                    {
                        T = App.alertDialogSuccessConfig; // T is just for MaterialDesign Dialog
                    }
                    else if(status == 1)
                    {
                        T = App.alertDialogWarningConfig; // T is just for MaterialDesign Dialog
                    }
                    else
                    {
                      T = App.alertDialogDangerConfig; // T is just for MaterialDesign Dialog
                    }

                    // The material dialog is used when _IsSupportXF is true, or on iOS when
                    // _IsSupportXF_Ios is false. Otherwise the plain UserDialogs alert is shown.
                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(str_message,str_title, "Ok", T);
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(str_message, str_title, "OK");
                    }

                    UserDialogs.Instance.HideLoading();
                    // Only success closes the page. On a warning or an error, the user stays on
                    // the form with their entries intact.
                    if (status == 0)
                    {
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    // An empty reply is reported with the localized "Fail" text, and the page
                    // stays open.
                    str_message = resmgr.GetString("Fail", ci);
                    str_title = resmgr.GetString("DutySwap Request Detail", ci);
                    await UserDialogs.Instance.AlertAsync(str_message, "DutySwap Request", "OK");
                }
                // Placed after both branches so the loader is also hidden on the empty-reply path.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                // Hides the loader so it does not stay on screen after an error. No message is
                // shown here, so the user only sees the loader disappear.
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Same flow as saving, but against UpdateDutySwapRequest, and it closes the page only
        /// after the loader is hidden.
        /// </summary>
        private async Task ExecuteUpdateRequestDutySwapCommand()
        {
            try
            {
                loadingMessage = resmgr.GetString("Updating", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.None);

                JObject jO = new JObject();
                jO.Add("Date", Selected_Date);
                jO.Add("SubstituteDutySwapDate", Substitute_Selected_Date);
                jO.Add("RequesterShiftID", RequesterShiftID);
                jO.Add("ApproverSubstituteDutySwapDate", Approver_Substitute_Selected_Date);
                jO.Add("ApproverSubstituteShiftID", ApproverSubstituteShiftID);
                jO.Add("SubstituteShiftID", SubstituteShiftID);
                // DutySwapID tells the server which existing request to change. The save path
                // sends no such ID.
                jO.Add("DutySwapID", tapped_DutySwap.DutySwapID);
                jO.Add("ApproverID", tapped_DutySwap.val);
                jO.Add("RequestType", RequestType);
                jO.Add("Reason", ApproverRemark);
                jO.Add("LanguageStatus", App.LanguageStatus);
                // Same off-day rule as in saving: an approver who is off sends ApproverShiftID 0.
                if (tapped_DutySwap.ApproverIsOff == 1)
                {
                    jO.Add("ApproverShiftID", 0);
                }
                else
                {
                    jO.Add("ApproverShiftID", tapped_DutySwap.ApproverShiftID);
                }
                
                String result_string = await Data_Client.GetListShare("api", "DutySwap", "UpdateDutySwapRequest",
                                            jO, true,
                                            headers);
                // As in saving, a missing or empty reply skips parsing and leaves status
                // unchanged.
                if (!String.IsNullOrEmpty(result_string))
                {
                    dutySwap_json = JObject.Parse(result_string);

                    ret_object_team_member_list = JsonConvert.DeserializeObject<DutySwap>(
                                                    dutySwap_json["data"].ToString());

                    str_message = ret_object_team_member_list.message;
                    status = ret_object_team_member_list.status;

                    str_title = resmgr.GetString("DutySwap Request Detail", ci);
                    // Same mapping from status to dialog style as in saving: 0 success, 1 warning,
                    // anything else danger.
                    if (status == 0)
                    {
                        T = App.alertDialogSuccessConfig; // T is just for MaterialDesign Dialog
                    }
                    else if (status == 1)
                    {
                        T = App.alertDialogWarningConfig; // T is just for MaterialDesign Dialog
                    }
                    else
                    {
                        T = App.alertDialogDangerConfig; // T is just for MaterialDesign Dialog
                    }
                    
                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(str_message, str_title, "Ok", T);
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(str_message, str_title, "OK");
                    }
                }
                else
                {
                    // The stored localized message is not the text shown; the alert displays the
                    // literal "Fail!!!" with the current str_title.
                    str_message = resmgr.GetString("Fail", ci);
                    await UserDialogs.Instance.AlertAsync("Fail!!!", str_title, "OK");
                }
                UserDialogs.Instance.HideLoading();
                // Runs after both branches, so when the reply is empty, status still holds
                // whatever an earlier call left in it. The reply check keeps a stale 0 from closing the screen.
                if (!String.IsNullOrEmpty(result_string) && status == 0)
                {
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                // Any exception here, including a failed parse or a failed dialog, hides the
                // loader and shows the failure; the screen stays open with the edit.
                await UserDialogs.Instance.AlertAsync("Fail!!!", str_title, "OK");
            }
        }
    }
}
