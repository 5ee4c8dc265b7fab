/*
 * Rejects an attendance request once the user confirms it. The code builds a JSON payload from the
 * request in par_request and from the page's checkboxes, time picker and remark fields, then posts
 * it to the SaveAttendanceApprove endpoint behind a loading mask. The reply's "data" value chooses
 * a localized message and a dialog style. The message is shown through one of three alert routes,
 * chosen by platform flags. Any exception only hides the loading mask.
 */
using Acr.UserDialogs;
using ObveRia.Models;
using ObveRia.Resources;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class AttendanceApproveDetailPage : ContentPage
    {
        /// <summary>
        /// This async void handler only awaits OnRejectClick, whose own try/catch handles failures.
        /// </summary>
        private async void btnReject_Clicked(object sender, EventArgs e) => await OnRejectClick();

        private async Task OnRejectClick()
        {
            try
            {
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Reject", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
                // DisplayAlert returns true only when the Reject button is tapped, so Cancel skips
                // the whole save.
                if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                {
                    loadingStatus = resmgr.GetString("Rejecting", ci);
                    titleMessage = resmgr.GetString("AttendanceReject", ci);

                    UserDialogs.Instance.ShowLoading(loadingStatus, MaskType.Black);

                    #region Save_Attendance_Approve

                    // The checkboxes are tested in a fixed order and each checked one overwrites
                    // the value, so the last checked box wins. For example, with In time and On
                    // duty both checked, the result is 3. With none checked it stays 1, the same
                    // value as Out time.
                    int AttendanceType = 1;
                    if (checkboxInTime.IsChecked == true)
                    {
                        AttendanceType = 0;
                    }

                    if (checkboxOutTime.IsChecked == true)
                    {
                        AttendanceType = 1;
                    }

                    if (checkboxFerryLate.IsChecked == true)
                    {
                        AttendanceType = 2;
                    }

                    if (checkboxOnDuty.IsChecked == true)
                    {
                        AttendanceType = 3;
                    }

                    //travel request
                    if (checkboxTravelRequest.IsChecked == true)
                    {
                        AttendanceType = 4;
                    }

                    if (checkboxOffDay.IsChecked == true)
                    {
                        AttendanceType = 5;
                    }

                    //WHP
                    if (checkboxWHPDay.IsChecked == true)
                    {
                        AttendanceType = 6;
                    }

                    Dictionary<string, string> currentMenu = new Dictionary<string, string>();
                    currentMenu.Add("currentMenu", "Attendance Approve");

                    JObject jsonparameter = new JObject();
                    jsonparameter.Add("AttendanceRequestIDval", par_request.AttendanceRequestIDval);
                    jsonparameter.Add("StatusDisplayColor", par_request.StatusDisplayColor);
                    // Status and RequestType are always sent as "0" and IsApprove as "2", whatever
                    // par_request holds.
                    jsonparameter.Add("Status", "0");
                    jsonparameter.Add("RequestType", "0");
                    jsonparameter.Add("Reason", par_request.Reason);
                    jsonparameter.Add("IsApprove", "2");
                    jsonparameter.Add("EnrollNumber", par_request.EnrollNumber);
                    jsonparameter.Add("AttendanceType", AttendanceType);
                    // Only the time-of-day part of RequestFrom is kept, so a request starting at
                    // 08:30 on any day sends "08:30:00".
                    jsonparameter.Add("ApproveFrom", Convert.ToDateTime(par_request.RequestFrom).TimeOfDay.ToString());
                    jsonparameter.Add("LanguageStatus", App.LanguageStatus);
                    jsonparameter.Add("LabelIDVal", LabelPopup.SelectedLabel.LabelId);


                    DateTime date = new DatePicker().Date;
                    DateTime dateTime = date.Add(tpRequestFrom.Time);

                    if (AttendanceRequestSetting == "0")
                    {
                        // When the setting is "0", ApproveFromTime is still sent, as a JSON null.
                        jsonparameter.Add("ApproveFromTime", null);
                    }
                    else
                    {
                        jsonparameter.Add("ApproveFromTime", String.Format(@"{0: HH:mm:ss}", dateTime));
                    }

                    // ShiftID is sent only when RestrictedSelectShift is "0"; otherwise the key is
                    // left out. A shift picked on the page takes precedence over the request's own
                    // shift.
                    if (RestrictedSelectShift == "0")
                    {
                        if (objSelectedShift != null)
                        {
                            jsonparameter.Add("ShiftID", objSelectedShift.ShiftID);
                        }
                        else
                        {
                            jsonparameter.Add("ShiftID", par_request.ShiftID);
                        }
                    }

                    string Remark = "";
                    // The remark comes from the approver field when the logged-in user is the
                    // listed approver, compared as strings. Otherwise it comes from the general
                    // remark box.
                    if (LoginUserId == lstEmpApprover.ApproverID.ToString())
                    {
                        Remark = txtReasonApprove.Text;
                    }
                    else
                    {
                        Remark = txtRemark.Text;
                    }

                    // A null or empty remark is sent as "", so ApproveReason is always present.
                    if (!String.IsNullOrEmpty(Remark))
                    {
                        jsonparameter.Add("ApproveReason", Remark);
                    }
                    else
                    {
                        jsonparameter.Add("ApproveReason", "");
                    }

                    string apiResponseText = await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "SaveAttendanceApprove", jsonparameter, true, currentMenu);
                    // The mask is hidden here on the normal path. If the post or the parse throws,
                    // the catch hides it instead.
                    UserDialogs.Instance.HideLoading();

                    var tes = JObject.Parse(apiResponseText);

                    var result = tes.GetValue("data");

                    dynamic alertSt;

                    // Codes "0" and "3" both show RejectFail but with different dialog styles. "2"
                    // shows NotificationMail. Any other value is shown as the message text itself.
                    switch (result.ToString())
                    {
                        case "0":
                            message = resmgr.GetString("RejectFail", ci);
                            alertSt = App.alertDialogDangerConfig;
                            break;

                        case "1":
                            message = resmgr.GetString("RejectSuccess", ci);
                            alertSt = App.alertDialogSuccessConfig;
                            break;

                        case "2":
                            message = resmgr.GetString("NotificationMail", ci);
                            alertSt = App.alertDialogWarningConfig;
                            break;

                        case "3":
                            message = resmgr.GetString("RejectFail", ci);
                            alertSt = App.alertDialogWarningConfig;

                            break;

                        default:
                            message = result.ToString();
                            alertSt = App.alertDialogWarningConfig;

                            break;
                    }

                    // Only the Material dialog path uses alertSt. The Acr and built-in alerts show
                    // the same text with no styling.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else
                    {
                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance
                              .AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: alertSt);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }
                    }

                    // Only a "1" result leaves the page by popping to the root. Every other result
                    // keeps the page open.
                    if (result.ToString() == "1")
                    {
                        await Shell.Current.Navigation.PopToRootAsync();
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
                // The exception is swallowed, so the user sees no error message beyond the mask
                // closing.
                UserDialogs.Instance.HideLoading();
            }
        }

    }
}
