/*
 * Handles the save, update and delete buttons of the claim request page. Each handler disables the
 * page and buttons, shows a loading overlay and posts a JObject to a ClaimRequest API action
 * through HttpGlobalFunction.HttpPostSharedApi. It then reads the reply's "data" object for a
 * returnMsg and a statusColor, where statusColor 1 is success. The payload comes from shared page
 * state: selectedLabel, claimRequest, SegControl, the date pickers and the text fields. Each
 * handler overwrites the shared localized titleMessage, LoadingMessage and message fields on
 * entry. A per-handler catch restores the controls, and the page is enabled again before each
 * handler normally returns.
 */
using System;
using System.Collections.Generic;

using ObveRia.Controls;
using ObveRia.Models.Local;
using ObveRia.Pages.StatusPopUp;
using ObveRia.Util;

using Newtonsoft.Json.Linq;

using Rg.Plugins.Popup.Services;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests
{
    public partial class frm_ClaimRequest : ContentPage
    {
        /// <summary>
        /// Creates a new claim request from the form. It posts only when the request comes from
        /// overtime leave (_isLeaveFromOt) or a label has been chosen. Otherwise it just shows a
        /// "SelectLabel" warning, and the page is never disabled on that path.
        /// </summary>
        async void btnSaveClick(object sender, EventArgs e)
        {
            LoadingMessage = resmgr.GetString("Saving", ci);
            titleMessage = resmgr.GetString("SaveClaimReq", ci);
            try
            {
                if (_isLeaveFromOt || !string.IsNullOrEmpty(selectedLabel.LabelId))
                {
                    claimRequestPage.IsEnabled = false;
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Black);
                    btnSave.IsEnabled = false;
                    string save_msg = "";
                    string api_response = "";
                    var data = new JObject();
                    data.Add("ClaimDate", ClaimStartDate.Date.ToString("yyyy-MM-dd"));
                    // Leave-from-OT requests send RequestType 0, the selected segment as ClaimType
                    // and a one-day range, since ClaimToDate repeats ClaimStartDate. Other
                    // requests send RequestType 1, ClaimType 0 and the range from both date
                    // pickers.
                    if (_isLeaveFromOt)
                    {
                        data.Add("RequestType", 0);
                        data.Add("ClaimType", SegControl.SelectedSegment.ToString());
                        data.Add("ClaimToDate", ClaimStartDate.Date.ToString("yyyy-MM-dd"));
                    }
                    else
                    {
                        data.Add("RequestType", 1);
                        data.Add("ClaimType", 0);
                        data.Add("ClaimToDate", ClaimToDate.Date.ToString("yyyy-MM-dd"));
                    }
                    data.Add("LabelIDval", selectedLabel.LabelId);
                    data.Add("Reason", txtReason.Text);
                    data.Add("LanguageStatus", App.LanguageStatus);
                    // ClaimValue is sent as the raw entry text without parsing, unlike the Partial
                    // update path, which converts it to decimal first.
                    data.Add("ClaimValue", ClaimValue.Text);

                    api_response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "SaveClaimRequest", data, true, null);
                    // JObject.Parse throws on a reply that is not a JSON object, so that case
                    // lands in the catch block with the controls restored.
                    var save_response_objects = JObject.Parse(api_response);
                    var save_result = save_response_objects.GetValue("data");

                    var attDaysRem = App.alertDialogWarningConfig;
                    var save_res = false;
                    if (save_result != null)
                    {
                        // returnMsg becomes the popup text. If the reply has no "data", save_msg
                        // stays empty and the popup still opens with an empty message.
                        save_msg = Convert.ToString(save_result["returnMsg"]);
                        if (Convert.ToInt32(save_result["statusColor"]) == 1)
                        {
                            attDaysRem = App.alertDialogSuccessConfig;
                            save_res = true;
                        }
                        else if (Convert.ToInt32(save_result["statusColor"]) == 2)
                            attDaysRem = App.alertDialogWarningConfig;
                        else
                            attDaysRem = App.alertDialogDangerConfig;
                    }
                    // The popup is pushed before the overlay is hidden and the buttons are
                    // re-enabled. The page itself stays disabled until the method's last line.
                    await PopupNavigation.Instance.PushAsync(new StatusPopUpPage(titleMessage, save_msg, "OK"), true);
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    btnSave.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    // Only statusColor 1 closes the page; 2 or any other value leaves the form
                    // open. A reply with no "data" makes this indexer throw a
                    // NullReferenceException, which sends control to the catch.
                    if (Convert.ToInt32(save_result["statusColor"]) == 1)
                    {
                        await Shell.Current.Navigation.PopAsync(true);
                    }



                }
                else
                {
                    var option = "Claim Request";
                    var Msg = resmgr.GetString("SelectLabel", ci);
                    // Dialog choice here: the Acr alert when _IsSupportXF_Ios is set, the Material
                    // dialog when _IsSupportXF is set or the platform is iOS, and DisplayAlert
                    // otherwise.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(Msg, option, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(Msg, option, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                        await DisplayAlert(option, Msg, "OK");
                }

            }
            catch (Exception err)
            {

                // Re-enables everything the try may have disabled, and also btnDelete, which this
                // handler never disables.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                btnSave.IsEnabled = true;
                btnDelete.IsEnabled = true;
                claimRequestPage.IsEnabled = true;
                // This test differs from the validation branch: on iOS, the Material dialog is
                // used only when _IsSupportXF_Ios is false.
                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("Something Went Wrong!!", "Save Claiim Request", "Ok", App.alertDialogDangerConfig);
                }
                else
                    await DisplayAlert("Save Claim Request", "Something Went Wrong!!", "OK");

            }
            // Runs after both branches and after the catch, so the page is enabled again whichever
            // way the method exits normally.
            claimRequestPage.IsEnabled = true;



        }
        /// <summary>
        /// Updates the loaded claimRequest, identified by its ClaimRequestID. Unlike save, it does
        /// not check that a label is chosen, sends no end date and passes the label id under
        /// StatusValue.
        /// </summary>
        async void btnUpdateClick(object sender, EventArgs e)
        {
            titleMessage = resmgr.GetString("UpdateClaimReq", ci);
            LoadingMessage = resmgr.GetString("Updating", ci);

            try
            {
                claimRequestPage.IsEnabled = false;
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Clear);
                btnSave.IsEnabled = false;
                string update_msg = "";
                string api_response = "";
                var data = new JObject();
                // The ?. with ?? false treats a null segment string as not Partial, so only an
                // exact "Partial" takes the validated branch. Both branches build the same
                // payload.
                if (!(SegControl.SelectedSegment.ToString()?.Equals("Partial") ?? false))
                {
                    data.Add("ClaimRequestID", claimRequest.ClaimRequestID);
                    data.Add("Type", SegControl.SelectedSegment.ToString());
                    data.Add("Date", ClaimStartDate.Date.ToString("yyyy-MM-dd"));
                    data.Add("StatusValue", selectedLabel.LabelId);
                    data.Add("ClaimValue", ClaimValue.Text);
                    data.Add("Reason", txtReason.Text);
                    data.Add("LanguageStatus", App.LanguageStatus);
                }
                else {
                    
                    // Convert.ToDecimal returns 0 for a null string, so an absent value takes the
                    // zero branch. Empty or non-numeric text such as "abc" throws FormatException
                    // and reaches the catch with its generic error alert.
                    decimal claimHours = Convert.ToDecimal(ClaimValue.Text);

                    if (claimHours == 0)
                    {

                        // The alert is awaited while the loading overlay is still up, and controls
                        // are restored only after it is dismissed. The early return skips the
                        // method's final line, which is why the page is re-enabled here.
                        string Msg = resmgr.GetString("ProcessErr", ci);
                        string option = resmgr.GetString("Claim Request", ci);

                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false)
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(Msg, option, "OK", App.alertDialogWarningConfig);
                        }
                        else
                            await DisplayAlert(option, Msg, "OK");

                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        btnSave.IsEnabled = true;
                        btnDelete.IsEnabled = true;
                        claimRequestPage.IsEnabled = true;
                        return;
                        
                    }

                    data.Add("ClaimRequestID", claimRequest.ClaimRequestID);
                    data.Add("Type", SegControl.SelectedSegment.ToString());
                    data.Add("Date", ClaimStartDate.Date.ToString("yyyy-MM-dd"));
                    data.Add("StatusValue", selectedLabel.LabelId);
                    data.Add("ClaimValue", ClaimValue.Text);
                    data.Add("Reason", txtReason.Text);
                    data.Add("LanguageStatus", App.LanguageStatus);
                }
                // The reply is handled in the same way as in save: returnMsg is shown in a popup,
                // and statusColor 1 pops the page.
                api_response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "UpdateClaimRequest", data, true, null);
                var update_response_objects = JObject.Parse(api_response);
                var update_result = update_response_objects.GetValue("data");
                var jaNoConfo = App.alertDialogWarningConfig;
                var save_res = false;
                if (update_result != null)
                {
                    update_msg = Convert.ToString(update_result["returnMsg"]);
                    if (Convert.ToInt32(update_result["statusColor"]) == 1)
                    {
                        jaNoConfo = App.alertDialogSuccessConfig;
                        save_res = true;
                    }
                    else if (Convert.ToInt32(update_result["statusColor"]) == 2)
                        jaNoConfo = App.alertDialogWarningConfig;
                    else
                        jaNoConfo = App.alertDialogDangerConfig;
                }
                await PopupNavigation.Instance.PushAsync(new StatusPopUpPage(titleMessage, update_msg, "OK"), true);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                btnSave.IsEnabled = true;
                btnDelete.IsEnabled = true;
                // As in save, a missing "data" object throws here after the popup, and the catch
                // re-enables the controls and shows the generic error alert.
                if (Convert.ToInt32(update_result["statusColor"]) == 1)
                {
                    await Shell.Current.Navigation.PopAsync(true);
                }
            }
            catch (Exception err)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                btnSave.IsEnabled = true;
                btnDelete.IsEnabled = true;
                claimRequestPage.IsEnabled = true;
                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("Something Went Wrong!!", "Update Claim Request", "Ok", App.alertDialogDangerConfig);
                }
                else
                    await DisplayAlert("Update Claim Request", "Something Went Wrong!!", "OK");
            }
            claimRequestPage.IsEnabled = true;
        }

        /// <summary>
        /// Deletes the loaded claim request after a Yes/No confirmation. The page and both buttons
        /// stay disabled while the dialog is open.
        /// </summary>
        async void btnDeleteClicked(object sender, EventArgs e)
        {
            message = resmgr.GetString("To Delete", ci);
            titleMessage = resmgr.GetString("DeleteTitle", ci);
            var btnYes = resmgr.GetString("Yes", ci);
            var btnNo = resmgr.GetString("No", ci);

            claimRequestPage.IsEnabled = false;
            try
            {
                btnDelete.IsEnabled = false;
                btnSave.IsEnabled = false;
                bool? result = false;
                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                {
                    result = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.ConfirmAsync(message: message, title: titleMessage, okButtonText: btnYes, cancelButtonText: btnNo, configuration: App.alertDialogWarningConfig);
                }
                else
                    result = await DisplayAlert(titleMessage, message, btnYes, btnNo);

                // result is a bool?, so comparing it with true treats null the same as No. Either
                // answer skips straight to re-enabling the buttons.
                if (result == true)
                {

                    LoadingMessage = resmgr.GetString("Deleting", ci);
                    // titleMessage is switched from the confirm title to DeleteClaimReq, so the
                    // result alerts below carry this title.
                    titleMessage = resmgr.GetString("DeleteClaimReq", ci);
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Black);
                    int claimStatus;
                    string msg = "";
                    var data = new JObject();
                    data.Add("ClaimRequestID", claimRequest.ClaimRequestID);
                    data.Add("LanguageStatus", App.LanguageStatus);
                    // Unlike save and update, this call passes a dictionary with currentMenu set
                    // to "Claim Request" as the last argument.
                    var api_response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "DeleteClaimRequest", data, true, new Dictionary<string, string>() { { "currentMenu", "Claim Request" } });
                    // A reply equal to the literal string "false" skips parsing and shows no
                    // message, but the page is still popped below.
                    if (api_response != "false")
                    {
                        var response_objects = JObject.Parse(api_response);
                        var result_claim = response_objects.GetValue("data");
                        // "data" is indexed here without a null check. A reply lacking it throws
                        // into the catch, which restores the controls but neither alerts nor
                        // leaves the page.
                        msg = Convert.ToString(result_claim["returnMsg"]);
                        claimStatus = Convert.ToInt32(result_claim["statusColor"]);
                        // statusColor 1 shows a success alert and 0 a warning. Any other value
                        // shows nothing before the page closes.
                        if (claimStatus == 1)
                        {
                            if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(msg, titleMessage, "Ok", App.alertDialogSuccessConfig);
                            }
                            else
                                await DisplayAlert(titleMessage, msg, "OK");

                        }
                        else if (claimStatus == 0)
                        {
                            if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(msg, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                                await DisplayAlert(titleMessage, msg, "OK");
                        }

                    }
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    // The page is popped after every call that completes without throwing,
                    // whatever its statusColor.
                    await Shell.Current.Navigation.PopAsync(true);

                }
                // Reached both after a declined confirm and after the pop.
                btnDelete.IsEnabled = true;
                btnSave.IsEnabled = true;
            }
            catch (Exception err)
            {
                // Unlike save and update, this catch shows no error message; it only restores the
                // controls.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                btnDelete.IsEnabled = true;
                btnSave.IsEnabled = true;
                claimRequestPage.IsEnabled = true;
            }
            // Also runs after a declined confirm, returning the page to its normal state.
            claimRequestPage.IsEnabled = true;
        }
    }
}
