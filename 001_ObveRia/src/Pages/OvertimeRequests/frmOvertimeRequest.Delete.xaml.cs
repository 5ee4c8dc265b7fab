/*
 * Deletes an overtime request after the user confirms. It posts the request's id, reason and value
 * to the shared API's DeleteOTRequest endpoint, turns the returned "data" code into a localized
 * message and alert style, shows that alert, then pops back to the root page. Every dialog uses
 * MaterialDialog when App._IsSupportXF is set, or on iOS when App._IsSupportXF_Ios is not set;
 * otherwise it uses the page's DisplayAlert. The page and buttons are disabled while this runs and
 * re-enabled on cancel, on success and in the catch block.
 */
using System;
using System.Collections.Generic;
using System.Resources;

using Newtonsoft.Json.Linq;

using ObveRia.Util;

using Xamarin.Essentials;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs;
using Acr.UserDialogs;

namespace ObveRia.Pages.OvertimeRequests
{
    public partial class frmOvertimeRequest : ContentPage
    {
        /// <summary>
        /// The catch block below stops exceptions from leaving this async void handler, so a failed
        /// call shows an alert instead of going unhandled.
        /// </summary>
        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            // Disabling the whole page blocks other input while the dialogs and the API call are
            // awaited; it is enabled again after the try/catch.
            overtimeRequestPage.IsEnabled = false;
            try
            {
                message = resmgr.GetString("To Delete", ci);
                titleMessage = resmgr.GetString("DeleteTitle", ci);

                string yes = resmgr.GetString("Yes", ci);
                string no = resmgr.GetString("No", ci);

                btnDelete.IsEnabled = false;
                bool? result;
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    result = await MaterialDialog.Instance.ConfirmAsync(message,
                                            titleMessage,
                                            yes, no,
                                            App.alertDialogWarningConfig);
                }
                else
                {
                    result = await DisplayAlert(titleMessage,
                                            message,
                                            yes, no);
                }

                // ConfirmAsync returns a nullable bool, so a dismissed dialog (null) is handled
                // like "No" and only an explicit true deletes.
                if (result == true)
                {
                    loadingMessage = resmgr.GetString("Deleting", ci);
                    titleMessage = resmgr.GetString("DeleteOtReq", ci);
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                    // Remark is never filled, so on the DisplayAlert path the result text becomes
                    // the alert title and the body is empty.
                    String Remark = "";

                    JObject body = new JObject();
                    Dictionary<String, String> header = new Dictionary<String, String>();
                    header.Add("currentMenu", "OT Request");
                    body.Add("AttendanceRequestIDval", par_ot.AttendanceRequestIDval);
                    body.Add("Reason", txtReason.Text);
                    body.Add("val", par_ot.val);
                    body.Add("LanguageStatus", App.LanguageStatus);

                    string result_data = await HttpGlobalFunction.HttpPostSharedApi("api", "OTRequest", "DeleteOTRequest", body, true, header);
                    // GetValue returns null when the response has no "data" property, so the
                    // ToString call below throws and the catch block shows the generic error; an
                    // unparsable response fails the same way.
                    JToken data_val = JObject.Parse(result_data).GetValue("data");
                    dynamic AlertConfig = App.alertDialogWarningConfig;
                    // The code is compared as lowercase text, so a numeric 1 or the string "1"
                    // both become "1" and show the success message. Any other value, such as a
                    // server message, is shown as it is with the warning style.
                    switch(data_val.ToString().ToLower())
                    {
                        case "2":
                            message = resmgr.GetString("NotificationMail", ci);
                            AlertConfig = App.alertDialogWarningConfig;
                            break;
                        case "1":
                            message = resmgr.GetString("DeleteSuccess", ci);
                            AlertConfig = App.alertDialogSuccessConfig;
                            break;
                        case "0":
                            message = resmgr.GetString("DeleteFail", ci);
                            AlertConfig = App.alertDialogDangerConfig;
                            break;
                        default:
                            AlertConfig = App.alertDialogWarningConfig;
                            message = data_val.ToString();
                            break;
                    }

                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        await MaterialDialog.Instance.AlertAsync(
                            message: message,
                            title: titleMessage,
                            acknowledgementText: "Ok",
                            configuration: AlertConfig);
                    }
                    else
                    {
                        await DisplayAlert(message, Remark, "Ok");
                    }
                    // The loading overlay stays up until the user has closed the result alert.
                    UserDialogs.Instance.HideLoading();
                    // The buttons are enabled again only after navigation back to the root page
                    // has finished.
                    await Shell.Current.Navigation.PopToRootAsync(true);
                    btnDelete.IsEnabled = true;
                    btnSave.IsEnabled = true;

                    Remark = null;
                }
                else
                {
                    btnDelete.IsEnabled = true;
                    btnSave.IsEnabled = true;
                }
            }
            catch
            {
                // HideLoading also runs when the failure happened before the overlay was shown,
                // for example while reading resources.
                UserDialogs.Instance.HideLoading();
                btnDelete.IsEnabled = true;
                btnSave.IsEnabled = true;

                overtimeRequestPage.IsEnabled = true;
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    await MaterialDialog.Instance.AlertAsync(
                        message: "Something Went Wrong!!", 
                        title: "Update Overtime Request", 
                        acknowledgementText: "Ok", configuration: App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert("Delete Overtime Request", 
                        "Something Went Wrong!!",
                        "Ok");
                }
            }
            overtimeRequestPage.IsEnabled = true;

        }
    }
}
