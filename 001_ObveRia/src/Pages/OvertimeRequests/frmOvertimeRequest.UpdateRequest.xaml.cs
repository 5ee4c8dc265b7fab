/*
 * Validates and sends an edit of an existing overtime request, then shows the server's reply.
 * GetOTRequest checks the reason against ReasonMandatory, locks the page behind a loading mask,
 * and builds a JSON body from par_ot, the date picker, the reason box, and either the segment
 * control or the two time pickers, depending on OTSetting. The body goes to
 * HttpGlobalFunction.HttpPostSharedApi, and the reply's status_color picks the dialog style. A
 * status of 0 also returns navigation to the root page.
 */
using ObveRia.Util;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using Xamarin.Forms;
using Xamarin.Essentials;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.OvertimeRequests
{
    public partial class frmOvertimeRequest : ContentPage
    {
        /// <summary>
        /// Because this is async void, callers cannot await it or see its exceptions, so the
        /// try/catch below is what restores the controls when something fails.
        /// </summary>
        private async void GetOTRequest()
        {
            try
            {
                titleMessage = resmgr.GetString("UpdateOTRequest", ci);

                //Validation on Blank Reason when Shared Config - Remarks is Mandatory is True
                if (ReasonMandatory == "1" && (String.IsNullOrEmpty(txtReason.Text) || String.IsNullOrWhiteSpace(txtReason.Text)))
                {
                    // The dialog library is chosen in a set order: Acr when _IsSupportXF_Ios is
                    // set, then Material for _IsSupportXF or any iOS device, and otherwise the
                    // page's own DisplayAlert.
                    string messageString;

                    messageString = resmgr.GetString("FillReason", ci);

                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(messageString, titleMessage, "OK");

                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {

                        await MaterialDialog.Instance.AlertAsync(messageString, titleMessage, "Ok",
                            configuration: App.alertDialogWarningConfig);

                    }
                    else
                    {

                        await this.DisplayAlert(titleMessage, messageString, "OK");
                    }


                    // This return comes before anything is disabled or a loading mask is shown, so
                    // nothing needs restoring here.
                    return;
                }

                loadingMessage = resmgr.GetString("Updating", ci);

                // The page, the update button and a black loading mask block repeat taps while the
                // request is in flight.
                overtimeRequestPage.IsEnabled = false;
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                btnUpdate.IsEnabled = false;

                string message = "";
                string result = "";

                JObject json = new JObject();

                JToken data;

                Dictionary<string, string> headerParamList = new Dictionary<string, string>
                    {
                        {"currentMenu", "OT Request"}
                    };

                json.Add("AttendanceRequestIDval", par_ot.AttendanceRequestIDval);
                // Both dates come from the same picker, so the request always covers a single day,
                // in the yyyy-MM-dd format.
                json.Add("AttendanceFromDate", dtpOvertime.Date.ToString("yyyy-MM-dd"));
                json.Add("AttendanceToDate", dtpOvertime.Date.ToString("yyyy-MM-dd"));
                json.Add("AttendanceType", 0);
                json.Add("Reason", txtReason.Text);
                json.Add("RequestType", 1);
                json.Add("OTRelievingType", OTRelievingType);
                json.Add("val", par_ot.val);
                json.Add("LanguageStatus", App.LanguageStatus);
                // An empty or null label is sent as a JSON null, not as an empty string.
                json.Add("LabelID", string.IsNullOrEmpty(otLabelID) ? null : otLabelID);

                // Check if OT Setting in Shared Config  = Day OT / Hourly OT 
                if (OTSetting == 1)
                {

                    //Day OT
                    if (SegControl.SelectedSegment.ToString() == "0")
                    {
                        json.Add("OTType", 4);
                    }
                    //Half Day OT
                    else if (SegControl.SelectedSegment.ToString() == "1")
                    {
                        json.Add("OTType", 5);
                    }
                    //Quater Day OT
                    else if (SegControl.SelectedSegment.ToString() == "2")
                    {
                        json.Add("OTType", 6);
                    }


                    // In day mode no times are sent. If the segment is not 0, 1 or 2, no OTType
                    // key is added at all.
                    json.Add("RequestFrom", null);
                    json.Add("RequestTo", null);

                    json.Add("OTSetting", OTSetting);


                }
                else
                {

                    // TimeSpan.ToString gives the hh:mm:ss form, so 18:30 is sent as "18:30:00".
                    // OTType is null because the hours define the request.
                    json.Add("RequestFrom", tpRequestFrom.Time.ToString());
                    json.Add("RequestTo", tpRequestTo.Time.ToString());
                    json.Add("OTType", null);
                    json.Add("OTSetting", OTSetting);


                }

                JObject parentJson = new JObject();
                parentJson.Add("objattendanceRequest", json);



                result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTRequest", "UpdateOTRequestWebandMobile", json, true, headerParamList);

                // If the reply has no "data" member, message stays empty and the warning style is
                // kept.
                data = JObject.Parse(result).GetValue("data");

                var alertDialogConfig = App.alertDialogWarningConfig;

                if (data != null)
                {

                    message = Convert.ToString(data["message"]);

                    // status_color 0 gives the success style, 2 gives warning, and any other
                    // number gives danger.
                    if (Convert.ToInt32(data["status_color"]) == 0)
                    {

                        alertDialogConfig = App.alertDialogSuccessConfig;

                    }
                    else if (Convert.ToInt32(data["status_color"]) == 2)
                    {

                        alertDialogConfig = App.alertDialogWarningConfig;

                    }
                    else
                    {

                        alertDialogConfig = App.alertDialogDangerConfig;

                    }
                }

                // This check differs from the validation dialog above. Here an iOS device with
                // _IsSupportXF_Ios set falls through to DisplayAlert.
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {

                    await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok",
                        configuration: alertDialogConfig);

                }
                else
                {
                    await this.DisplayAlert(titleMessage, message, "OK");

                }


                // The mask is hidden only after the user closes the awaited dialog, so the page
                // stays blocked until then.
                UserDialogs.Instance.HideLoading();
                btnUpdate.IsEnabled = true;
                btnDelete.IsEnabled = true;


                // Only a success status leaves the page. Any other status keeps it open so the
                // user can correct the request.
                if (Convert.ToInt32(data["status_color"]) == 0)
                {
                    await Shell.Current.Navigation.PopToRootAsync(animated: true);
                }

            }
            catch (Exception ex)
            {
                // Every control, the page included, is restored here, and a fixed English message
                // is shown instead of a resource string.
                UserDialogs.Instance.HideLoading();
                btnUpdate.IsEnabled = true;
                btnDelete.IsEnabled = true;
                overtimeRequestPage.IsEnabled = true;

                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {

                    await MaterialDialog.Instance.AlertAsync("Something Went Wrong!!", "Update Overtime Request", "Ok",
                        configuration: App.alertDialogDangerConfig);

                }
                else
                {
                    await this.DisplayAlert("Update Overtime Request", "Something Went Wrong!!", "OK");
                }
            }

            // This line is reached after both the success and the failure paths, so the page is
            // always re-enabled once the dialogs close.
            overtimeRequestPage.IsEnabled = true;

            return;
        }


    }



}
