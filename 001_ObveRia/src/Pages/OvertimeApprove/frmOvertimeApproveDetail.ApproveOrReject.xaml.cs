/*
 * Approves or rejects an overtime request from the detail page, depending on which button was
 * pressed. The button's CommandParameter ("1" means approve, anything else reject) chooses the
 * localized confirmation texts, the IsApprove/Status values sent and the result messages. After
 * the user confirms, it builds a JSON body from the page's pickers, fields and selected label and
 * posts it to the shared API's OTApprove/SaveOTApprove endpoint. It then maps the response's
 * "data" value to a message and dialog style, and pops to the root page on "1". The page is
 * disabled while the request runs and re-enabled after the try/catch.
 */
using Acr.UserDialogs;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

using ObveRia.Util;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApproveDetail : ContentPage
    {
        /// <summary>
        /// Being async void, nothing can await or catch this handler, so the try/catch below is the
        /// only handling for failures in the cast, the request or the dialogs.
        /// </summary>
        private async void BtnSave_OnClicked(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;

                // A null CommandParameter throws here and lands in the catch, which shows the
                // generic error dialog.
                string _processType = btn.CommandParameter.ToString();

                // These texts are stored in page members rather than locals, and the confirmation
                // and loading overlay below read them.
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                No = resmgr.GetString("Cancel", ci);

                if (_processType.Equals("1"))
                {
                    ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                    loadingMessage = resmgr.GetString("Confirming", ci);
                    Yes = resmgr.GetString("Approve", ci);
                }
                else
                {
                    ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
                    loadingMessage = resmgr.GetString("Rejecting", ci);
                    Yes = resmgr.GetString("Reject", ci);
                }

                // DisplayAlert returns true only for the Yes button; cancelling returns before
                // anything is disabled, shown or sent.
                if (!await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No)) { return; }

                DateTime _otRequestDateFrom = dtpOvertime.Date;
                _otRequestDateFrom.Add(tpRequestFrom.Time);

                DateTime _otRequestDateTo = dtpOvertime.Date;
                _otRequestDateTo.Add(tpRequestTo.Time);

                JObject jsonObject = new JObject();
                // The loading overlay is hidden on the success path before the result dialog, in
                // the catch, and once more after the try/catch.
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

                // The whole page and the pressed button stay disabled until the result dialog has
                // been dismissed, so further taps have no effect while the request is running.
                IsEnabled = false;
                btn.IsEnabled = false;

                string jRes = "";

                Dictionary<String, String> header = new Dictionary<String, String>();
                // This dictionary is passed to HttpPostSharedApi with the body, tagging the call
                // with the "OT Approve" menu name.
                header.Add("currentMenu", "OT Approve");

                jsonObject.Add("AttendanceRequestIDval", current_processing_request.AttendanceRequestIDval);
                jsonObject.Add("ApproveFrom", tpRequestFrom.Time);
                jsonObject.Add("ApproveTo", tpRequestTo.Time);
                // OtFromDate and OtToDate both take the same picker date, while ApproveFrom and
                // ApproveTo carry the picker times as TimeSpans.
                jsonObject.Add("OtFromDate", dtpOvertime.Date);
                jsonObject.Add("OtToDate", dtpOvertime.Date);
                jsonObject.Add("RequestType", "1");
                jsonObject.Add("AttendanceType", _attendancetype);
                jsonObject.Add("EnrollNumber", _enrollNumber);
                jsonObject.Add("EmployeeName", _employeeName);
                jsonObject.Add("isFromTimeClicked", isFromTimeClicked);
                jsonObject.Add("isToTimeClicked", isToTimeClicked);
                // If no label has been selected, SelectedLabel can be null and this throws into
                // the catch.
                jsonObject.Add("OtLabelID", LabelPopup.SelectedLabel.LabelId);

                // ApproveType is only included in the body when the app-wide _OtApproveType is
                // "1".
                if (App._OtApproveType == "1")
                {
                    jsonObject.Add("ApproveType", approveType);
                }

                // IsApprove is sent as a number (1 approve, 2 reject), while Status is sent as a
                // string ("1" or "0").
                if (_processType.Equals("1"))
                {
                    jsonObject.Add("IsApprove", 1);
                    jsonObject.Add("Status", "1");
                }
                else
                {
                    jsonObject.Add("IsApprove", 2);
                    jsonObject.Add("Status", "0");
                }
                
                // An empty reason box sends "" so the ApproveReason key is always present.
                if (txtApproveReason.Text != null)
                {
                    jsonObject.Add("ApproveReason", txtApproveReason.Text);
                }
                else
                {
                    jsonObject.Add("ApproveReason", "");
                }

                jRes = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "SaveOTApprove", jsonObject, true, header);

                // A non-JSON reply makes Parse throw, and a reply without "data" leaves json null
                // so the following ToString throws; both end in the catch.
                JToken json = JObject.Parse(jRes).GetValue("data");

                // Warning is the default style and is kept when an unknown code falls through to
                // the default case, which shows the raw data text as the message.
                var AlertDialogConfig = App.alertDialogWarningConfig;
                if (_processType.Equals("1"))
                {
                    // "0" and "3" both map to the fail text with the danger style, "1" to success,
                    // and "2" to the notification-mail warning; for example, a data value of 1 on
                    // approve shows ApproveSuccess styled as success.
                    switch (json.ToString())
                    {
                        case "0":
                            message = resmgr.GetString("ApproveFail", ci);
                            AlertDialogConfig = App.alertDialogDangerConfig;
                            break;
                        case "1":
                            message = resmgr.GetString("ApproveSuccess", ci);
                            AlertDialogConfig = App.alertDialogSuccessConfig;
                            break;
                        case "2":
                            message = resmgr.GetString("NotificationMail", ci);
                            AlertDialogConfig = App.alertDialogWarningConfig;
                            break;
                        case "3":
                            message = resmgr.GetString("ApproveFail", ci);
                            AlertDialogConfig = App.alertDialogDangerConfig;
                            break;
                        default:
                            message = json.ToString();
                            break;
                    }
                }
                else
                {
                    switch (json.ToString())
                    {
                        case "0":
                            message = resmgr.GetString("RejectFail", ci);
                            AlertDialogConfig = App.alertDialogDangerConfig;
                            break;
                        case "1":
                            message = resmgr.GetString("RejectSuccess", ci);
                            AlertDialogConfig = App.alertDialogSuccessConfig;
                            break;
                        case "2":
                            message = resmgr.GetString("NotificationMail", ci);
                            AlertDialogConfig = App.alertDialogWarningConfig;
                            break;
                        case "3":
                            message = resmgr.GetString("RejectFail", ci);
                            AlertDialogConfig = App.alertDialogDangerConfig;
                            break;
                        default:
                            message = json.ToString();
                            break;
                    }
                }

                UserDialogs.Instance.HideLoading();

                // MaterialDialog is used when _IsSupportXF is set, or on iOS when _IsSupportXF_Ios
                // is not; otherwise the built-in DisplayAlert is used, which does not take the
                // style config.
                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    if (_processType.Equals("1"))
                    {
                        titleMessage = resmgr.GetString("OvertimeApprove", ci);
                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", AlertDialogConfig);
                    }
                    else
                    {
                        titleMessage = resmgr.GetString("OvertimeReject", ci);
                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", AlertDialogConfig);
                    }
                }
                else
                {
                    if (_processType.Equals("1"))
                    {
                        titleMessage = resmgr.GetString("OvertimeApprove", ci);
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                    else
                    {
                        titleMessage = resmgr.GetString("OvertimeReject", ci);
                        await DisplayAlert(titleMessage, message, "OK");
                    }

                }

                // Only a "1" result leaves the page; any other code keeps it open so the request
                // can be tried again.
                if (json.ToString() == "1")
                {
                    await Xamarin.Forms.Shell.Current.Navigation.PopToRootAsync();
                }

                // Both action buttons are re-enabled whichever one was pressed, while the page
                // itself is re-enabled after the try/catch.
                btn.IsEnabled = true;
                BtnApprove.IsEnabled = true;
                BtnReject.IsEnabled = true;
            }
            catch (Exception)
            {
                IsEnabled = true;
                // The pattern match re-enables the sender only if it really is a Button, since a
                // failed cast may be the reason the catch is running.
                if (sender is Button pressed) { pressed.IsEnabled = true; }
                UserDialogs.Instance.HideLoading();

                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    await MaterialDialog.Instance.AlertAsync("Something Went Wrong!!", "OverTime Approve", "Ok", App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert("OverTime Approve", "Something Went Wrong!!", "OK");
                }
            }
            // This reset runs after both the normal path and a caught failure, but not after the
            // early return on cancel.
            UserDialogs.Instance.HideLoading();
            IsEnabled = true;
        }
    }
}
