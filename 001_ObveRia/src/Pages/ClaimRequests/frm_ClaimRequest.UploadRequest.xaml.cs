/*
 * Sends an edited claim request to the shared API's UpdateClaimRequest endpoint and shows the
 * server's reply. The method first requires a label unless the request comes from overtime. It
 * then locks the page and buttons under a loading mask and builds a JSON body from the form
 * fields. After posting, it styles the alert by the returned statusColor and pops the page on
 * success. Any exception restores the controls and shows a generic error.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.ClaimRequests
{
    public partial class frm_ClaimRequest : ContentPage
    {

        private async void uploadClaimRequest()
        {
            LoadingMessage = resmgr.GetString("Updating", ci);
            titleMessage = resmgr.GetString("UpdateClaimReq", ci);
            string msg = "";
            try
            {

                // The label is only required when _isLeaveFromOt is false.
                if (!_isLeaveFromOt && string.IsNullOrEmpty(selectedLabel.LabelId))
                {
                    string msg1 = resmgr.GetString("SelectLabel", ci);
                    // The alert is shown one of three ways depending on App's platform flags: a
                    // UserDialogs alert, a Material dialog, or the page's own DisplayAlert.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(msg1, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(msg1, titleMessage, acknowledgementText: "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, msg1, "OK");
                    }
                    // Returning here happens before the page is locked, so nothing needs
                    // restoring.
                    return;
                }

                // The page and buttons stay disabled while the post runs; the last line of the
                // method and the catch re-enable them.
                claimRequestPage.IsEnabled = false;
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

                btnSave.IsEnabled = false;
                btnDelete.IsEnabled = false;


                string response = "";

                JObject data = new JObject();
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("currentMenu", "Claim Request");

                // Overtime requests send RequestType 0 and the selected segment as ClaimType; all
                // others send RequestType 1 with ClaimType 0.
                if (_isLeaveFromOt)
                {
                    data.Add("RequestType", 0);
                    data.Add("ClaimType", SegControl.SelectedSegment.ToString());
                }
                else
                {
                    data.Add("RequestType", 1);
                    data.Add("ClaimType", 0);

                }

                data.Add("ClaimRequestID", claimRequest.ClaimRequestID);
                // The date is sent as yyyy-MM-dd, independent of the device culture.
                data.Add("ClaimDate", ClaimStartDate.Date.ToString("yyyy-MM-dd"));
                data.Add("Reason", txtReason.Text);
                data.Add("LanguageStatus", App.LanguageStatus);
                data.Add("LabelID", selectedLabel.LabelId);
                data.Add("ClaimValue",ClaimValue.Text);

                // The reply is parsed below as a JSON object whose "data" member carries returnMsg
                // and statusColor.
                response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "UpdateClaimRequest", data, true, headers);


                JToken result = JObject.Parse(response)["data"];
                // If "data" is absent, the warning style and an empty message are used.
                dynamic type = App.alertDialogWarningConfig;
                if (result != null)
                {
                    msg = Convert.ToString(result["returnMsg"]);
                    // A statusColor of 1 means success and 2 means warning; any other value,
                    // including a missing one that converts to 0, gets the danger style.
                    if (Convert.ToInt32(result["statusColor"]) == 1)
                        type = App.alertDialogSuccessConfig;
                    else if (Convert.ToInt32(result["statusColor"]) == 2)
                    {
                        type = App.alertDialogWarningConfig;
                    }
                    else
                        type = App.alertDialogDangerConfig;
                }

                // This condition picks the Material dialog when _IsSupportXF is set, or on iOS
                // when _IsSupportXF_Ios is not; otherwise DisplayAlert is used.
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog
                        .Instance.AlertAsync(message: msg, title: titleMessage, acknowledgementText: "Ok", configuration: type);
                }
                else
                {
                    await DisplayAlert(titleMessage, msg, "OK");
                }

                UserDialogs.Instance.HideLoading();


                btnSave.IsEnabled = true;
                btnDelete.IsEnabled = true;

                // Only a success status closes the page; other statuses leave the form open for
                // another try.
                if (Convert.ToInt32(result["statusColor"]) == 1)
                    await Shell.Current.Navigation.PopAsync(true);
               
                msg = null;
                result = null;
               

            }
            catch (Exception ex)
            {
                // The catch repeats the cleanup from the normal path so the form becomes usable
                // again.
                UserDialogs.Instance.HideLoading();



                btnSave.IsEnabled = true;
                btnDelete.IsEnabled = true;

                claimRequestPage.IsEnabled = true;

                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog
                        .Instance.AlertAsync(message: "Something Went Wrong!!", title: "Update Claiim Request",
                            acknowledgementText: "Ok", configuration: App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, "Something Went Wrong!!", "OK");
                }
                ex = null;

            }

            // This runs after both the normal path and a caught exception.
            claimRequestPage.IsEnabled = true;
        }
    }
}
