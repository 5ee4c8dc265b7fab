/*
 * Handles the approve button on an attendance request detail page. After the user confirms, it
 * builds a JSON object from the request in par_request and from the page's checkboxes, shift
 * selection, time picker and reason boxes, then posts it to SaveAttendanceApprove. The server's
 * "data" value picks a localized message and dialog style, and platform flags pick one of three
 * dialog libraries to show it. Only a result of "1" navigates back to the shell root. Labels and
 * messages are written into page fields and resolved through resmgr with culture ci.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Net.Http.Headers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SegmentedControl.FormsPlugin.Abstractions;
using XF.Material.Forms.UI.Dialogs;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ObveRia.Util;

using FFImageLoading.Forms;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class AttendanceApproveDetailPage : ContentPage
    {
        /// <summary>
        /// As an async void event handler, its exceptions never reach a caller, so the try block is
        /// the only place failures are handled.
        /// </summary>
        private async void btnApprove_Clicked(object sender, EventArgs eventArgs)
        {
            // Any exception, including a failed post or an unparsable response, just hides the
            // loading overlay; the user sees no message and the page stays open.
            try
            {

                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Approve", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                // DisplayAlert returns true only for the Yes button; cancelling leaves the method
                // without sending anything.
                bool isConfirm = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);

                if (isConfirm)
                {
                    loadingStatus = resmgr.GetString("Approving", ci);
                    titleMessage = resmgr.GetString("AttendanceApprove", ci);
                    // The overlay stays up until the HTTP call returns; it is hidden right after
                    // the post, or in the catch.
                    UserDialogs.Instance.ShowLoading(loadingStatus, MaskType.Black);

                    // The checks run in order and each one overwrites the last, so the last
                    // checked box wins. With In-Time and Off Day both checked, AttendanceType ends
                    // as 5. With none checked it stays 1 (Out-Time).
                    int AttendanceType = 1;
                    if (checkboxInTime.IsChecked == true) { AttendanceType = 0; } //In-Time
                    if (checkboxOutTime.IsChecked == true) { AttendanceType = 1; } //Out-Time
                    if (checkboxFerryLate.IsChecked == true) { AttendanceType = 2; } //Ferry Late
                    if (checkboxOnDuty.IsChecked == true) { AttendanceType = 3; } //On duty
                    if (checkboxTravelRequest.IsChecked == true) { AttendanceType = 4; } //Travel Request
                    if (checkboxOffDay.IsChecked == true) { AttendanceType = 5; } //Off Day
                    if (checkboxWHPDay.IsChecked == true) { AttendanceType = 6; } //WHP

                    // Optional params to track request.
                    Dictionary<string, string> options = new Dictionary<string, string>
                        {
                            { "currentMenu", "Attendance Approve" }
                        };

                    // create json object         
                    JObject objval = new JObject(
                        new JProperty("AttendanceRequestIDval", par_request.AttendanceRequestIDval),
                        new JProperty("StatusDisplayColor", par_request.StatusDisplayColor),
                        new JProperty("Status", "1"),
                        new JProperty("RequestType", "0"),
                        new JProperty("ApproveFrom", Convert.ToDateTime(par_request.RequestFrom).TimeOfDay.ToString()),
                        new JProperty("IsApprove", 1),
                        new JProperty("EnrollNumber", par_request.EnrollNumber),
                        new JProperty("AttendanceType", AttendanceType),

                        new JProperty("LanguageStatus", App.LanguageStatus),
                        new JProperty("LabelIDVal", this.LabelPopup.SelectedLabel.LabelId)
                    );

                    // ShiftID is sent only when RestrictedSelectShift is "0"; otherwise the key is
                    // left out entirely. A shift picked on the page takes precedence over the
                    // request's own shift.
                    if (RestrictedSelectShift == "0")
                    {
                        if (objSelectedShift != null)
                        {
                            objval.Add("ShiftID", this.objSelectedShift.ShiftID);
                        }
                        else
                        {
                            objval.Add("ShiftID", this.par_request.ShiftID);
                        }
                    }

                    //Convert timepicker into datetime 
                    DateTime dt1 = new DatePicker().Date;
                    // Only the time of day from tpRequestFrom matters here; the date part comes
                    // from a new DatePicker and the format below drops it again.
                    DateTime RequestFrom = dt1.Add(tpRequestFrom.Time);

                    // Setting
                    if (this.AttendanceRequestSetting == "0")
                    {
                        //ApproveFrom Time null
                        objval.Add("ApproveFromTime", null);
                    }
                    else
                    {
                        // When the setting is "0", an explicit JSON null is sent rather than
                        // omitting the key, so ApproveFromTime is always present in the payload.
                        objval.Add("ApproveFromTime", string.Format("{0: HH:mm:ss}", RequestFrom));
                    }

                    string Reason = "";
                    // The approver's own reason box is used when the logged-in user is the
                    // approver; anyone else's text comes from the remark box.
                    if (this.LoginUserId == lstEmpApprover.ApproverID.ToString())
                    {
                        Reason = this.txtReasonApprove.Text;
                    }
                    else
                    {
                        Reason = this.txtRemark.Text;
                    }
                    // A null or empty reason is sent as an empty string, so ApproveReason is
                    // always present too.
                    if (!string.IsNullOrEmpty(Reason))
                    {
                        objval.Add("ApproveReason", Reason);
                    }
                    else
                    {
                        objval.Add("ApproveReason", "");
                    }

                    // Convert JSON object to string payload.
                    JObject jobject = new JObject(new JProperty("objval", objval));

                    // The post sends objval itself, not the wrapped jobject built above. The
                    // options dictionary tags the request with the current menu name.
                    string result = await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "SaveAttendanceApprove", objval, true, options);
                    UserDialogs.Instance.HideLoading();
                    // JObject.Parse throws on a reply that is not a JSON object, and that lands in
                    // the catch. If "data" is missing, GetValue returns null and the ToString call
                    // below throws as well.
                    var obj = JObject.Parse(result);

                    var data = obj.GetValue("data");

                    dynamic alertConfig;
                    // Codes 0 and 3 share the ApproveFail text, but 0 uses the danger style and 3
                    // the warning style. Code 2 reports NotificationMail, and any other value is
                    // shown verbatim as the message.
                    switch (data.ToString())
                    {
                        case ("0"):
                            {
                                message = resmgr.GetString("ApproveFail", ci);
                                alertConfig = App.alertDialogDangerConfig;
                                break;
                            }
                        case ("1"):
                            {
                                message = resmgr.GetString("ApproveSuccess", ci);
                                alertConfig = App.alertDialogSuccessConfig;
                                break;
                            }
                        case ("2"):
                            {
                                message = resmgr.GetString("NotificationMail", ci);
                                alertConfig = App.alertDialogWarningConfig;
                                break;
                            }
                        case ("3"):
                            {
                                message = resmgr.GetString("ApproveFail", ci);
                                alertConfig = App.alertDialogWarningConfig;
                                break;
                            }
                        default:
                            {
                                message = data.ToString();
                                alertConfig = App.alertDialogWarningConfig;
                                break;
                            }
                    }

                    // _IsSupportXF_Ios is checked first. Only the MaterialDialog branch uses
                    // alertConfig, so the other two dialogs ignore the danger and success styling.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: alertConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                    // Only success pops the navigation stack; on every other code the user stays
                    // on the detail page.
                    if (data.ToString() == "1") { await Shell.Current.Navigation.PopToRootAsync(); }
                }
            }
            catch (Exception ex) { UserDialogs.Instance.HideLoading(); }
        }
    }
}
