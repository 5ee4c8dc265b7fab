/*
 * Saves edits to an existing leave request and handles a few controls on the same page. The update
 * handler first checks that a leave type is chosen and, when required, that a reason is filled in.
 * It then builds a JSON parameter object from the date pickers, the selected leave, the segment
 * control and the reason text. For leave types that need attachments, it uploads up to three
 * picked files and adds their names to the object. It posts the update to the shared API and shows
 * the server's message, styled by a color code. The other handlers reset a selection flag when the
 * page disappears, pop back to the root page, and keep the morning checkbox exclusive of the
 * evening and full-day options.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Dynamic;
using Acr.UserDialogs;
using System.Net.Http;
using ObveRia.Models.Local;
using ObveRia.Util;
using Plugin.Connectivity;
using System.Resources;
using static XF.Material.Forms.Models.MaterialSnackbarResult;
using ImageCircle.Forms.Plugin.Abstractions;
using System.Linq;
using XF.Material.Forms.UI.Dialogs.Configurations;
using XF.Material.Forms.UI.Dialogs;
using Plugin.LocalNotification;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Plugin.Media.Abstractions;
using Plugin.LocalNotification.EventArgs;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        /// <summary>
        /// The page and the update button are disabled while this runs. Every early return turns
        /// them back on itself, because those returns skip the re-enable step at the end of the
        /// method.
        /// </summary>
        async void btnUpdateClicked(System.Object sender, System.EventArgs e)
        {
            // The title is read from the resource manager for culture ci. A successful server
            // reply replaces it with a different title before the result dialog is shown.
            titleMessage = resmgr.GetString("Leave Request", ci);
            leaveRequestPage.IsEnabled = false;
            try
            {
                String strUploadjson = "";
                String API_Url, _response;

                btnUpdate.IsEnabled = false;

                // The picker's placeholder text is still showing, which means no leave type was
                // chosen.
                if (txtSelectLeave.Text == "Select Leave Name")
                {
                    
                    // If the XF-support flag is set or the platform is iOS, a Material dialog with
                    // the warning style is used; otherwise the built-in page alert is shown.
                    if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync("Please select the Leave Type.", titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, "Please select the Leave Type.", "OK");
                    }
                    btnUpdate.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    leaveRequestPage.IsEnabled = true;
                    return;
                }

                // ReasonMandatory is held as a string, so only the exact value "1" makes the
                // reason required.
                if (this.ReasonMandatory == "1")
                {
                    // IsNullOrWhiteSpace already covers null and empty text, so a reason made only
                    // of spaces is rejected too.
                    if (string.IsNullOrEmpty(txtReason.Text) || string.IsNullOrWhiteSpace(txtReason.Text))
                    {
                        string Message = resmgr.GetString("FillReason", ci);
                        // There are three dialog paths. Because && binds tighter than ||, the
                        // Material condition below reads as _IsSupportXF || (iOS &&
                        // !_IsSupportXF_Ios).
                        if (App._IsSupportXF_Ios)
                        {

                            await UserDialogs.Instance.AlertAsync(Message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                        {
                            await MaterialDialog.Instance.AlertAsync(Message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {

                            await DisplayAlert(titleMessage, Message, "OK");
                        }
                        btnUpdate.IsEnabled = true;
                        btnDelete.IsEnabled = true;
                        leaveRequestPage.IsEnabled = true;
                        return;
                    }
                }

                // The loading overlay appears only after both validations pass. The early returns
                // above therefore do not need to hide it, while every later return and the catch
                // block do.
                loadingMessage = resmgr.GetString("Updating", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

                JObject _par = new JObject();
                // The dates are sent as yyyy-MM-dd strings, so any time-of-day part of the pickers
                // is dropped.
                _par.Add("FromDate", dtpFrom.Date.ToString("yyyy-MM-dd"));
                _par.Add("ToDate", dtpTo.Date.ToString("yyyy-MM-dd"));
                _par.Add("LeaveID", CurrentLeaveID);
                _par.Add("LeaveRequestIdval", objSelectedLeaveRequest.LeaveRequestIdval);
                _par.Add("LeaveType", SegControl.SelectedSegment.ToString());
                _par.Add("NeedAttFile", NeedAttachFile);
                _par.Add("Remark", txtReason.Text);
                _par.Add("EmployeeId", LeaveRequestViewModel.employeeID);
                // An empty or null label ID is sent as a JSON null rather than as an empty string.
                _par.Add("LabelID", string.IsNullOrEmpty(leaveLabelID) ? null : leaveLabelID);

                // The count of days includes both ends. Two dates two days apart give TotalDays 2,
                // which counts as 3 days; the same date on both pickers counts as 1.
                TimeSpan timespan = dtpTo.Date - dtpFrom.Date;
                double _deductTotalDays = timespan.TotalDays + 1;

                    // A NeedAttachFile value of 1 makes attachments apply to this request. Any
                    // other value sends an empty AttachFileName.
                    if (NeedAttachFile == 1)
                    {
                    // When the counted days reach AttachStartCount, an attachment is required.
                    // Below that threshold, attachments are optional but are still uploaded if
                    // picked.
                    if (_deductTotalDays >= AttachStartCount)
                    {
                        #region Check Attachment Must Be Fill -> Upload Attachment
                        // All six slots being null, the three file paths and the three base64
                        // images, means the user picked nothing.
                        if(filepath_testimonial1 == null && filepath_testimonial2 == null && filepath_testimonial3 == null 
                            && base64_testimonial1 == null && base64_testimonial2 == null && base64_testimonial3 == null)
                        {
                            
                            Message = resmgr.GetString("WithoutAttachFile", ci);
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                            {
                                await MaterialDialog.Instance.AlertAsync(Message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, Message, "OK");
                            }

                            // This hides the overlay shown before the JSON object was built.
                            UserDialogs.Instance.HideLoading();
                            btnUpdate.IsEnabled = true;
                            leaveRequestPage.IsEnabled = true;
                            return;
                        }
                        // save attachment start
                        str_uploadjson = "";
                        // Each of the three slots is checked in turn. A file path takes precedence
                        // over a base64 image in the same slot, and a slot with neither is
                        // skipped.
                        for (int i = 0; i < 3; i++)
                        {
                            // The extension stays empty for file-path uploads. Base64 uploads pass
                            // the base64Extension field instead.
                            String str_Extension = "";

                            if (arr_filepath_testimonial[i] != null)
                            {
                                API_Url = "Mobile_UploadLeaveAttachFile";
                                String s = await HttpGlobalFunction.UploadPhoto(API_Url, arr_filepath_testimonial[i],
                                    0, str_Extension, true);

                                // Any reply containing "Fail" counts as a failed upload and leaves
                                // an empty name for that slot.
                                if (!(s.Contains("Fail")))
                                {
                                    // Double quotes are replaced with spaces and the ends are
                                    // trimmed. A quoted reply such as "a.jpg" with its quotes
                                    // becomes a.jpg.
                                    strUploadjson = s.Replace('"', ' ').Trim();
                                }
                                else
                                {
                                    strUploadjson = "";

                                }
                                // Every slot that was uploaded appends its name and a comma, even
                                // when the name is empty. If slots 1 and 3 succeed, the result is
                                // "a.jpg,c.jpg,"; if slot 1 fails, it is ",c.jpg,".
                                str_uploadjson = str_uploadjson + strUploadjson.ToString() + ",";
                            }
                            else if (arr_base64_testimonial[i] != null)
                            {
                                API_Url = "Mobile_UploadLeaveAttachFile";
                                String s = await HttpGlobalFunction.UploadBase64Photo(API_Url, arr_base64_testimonial[i],
                                    0, base64Extension, true);

                                if (!(s.Contains("Fail")))
                                {
                                    strUploadjson = s.Replace('"', ' ').Trim();
                                }
                                else
                                {
                                    strUploadjson = "";

                                }
                                str_uploadjson = str_uploadjson + strUploadjson.ToString() + ",";

                            }
                            else
                            {
                                continue;
                            }
                        }
                        // This strips the single trailing comma: "a.jpg,c.jpg," becomes
                        // "a.jpg,c.jpg".
                        if (str_uploadjson != "")
                        {
                            str_uploadjson = str_uploadjson.Remove(str_uploadjson.Length - 1);
                        }

                        // This fires when the joined name list ends up empty or when any picked
                        // slot produced no name.
                        if (str_uploadjson == "" || str_uploadjson.Split(',').Any(string.IsNullOrWhiteSpace))
                        {
                            Message = resmgr.GetString("WithoutAttachFile", ci);
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                            {
                                await MaterialDialog.Instance.AlertAsync(Message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, Message, "OK");
                            }

                            UserDialogs.Instance.HideLoading();
                            btnUpdate.IsEnabled = true;
                            btnDelete.IsEnabled = true;
                            leaveRequestPage.IsEnabled = true;
                            return;
                        }
                        else
                        {
                            // The server receives the names as one comma-separated string.
                            _par.Add("AttachFileName", str_uploadjson);
                        }

                    }
                        #endregion
                        else
                        {
                        // In this branch attachments are optional, so when nothing was picked an
                        // empty file name is sent and the update goes ahead.
                        if (filepath_testimonial1 == null && filepath_testimonial2 == null && filepath_testimonial3 == null
                            && base64_testimonial1 == null && base64_testimonial2 == null && base64_testimonial3 == null)
                        {
                            _par.Add("AttachFileName", "");

                        }
                        else
                        {
                            // This repeats the upload loop from the required branch. The
                            // difference is that a failure here shows the AttachFileProblem
                            // message rather than WithoutAttachFile.
                            str_uploadjson = "";
                            for (int i = 0; i < 3; i++)
                            {
                                String str_Extension = "";

                                if (arr_filepath_testimonial[i] != null)
                                {
                                    API_Url = "Mobile_UploadLeaveAttachFile";

                                    String s = await HttpGlobalFunction.UploadPhoto(API_Url, arr_filepath_testimonial[i],
                                        0, str_Extension, true);


                                    if (!(s.Contains("Fail")))
                                    {
                                        strUploadjson = s.Replace('"', ' ').Trim();
                                    }
                                    else
                                    {
                                        strUploadjson = "";

                                    }

                                    str_uploadjson = str_uploadjson + strUploadjson.ToString() + ",";
                                }
                                else if (arr_base64_testimonial[i] != null)
                                {
                                    API_Url = "Mobile_UploadLeaveAttachFile";

                                    String s = await HttpGlobalFunction.UploadBase64Photo(API_Url, arr_base64_testimonial[i],
                                        0, base64Extension, true);


                                    if (!(s.Contains("Fail")))
                                    {
                                        strUploadjson = s.Replace('"', ' ').Trim();
                                    }
                                    else
                                    {
                                        strUploadjson = "";

                                    }


                                    str_uploadjson = str_uploadjson + strUploadjson.ToString() + ",";
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            if (str_uploadjson != "")
                            {
                                str_uploadjson = str_uploadjson.Remove(str_uploadjson.Length - 1);
                            }

                            // Here the user did pick files but at least one produced no name, so a
                            // different message is shown than when the files are missing.
                            if (str_uploadjson == "" || str_uploadjson.Split(',').Any(string.IsNullOrWhiteSpace))
                            {
                                Message = resmgr.GetString("AttachFileProblem", ci);
                                if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                                {
                                    await MaterialDialog.Instance.AlertAsync(Message, titleMessage, "Ok", App.alertDialogWarningConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, Message, "OK");
                                }

                                UserDialogs.Instance.HideLoading();
                                btnUpdate.IsEnabled = true; ;
                                btnDelete.IsEnabled = true;
                                leaveRequestPage.IsEnabled = true;
                                return;
                            }
                            else
                            {
                                _par.Add("AttachFileName", str_uploadjson);
                            }
                        }


                    }
                }
                else
                {
                    // Leave types without attachments always send an empty AttachFileName, so the
                    // key is present in every request.
                    _par.Add("AttachFileName", "");
                }
                JObject request_json = new JObject();


                // The parameters go to the LeaveRequest controller's UpdateLeaveRequest action
                // along with the page's headers field.
                _response = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "UpdateLeaveRequest", _par, true, headers);
                // A reply of exactly "false" skips all result handling. The overlay is then hidden
                // and no message is shown.
                if (_response != "false")
                {
                    titleMessage = resmgr.GetString("UpdateLeaveReq", ci);
                    // The reply is parsed, and its "data" property is deserialized into a
                    // LeaveRequest whose returnMsg and color drive the dialog shown next.
                    request_json = JObject.Parse(_response);
                    ObveRia.Models.Local.LeaveRequest leaveResult = JsonConvert.DeserializeObject<ObveRia.Models.Local.LeaveRequest>(request_json["data"].ToString());
                    string retVal = leaveResult.returnMsg;
                    // Color 0 shows the success style and color 1 the warning style, and both then
                    // pop this page. Color 2 shows the danger style and keeps the page open so the
                    // user can change the request. Any other color shows nothing.
                    if (leaveResult.color == 0)
                    {
                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                        {
                            await MaterialDialog.Instance.AlertAsync(retVal, titleMessage, "Ok", App.alertDialogSuccessConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, retVal, "OK");
                        }

                        // After the user closes the dialog, the page is popped and the user
                        // returns to the previous page.
                        await Shell.Current.Navigation.PopAsync();
                    }
                    else if (leaveResult.color == 1)
                    {
                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                        {
                            await MaterialDialog.Instance.AlertAsync(retVal, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, retVal, "OK");
                        }

                        await Shell.Current.Navigation.PopAsync();
                    }
                    else if (leaveResult.color == 2)
                    {
                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                        {
                            await MaterialDialog.Instance.AlertAsync(retVal, titleMessage, "Ok", App.alertDialogDangerConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, retVal, "OK");
                        }
                    }


                }
                // This is reached after any server reply, including "false". The page itself is
                // re-enabled after the try block.
                UserDialogs.Instance.HideLoading();
                btnUpdate.IsEnabled = true;
                btnDelete.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Any exception ends up here, including errors from uploads, from parsing, or from
                // a reply without "data". No message is shown; the overlay is hidden and the
                // controls are turned back on.
                UserDialogs.Instance.HideLoading();
                btnUpdate.IsEnabled = true;
                btnDelete.IsEnabled = true;
                leaveRequestPage.IsEnabled = true;
            }
            // This runs after normal completion and after the catch block. The returns inside the
            // try block skip it, which is why each of them enables the page itself.
            leaveRequestPage.IsEnabled = true;
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // Clears isPress_LeaveSelect every time the page leaves the screen.
            isPress_LeaveSelect = false;
        }
        private async void BackButton(System.Object sender, EventArgs e)
        {
            // Pops the whole navigation stack back to the root page rather than just one page.
            await Shell.Current.Navigation.PopToRootAsync();
        }
        void CheckMorning(System.Object sender, EventArgs e)
        {
            // The event arguments are cast with as, so arguments of any other type arrive as null.
            // The handler never reads them, so that still works.
            CheckboxMorningLeave_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }
        private void CheckboxMorningLeave_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {

            // Only checking the box does anything; unchecking it leaves the other boxes and the
            // segment unchanged.
            if (checkboxMorningLeave.IsChecked == true)
            {
                checkboxEveningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
                // Segment 0 becomes the LeaveType value sent in the update, because that value is
                // taken from SelectedSegment. CalculatingDate then runs after the segment has
                // changed.
                SegControl.SelectedSegment = 0;
                CalculatingDate();
            }

        }

        void CheckEvening(System.Object sender, EventArgs e)
        {
            // Forwards to the evening handler with the same as-cast, so arguments of another type
            // arrive as null.
            CheckboxEveningLeave_IsCheckedChanged(sender, e as Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs);
        }
    }
}
