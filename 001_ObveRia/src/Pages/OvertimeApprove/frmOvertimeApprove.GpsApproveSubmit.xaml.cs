/*
 * Handles the submit from a GPS approval popup for an overtime attendance request. It builds a
 * JSON approval payload from the currently selected list item and posts it to the shared API's
 * OTApprove/SaveOTApprove endpoint. The returned "data" code is mapped to a localized message and
 * dialog style, and the result is shown through whichever dialog library the platform flags
 * select. Only the "GpsApprove" action is handled, and only while firsttimesubscribe is true.
 */
using System;
using System.Net.Http;
using System.Text;
using Acr.UserDialogs;
using ObveRia.Models;
using ObveRia.Util;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.WebRequestMethods;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// Stores the popup's argument; its members are resolved at runtime, so a missing member
        /// throws a RuntimeBinderException.
        /// </summary>
        dynamic approverejectvalues { get; set; }
        
        public async void btnsubmitClicked(dynamic arg)
        {

            approverejectvalues = arg;


            // firsttimesubscribe is cleared at the end of this branch, so further submits do
            // nothing until other code sets it again.
            if (approverejectvalues.swapormulti == "GpsApprove" && firsttimesubscribe   )
            { //approve

                titleMessage = resmgr.GetString("OvertimeApprove", ci);
                loadingMessage = resmgr.GetString("Confirming", ci);
                AterSwipe = true;
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
              
                ot_approvetype = approverejectvalues.otapprovetype;

                var request = new JObject();
                request.Add("IsApprove", 1);
                request.Add("Status", "1");
                request.Add("RequestType", "1");
                request.Add("AttendanceRequestIDval", listitem.AttendanceRequestIDval.ToString());
                // Only the time of day is sent, so a check-in of 18:30 becomes "18:30:00"; a null
                // value converts to 00:00:00.
                request.Add("ApproveFrom", Convert.ToDateTime(listitem.CheckinTime).TimeOfDay.ToString());
                request.Add("ApproveTo", Convert.ToDateTime(listitem.CheckoutTime).TimeOfDay.ToString());
                request.Add("AttendanceType", listitem.AttendanceType.ToString());
                request.Add("EnrollNumber", listitem.EnrollNumber.ToString());
                request.Add("EmployeeName", listitem.EmployeeName.ToString());
                request.Add("OtLabelID", listitem.OtLabelID.ToString());
                request.Add("ApproveType", ot_approvetype);

                // A null reason is sent as an empty string, so the key is always present in the
                // payload.
                if (listitem.ApproveReason == null)
                {
                    request.Add("ApproveReason", "");
                }
                else
                {
                    request.Add("ApproveReason", listitem.ApproveReason.ToString());
                }
                

                var requestapprove = new JObject();
                requestapprove.Add("objval", request);
                // The response must be JSON with a "data" field; JObject.Parse throws on any other
                // text, leaving the loading overlay visible.
                save_ot_result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveOTApprove", request , true ,  headers);
                var msgresult = JObject.Parse(save_ot_result).GetValue("data");

                var alert_config = App.alertDialogWarningConfig;


                // Codes 0 and 3 both mean failure, 1 means success, and 2 shows the
                // mail-notification warning; any other value is shown verbatim as the message.
                if (msgresult.ToString() == "0")
                {
                    message = resmgr.GetString("ApproveFail", ci);
                    alert_config = App.alertDialogDangerConfig;
                }
                else if (msgresult.ToString() == "1")
                {
                    message = resmgr.GetString("ApproveSuccess", ci);
                    alert_config = App.alertDialogSuccessConfig;
                }
                else if (msgresult.ToString() == "2")
                {
                    alert_config = App.alertDialogWarningConfig;
                    message = resmgr.GetString("NotificationMail", ci);
                }
                else if (msgresult.ToString() == "3")
                {
                    
                    message = resmgr.GetString("ApproveFail", ci);
                    alert_config = App.alertDialogDangerConfig;
                }
                else
                {
                    
                    alert_config = App.alertDialogDangerConfig;
                    message = msgresult.ToString();
                }

                // The iOS-specific flag is checked first, then the Material dialog flag or plain
                // iOS, and otherwise the page's own alert is used.
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: alert_config);
                }
                else
                    await DisplayAlert(titleMessage, message, "OK");

                // The alert is awaited, so the loading overlay is hidden only after the user
                // dismisses it.
                UserDialogs.Instance.HideLoading();

                // Only success or the mail-notification case re-runs OnAppearing to refresh the
                // page.
                if (msgresult.ToString() == "1" || msgresult.ToString() == "2")
                {
                    OnAppearing();
                }

                firsttimesubscribe = false;

                msgresult = null;
            }
        }
    }
}
