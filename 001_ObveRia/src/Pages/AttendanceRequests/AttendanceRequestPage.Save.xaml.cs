/*
 * Handles the save tap on the attendance request page. It validates the form, builds a JSON
 * payload from the page controls and the view model, and posts it to one of two shared API actions
 * chosen by the selected segment. It then shows the server's outcome in a status popup. Validation
 * failures show an alert and return early. After the save icon is disabled, each exit path
 * re-enables it, including the catch block, so a second tap cannot start a parallel save while a
 * request is pending. A successful save pops the shell back to its root page.
 */
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using ObveRia.Services;
using ObveRia.Util;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Resources;
using System.Runtime;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using ObveRia.Pages.StatusPopUp;
using System.Linq;
using Telerik.XamarinForms.Input;
using Newtonsoft.Json;
using Telerik.XamarinForms.DataControls.ListView;
using Plugin.Connectivity;
using XF.Material.Forms.UI.Dialogs.Configurations;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.AttendanceRequests
{
    public partial class AttendanceRequestPage : ContentPage
    {
        /// <summary>
        /// Being async void, this handler has no caller that could observe a failure, so the whole
        /// body sits in a try whose catch restores the controls instead of letting the exception
        /// escape.
        /// </summary>
        private async void SaveIcon_Tapped(object sender, EventArgs e)
        {
            try
            {
                // These two checks run only in supervisor mode, before the save icon is disabled.
                // Their early returns therefore leave the controls as they were.
                if (supervisorCheck.IsChecked == true)
                {
                    // An empty token list means no employee has been picked yet.
                    if (EmployeeListView.Tokens.Count == 0)
                    {

                        string title = resmgr.GetString("saveAttendanceReq", ci);
                        string alertOkText = resmgr.GetString("selectEmp", ci);
                        // Every alert in this handler uses the same three-way choice. The Acr
                        // dialog is used when _IsSupportXF_Ios is set. Otherwise the Material
                        // dialog with the shared warning configuration is used when _IsSupportXF
                        // is set or the platform is iOS. In all other cases the built-in page
                        // DisplayAlert is used.
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(alertOkText, title, "OK");
                        }
                        else
                        {
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                MaterialAlertDialogConfiguration alertDialogWarningConfig = App.alertDialogWarningConfig;
                                await MaterialDialog.Instance.AlertAsync(message: alertOkText, title: title, acceptButtonText: "Ok", configuration: alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(title, alertOkText, "OK");


                            }


                        }
                        return;
                    }

                    // A shift must be chosen only when RestrictedSelectShift is "0". Any other
                    // value skips this check, and no ShiftID is sent later.
                    if (RestrictedSelectShift == "0" && objSelectedShift == null)
                    {
                        string title = resmgr.GetString("Please select the shift", ci);
                        string alertOkText = resmgr.GetString("Please select the employee shift", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(alertOkText, title, "OK");
                        }
                        else
                        {
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                MaterialAlertDialogConfiguration alertDialogWarningConfig = App.alertDialogWarningConfig;
                                await MaterialDialog.Instance.AlertAsync(message: alertOkText, title: title, acceptButtonText: "Ok", configuration: alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(title, alertOkText, "OK");


                            }


                        }
                        return;
                    }
                }

                string ReasonMsg = string.Empty;

                JObject param = new JObject();
                Dictionary<string, string> track = new Dictionary<string, string>();
                track.Add("currentMenu", "Attendance Request");

                // The icon is disabled before any awaited work so repeated taps are ignored. Each
                // return below this point re-enables it together with the delete icon and the
                // page.
                saveIcon.IsEnabled = false;
                // Segment 4 is the only attendance type that requires a location.
                if (segControl.SelectedSegment == 4 && string.IsNullOrEmpty(txtLocation.Text))
                {
                    LocationMsg = resmgr.GetString("FillLocation", ci);
                    string title = resmgr.GetString("Attendance Request", ci);
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(LocationMsg, title, "OK");
                    }
                    else
                    {
                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            MaterialAlertDialogConfiguration alertDialogWarningConfig = App.alertDialogWarningConfig;
                            await MaterialDialog.Instance.AlertAsync(message: LocationMsg, title: title, acceptButtonText: "Ok", configuration: alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(title, LocationMsg, "OK");


                        }


                    }
                    saveIcon.IsEnabled = true;
                    deleteIcon.IsEnabled = true;
                    attendanceRequestPage.IsEnabled = true;
                    return;
                }

                // The reason is checked only when ReasonMandatory is "1". Whitespace-only text
                // such as "   " counts as empty.
                if (ReasonMandatory == "1")
                {
                    if (string.IsNullOrEmpty(txtReason.Text) || string.IsNullOrWhiteSpace(txtReason.Text))
                    {
                        ReasonMsg = resmgr.GetString("FillReason", ci);
                        string title = resmgr.GetString("Attendance Request", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(ReasonMsg, title, "OK");
                        }
                        else
                        {
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                MaterialAlertDialogConfiguration alertDialogWarningConfig = App.alertDialogWarningConfig;
                                await MaterialDialog.Instance.AlertAsync(message: ReasonMsg, title: title, acceptButtonText: "Ok", configuration: alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(title, ReasonMsg, "OK");


                            }


                        }
                        saveIcon.IsEnabled = true;
                        deleteIcon.IsEnabled = true;
                        attendanceRequestPage.IsEnabled = true;
                        return;
                    }
                }

                 // The loading overlay shown below stays up through the HTTP call and is hidden
                 // either after the result popup is pushed or in the catch block.
                 loadingMessage = resmgr.GetString("Saving", ci);
                 string titleMessage = resmgr.GetString("saveAttendanceReq", ci);
                param.Add("AttendanceRequestIDval", null);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                param.Add("AttendanceFromDate", dtpFrom.Date.ToString("yyyy-MM-dd"));
                param.Add("AttendanceToDate", dtpTo.Date.ToString("yyyy-MM-dd"));
                param.Add("AttendanceType", segControl.SelectedSegment);
                param.Add("Location", txtLocation.Text);
                param.Add("Reason", txtReason.Text);
                // new DateTime() is midnight of year 1, so adding the shift TimeSpan yields a time
                // of day only. For example, 14:30 formats as "02:30 PM", and the date part is
                // dropped.
                param.Add("RequestFrom", new DateTime().Add(AttendanceReqViewModel.CurrentShiftTime).ToString("hh:mm tt"));
                param.Add("RequestType", 0);
                param.Add("ApproveFrom", "0");
                param.Add("ApproveTo", "0");
                param.Add("RequestTo", "");
                param.Add("ApproveReason", "");
                param.Add("Status", "");
                param.Add("IsApprove", 0);
                param.Add("time", "");
                param.Add("EmployeeId", AttendanceReqViewModel.employeeID);
                param.Add("LanguageStatus", App.LanguageStatus);
                param.Add("LabelIDVal", LabelPopup.SelectedLabel.LabelId);
                // ShiftID is added only under the same condition the supervisor check enforces. In
                // every other case the key is left out of the payload entirely.
                if (RestrictedSelectShift == "0" && objSelectedShift != null)
                {
                    param.Add("ShiftID", objSelectedShift.ShiftID);
                } 

                // Segments 0 to 2 go to SaveAttendanceRequest, and every other segment, including
                // the location-based segment 4, goes to SaveAttendanceByDateRage. Both results
                // land in save_att_request for parsing below.
                if (segControl.SelectedSegment == 0 || segControl.SelectedSegment == 1 || segControl.SelectedSegment == 2)
                {
                    string rs = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceRequest", "SaveAttendanceRequest", param, true, track);
                    save_att_request = rs;
                }
                else
                {
                    string rs = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceRequest", "SaveAttendanceByDateRage", param, true, track);
                    save_att_request = rs;
                }

                var json = JObject.Parse(save_att_request);//2.Set JSON
                var data = json.GetValue("data");//3.Set the value of Response Member
                // ToLower is needed because a JSON boolean renders as "True" or "False" through
                // ToString. Lowercasing lets the "true" and "false" cases match, while numeric
                // codes such as 5 or 2 compare as text.
                switch (data.ToString().ToLower())//4.Select and execute validation one by one
                {
                    case "5":
                       message = resmgr.GetString("LockRequestDate", ci);
                        break;
                    case "2":
                       message = resmgr.GetString("NotificationMail", ci);
                        break;
                    case "true":
                       message = resmgr.GetString("SaveSuccess", ci);
                        break;
                    case "false":
                       message = resmgr.GetString("SaveFail", ci);
                        break;
                    // Any other value, such as a server error text, is shown to the user
                    // unchanged.
                    default:
                       message = data.ToString();
                        break;
                }

                // The popup is pushed before the loading overlay is hidden, so the overlay covers
                // the gap between the response and the popup appearing.
                await PopupNavigation.Instance.PushAsync(new StatusPopUpPage(titleMessage, message, "OK"));
                UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;

                // Navigation back to the root depends on the resolved message text containing
                // "Success". The decision therefore rests on the resource string returned for the
                // "true" case, not on the raw response value.
                if (message.Contains("Success"))
                {
                    await Shell.Current.Navigation.PopToRootAsync(true);
                }
            }
            catch (Exception)
            {
                // Any failure here, whether from the HTTP call, JSON parsing or a missing "data"
                // member, is swallowed silently. The catch only hides the overlay and re-enables
                // the controls, with no message to the user.
                UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                attendanceRequestPage.IsEnabled = true;
            }

            // This line runs after both normal completion and the catch block, but it is skipped
            // by the validation returns above, which restore the page themselves where needed.
            attendanceRequestPage.IsEnabled = true;
        }
    }
}
