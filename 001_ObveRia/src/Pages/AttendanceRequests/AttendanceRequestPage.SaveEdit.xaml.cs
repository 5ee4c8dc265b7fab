/*
 * Saves edits to an existing attendance request. It first checks the form: a location is required
 * when segment 4 is selected, and a reason is required when ReasonMandatory is "1". If the checks
 * pass, it builds a JSON payload from the page controls and the view model, posts it to the shared
 * UpdateAttendanceRequest endpoint, and turns the reply's "data" value into a localized alert.
 * Only a "true" reply returns the user to the root page. The whole page is disabled while this
 * runs and is re-enabled before each return shown.
 */
using Acr.UserDialogs;

using ObveRia.Helpers;
using ObveRia.Services;
using ObveRia.Util;
using ObveRia.ViewModels;
using Mapsui.Utilities;
using Newtonsoft.Json.Linq;
using System;

using System.Collections.Generic;
using System.Linq.Expressions;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceRequests
{
    public partial class AttendanceRequestPage : ContentPage
    {

        /// <summary>
        /// Every alert below picks one of three dialog systems in the same order: Acr UserDialogs
        /// when App._IsSupportXF_Ios is set, otherwise the Material dialog when _IsSupportXF is set
        /// or the platform is iOS, otherwise the page's own DisplayAlert. DisplayAlert takes the
        /// title first and the message second.
        /// </summary>
        private async void OnSaveData(object sender, EventArgs e)
        {
            // #1656
            attendanceRequestPage.IsEnabled = false;
            try
            {
                String message = string.Empty;
                String strResult = String.Empty;
                // Each field is added once with JObject.Add, which throws if a key is repeated, so
                // every key here must stay unique.
                JObject jsObjParameters = new JObject();

                // This header is sent with the POST so the API can tell which menu the call came
                // from.
                Dictionary<String, String> pDictHeader = new Dictionary<String, String>() { { "currentMenu", "Attendance Request" } };

                // The edit icon is turned off for the whole save; each exit path below turns it
                // back on.
                editIcon.IsEnabled = false;
                // Segment 4 is the only attendance type that needs a location; an empty or null
                // location stops the save before anything is sent.
                if (segControl.SelectedSegment == 4 && string.IsNullOrEmpty(txtLocation.Text))
                {
                    LocationMsg = resmgr.GetString("FillLocation", ci);
                    titleMessage = resmgr.GetString("Attendance Request", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(LocationMsg, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(LocationMsg, titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, LocationMsg, "OK");
                    }
                    // The icons and the page are re-enabled before returning so the user can
                    // correct the field and save again.
                    saveIcon.IsEnabled = true;
                    deleteIcon.IsEnabled = true;
                    editIcon.IsEnabled = true;
                    // #1656
                    attendanceRequestPage.IsEnabled = true;
                    return;
                }
                else if (ReasonMandatory == "1" && (string.IsNullOrEmpty(txtReason.Text) || string.IsNullOrWhiteSpace(txtReason.Text)))
                {
                    message = resmgr.GetString("FillReason", ci);
                    String reasonTitle = resmgr.GetString("Attendance Request", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, reasonTitle, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, reasonTitle, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(reasonTitle, message, "OK");
                    }
                    saveIcon.IsEnabled = true;
                    deleteIcon.IsEnabled = true;
                    editIcon.IsEnabled = true;
                    // #1656
                    attendanceRequestPage.IsEnabled = true;
                    return;
                }
                // The loading overlay stays up through the request and the result alert, and is
                // hidden only after the user dismisses that alert.
                loadingMessage = resmgr.GetString("Updating", ci);
                titleMessage = resmgr.GetString("Update AttendanceReq", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                jsObjParameters.Add("AttendanceRequestIDval", current_processing_request.AttendanceRequestIDval);
                jsObjParameters.Add("AttendanceFromDate", dtpFrom.Date.ToString("yyyy-MM-dd"));
                jsObjParameters.Add("AttendanceToDate", dtpTo.Date.ToString("yyyy-MM-dd"));
                // The selected segment index is sent as an integer and is the same value the
                // location check above compares with 4.
                jsObjParameters.Add("AttendanceType", segControl.SelectedSegment);
                jsObjParameters.Add("Location", txtLocation.Text);
                jsObjParameters.Add("Reason", txtReason.Text);
                // Turns the shift TimeSpan into a 12-hour clock string by adding it to
                // DateTime.MinValue. For example, 13:30 becomes "01:30 PM", with the AM/PM
                // designator taken from the current culture. A negative span makes Add throw, and
                // that is handled by the catch block.
                jsObjParameters.Add("RequestFrom", DateTime.MinValue.Add(AttendanceReqViewModel.CurrentShiftTime).ToString("hh:mm tt"));
                jsObjParameters.Add("RequestType", 0);
                jsObjParameters.Add("EmployeeId", AttendanceReqViewModel.employeeID);
                jsObjParameters.Add("LanguageStatus", App.LanguageStatus);
                jsObjParameters.Add("LabelIDVal", LabelPopup.SelectedLabel.LabelId);

                // ShiftID is only in the payload when shift selection is not restricted and a
                // shift has been picked; in every other case the key is left out entirely.
                if (RestrictedSelectShift == "0" && objSelectedShift != null)
                    jsObjParameters.Add("ShiftID", objSelectedShift.ShiftID);

                // The true argument and the header dictionary are passed to the shared helper; the
                // reply is expected to be a JSON object text.
                strResult = await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceRequest", "UpdateAttendanceRequest", jsObjParameters, true, pDictHeader);
                // A reply that is not JSON makes Parse throw, and a reply with no "data" key
                // leaves data null, so the ToString below throws. Both cases end in the catch
                // block's failure alert.
                JObject jsResult = JObject.Parse(strResult);
                var data = jsResult.GetValue("data");
                // Lowercasing lets a JSON boolean, which Newtonsoft prints as "True" or "False",
                // match the "true" and "false" cases. The numeric codes 2 and 5 pick their own
                // messages, and any other value is shown to the user as raw text.
                switch (data.ToString().ToLower())
                {
                    case "2":
                        this.message = resmgr.GetString("NotificationMail", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(this.message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(this.message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, this.message, "OK");
                        }
                        break;
                    case "5":
                        this.message = resmgr.GetString("LockRequestDate", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(this.message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(this.message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, this.message, "OK");
                        }
                        break;
                    case "true":
                        this.message = resmgr.GetString("UpdateSuccess", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(this.message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            // Success uses the success dialog style, failure uses the danger
                            // style, and every other outcome uses the warning style.
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(this.message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, this.message, "OK");
                        }
                        break;
                    case "false":
                        this.message = resmgr.GetString("UpdateFail", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(this.message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(this.message, titleMessage, "Ok", App.alertDialogDangerConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, this.message, "OK");
                        }
                        break;
                    default:
                        // An unrecognized reply is displayed exactly as the server sent it, with
                        // no localization.
                        this.message = data.ToString();
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(this.message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(this.message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, this.message, "OK");
                        }
                        break;
                }
                UserDialogs.Instance.HideLoading();
                // The save icon is not touched here, unlike in the validation paths.
                editIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;

                // The comparison is repeated so that navigation happens only after the result
                // alert has been dismissed and only for a successful update.
                if (data.ToString().ToLower().Equals("true"))
                {
                    await Shell.Current.Navigation.PopToRootAsync(true);
                }
            }
            catch (Exception)
            {
                // The title is set again here because the exception may be thrown before the
                // update title was assigned, for example while validating.
                UserDialogs.Instance.HideLoading();
                this.message = resmgr.GetString("UpdateFail", ci);
                titleMessage = resmgr.GetString("Update AttendanceReq", ci);
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(this.message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(this.message, titleMessage, "Ok", App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, this.message, "OK");
                }
                // The icons and the page are restored so the user can retry after a failed
                // request.
                editIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                // #1656
                attendanceRequestPage.IsEnabled = true;
            }
            // #1656
            attendanceRequestPage.IsEnabled = true;
        }
    }
}
