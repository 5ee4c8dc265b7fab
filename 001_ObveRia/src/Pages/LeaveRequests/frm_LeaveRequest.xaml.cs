/*
 * Saves a leave request from this page's save button after a chain of checks and a server-side
 * deduction check. The handler validates the employee selection and the reason, requires a chosen
 * leave, and builds a JSON payload from the date pickers, the segment control and page fields. For
 * attachments it either joins names already held in fileNameArray or uploads each picked file and
 * joins the names the server returns. It then posts a typed copy of the request to CheckDeductOn.
 * An empty result saves directly; otherwise the user confirms the deduction dates before
 * SaveLeaveRequest runs. The page and buttons are disabled while work runs, and each exit path
 * restores them.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Telerik.XamarinForms.Input;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm_LeaveRequest : ContentPage
    {
        /// <summary>
        /// Runs on the UI thread as an async void handler, so exceptions must be caught inside; the
        /// try block ends with a catch-all that restores the page and buttons and shows the
        /// message.
        /// </summary>
        private async void btnSaveClicked(object sender, EventArgs e)
        {
            titleMessage = resmgr.GetString("Leave Request", ci);
            // Checked before anything is disabled, so returning here leaves the page usable
            // without restoring controls.
            if (supervisorCheck.IsChecked == true && EmployeeListView.Tokens.Count == 0)
            {
                // The dialog library is chosen by platform flags: _IsSupportXF_Ios uses
                // Acr.UserDialogs, _IsSupportXF or iOS uses MaterialDialog, and anything else uses
                // the page's DisplayAlert.
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(resmgr.GetString("selectEmp", ci), titleMessage, "OK");
                }
                else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                {
                    await MaterialDialog.Instance.AlertAsync(resmgr.GetString("selectEmp", ci), titleMessage, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, resmgr.GetString("selectEmp", ci), "OK");
                }

                return;
            }

            // ReasonMandatory is compared as the string "1". A null, empty or whitespace-only
            // reason is rejected, since IsNullOrWhiteSpace alone already covers all three.
            if (ReasonMandatory == "1")
            {
                if (String.IsNullOrEmpty(txtReason.Text) || String.IsNullOrWhiteSpace(txtReason.Text))
                {
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(resmgr.GetString("FillReason", ci), titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(resmgr.GetString("FillReason", ci), titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, resmgr.GetString("FillReason", ci), "OK");
                    }

                    return;
                }
            }

            //===Disable this control to prevent multi-tabbing on the button===
            leaveRequestPage.IsEnabled = false;
            try
            {
                
                string filename_responseval = "";
                btnSave.IsEnabled = false;
                btnDelete.IsEnabled = false;
                // A CurrentLeaveID of 0 means no leave type has been picked. The user is told to
                // pick one, the controls are restored, and control falls through to HideLoading,
                // although no loading dialog was shown on this path.
                if (CurrentLeaveID == 0)
                {

                    Message = resmgr.GetString("PleaseLeaveType", ci);

                    // Because && binds tighter than ||, this reads as "_IsSupportXF, or iOS
                    // without _IsSupportXF_Ios"; the same condition gates every later alert.
                    if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                    {
                        await MaterialDialog.Instance.AlertAsync(Message, titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, Message, "OK");
                    }
                                    
                    btnSave.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    leaveRequestPage.IsEnabled = true;
                }
                else
                {

                    loadingMessage = resmgr.GetString("Saving", ci);
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.None);
                    JObject _par = new JObject();
                    // Dates are sent as yyyy-MM-dd strings, and LeaveRequestID 0 is sent with each
                    // new request.
                    _par.Add("FromDate", dtpFrom.Date.ToString(@"yyyy-MM-dd"));
                    _par.Add("ToDate", dtpTo.Date.ToString(@"yyyy-MM-dd"));
                    _par.Add("LeaveID", CurrentLeaveID);
                    _par.Add("LeaveRequestID", 0);
                    // SelectedSegment is the index of the chosen segment, sent here as a string
                    // and below as a number.
                    _par.Add("LeaveType", SegControl.SelectedSegment.ToString());
                    _par.Add("NeedAttFile", NeedAttachFile);
                    _par.Add("Remark", txtReason.Text);
                    _par.Add("EmpID", LeaveRequestViewModel.employeeID);
                    _par.Add("LanguageStatus", App.LanguageStatus);
                    // An empty or null label is sent as JSON null rather than an empty string.
                    _par.Add("LabelID", string.IsNullOrEmpty(leaveLabelID) ? null : leaveLabelID);

                    // The count is inclusive of both ends. With From on a Monday and To on the
                    // following Wednesday, TotalDays is 2, so day_count is 3.
                    TimeSpan ts = ( (dtpTo.Date) - (dtpFrom.Date) );

                    double day_count = ts.TotalDays+1;

                    if (NeedAttachFile == 1)
                    {
                        // At or above AttachStartCount, at least one attachment is required. For
                        // example, with AttachStartCount 3 and a three-day leave, this branch
                        // applies.
                        if (day_count >= AttachStartCount)
                        {
                            // All three picked paths being null means nothing is attached. The
                            // alert is shown and the handler returns after restoring the save
                            // button and the page.
                            if (filepath_testimonial1 == null && filepath_testimonial2 == null && filepath_testimonial3 == null)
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
                                btnSave.IsEnabled = true;
                                leaveRequestPage.IsEnabled = true;
                                return;
                            }
                            str_uploadjson = "";
                            // This branch joins names already stored in fileNameArray and does no
                            // upload. Names "a.jpg", empty and "b.pdf" build "a.jpg,b.pdf,", and
                            // the trailing comma is then removed.
                            for (int i = 0; i < 3; i++)
                            {
                                string filename = fileNameArray[i];


                                if (!string.IsNullOrEmpty(filename))
                                {
                                    str_uploadjson = str_uploadjson + filename + ",";
                                }
                            }

                            if (str_uploadjson != "")
                            {
                                str_uploadjson = str_uploadjson.Remove(str_uploadjson.Length - 1);
                            }

                            _par.Add("AttachFileName", str_uploadjson);

                        }
                        else
                        {
                            // Below the threshold, attachments are optional. With none picked, an
                            // empty AttachFileName is sent.
                            if (filepath_testimonial1 == null && filepath_testimonial2 == null && filepath_testimonial3 == null)
                            {
                                _par.Add("AttachFileName", "");
                            }
                            else
                            {
                                str_uploadjson = "";

                                // Each non-null path is uploaded in array order, and each returned
                                // name is appended with a comma.
                                for (int i = 0; i < arr_filepath_testimonial.Length; i++)
                                {
                                    if (arr_filepath_testimonial[i] != null)
                                    {
                                        string filepath = arr_filepath_testimonial[i];
                                        string url_uploadimage = "Mobile_UploadLeaveAttachFile";

                                        string apikey = "";
                                       
                                        string filename_reponseval = await ObveRia.Util.HttpGlobalFunction.UploadPhoto(url_uploadimage, filepath, 0,apikey,true);
                                        // Any response containing "Fail" aborts the whole save.
                                        // Names uploaded before it have already gone to the
                                        // server.
                                        if (!filename_reponseval.Contains("Fail"))
                                        {
                                            // The upload response arrives quoted, so the quotes
                                            // are stripped before the name is used.
                                            filename_responseval = filename_reponseval.Replace("\"", "").Trim();
                                        }
                                        else
                                        {
                                            Message = resmgr.GetString("AttachFileProblem", ci);

                                            filename_responseval = "";
                                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                                            {
                                                await MaterialDialog.Instance.AlertAsync(Message, titleMessage, "Ok", App.alertDialogDangerConfig);
                                            }
                                            else
                                            {
                                                await DisplayAlert(titleMessage, Message, "OK");
                                            }
                                            

                                            UserDialogs.Instance.HideLoading();
                                            // This path re-enables btnSave, btnDelete and the page.
                                            btnSave.IsEnabled = true;
                                            btnDelete.IsEnabled = true;
                                            leaveRequestPage.IsEnabled = true;
                                            return;

                                        }

                                        str_uploadjson = str_uploadjson + filename_responseval.ToString() + ",";

                                    }
                                }


                                if (str_uploadjson != "")
                                {
                                    // The last comma is removed, so "x.jpg,y.jpg," becomes
                                    // "x.jpg,y.jpg".
                                    str_uploadjson = str_uploadjson.Remove(str_uploadjson.Length - 1);
                                }
                                _par.Add("AttachFileName", str_uploadjson);
                            }
                        }
                    }
                    else
                    {
                        _par.Add("AttachFileName", "");
                    }

                    // The deduction check uses a separate typed object with DateTime dates and a
                    // numeric LeaveType, not the _par payload.
                    JObject _objCheckLR = new JObject();

                    if (_par != null)
                    {
                        var _rf_data = new Check_LeaveRequest_Holiday
                        {
                            FromDate = dtpFrom.Date,
                            ToDate = dtpTo.Date,
                            LeaveID = CurrentLeaveID,
                            LeaveRequestIdval = null,
                            LeaveType = SegControl.SelectedSegment,
                            Remark = txtReason.Text,
                            NeedAttFile = NeedAttachFile
                        };

                        if (NeedAttachFile == 1)
                        {
                            // filename_responseval holds the name from the last upload in the
                            // below-threshold branch. In the other branches it is still "".
                            _rf_data.AttachFileName = filename_responseval.ToString();
                        }

                        // The object is wrapped in a one-element list, so "data" is sent as a JSON
                        // array.
                        string _rf_list_string = JsonConvert.SerializeObject(new List<Check_LeaveRequest_Holiday>() { _rf_data });

                        _objCheckLR.Add("data", JToken.Parse(_rf_list_string));
                        _objCheckLR.Add("formName", "LeaveRequest");

                    }

                    // The shared headers field is passed both here and to SaveLeaveRequest.
                    string _response = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "CheckDeductOn", _objCheckLR, true, headers);


                    // A response of "false", "null" or empty skips saving with no message. The
                    // buttons are restored below and the page at the end of the handler.
                    if (_response != "false" && _response != "null" && _response != "")
                    {
                        var obj = new JObject();
                        obj = JObject.Parse(_response);
                        var val = obj["data"];
                        // The "data" array is deserialized into LeaveRequest models. Only the
                        // first element is read below.
                        List<ObveRia.Models.Local.LeaveRequest> str_list = JsonConvert.DeserializeObject<List<ObveRia.Models.Local.LeaveRequest>>(val.ToString());

                        // An empty list means the check returned no deduction dates, so the
                        // request is saved without asking.
                        if (str_list.Count == 0)
                        {
                            SaveLeaveRequest(_par, headers);
                        }
                        else
                        {

                            string LeaveDeductOnDate = "";

                            // A non-empty OffDay is shown as returned. Otherwise each LeaveDate is
                            // formatted with two leading spaces and a trailing comma, and the
                            // final comma is removed, giving text like "  d1,  d2".
                            if (str_list[0].OffDay != "")
                            {
                                LeaveDeductOnDate = str_list[0].OffDay;
                            }
                            else
                            {
                                for (int i = 0; i < str_list[0].LeaveDateList.Count(); i++)
                                {
                                    LeaveDeductOnDate = LeaveDeductOnDate + "  " + Convert.ToDateTime(str_list[0].LeaveDateList[i].LeaveDate).ToString(@"dd-MMM-yyy") + ",";
                                }

                                if (LeaveDeductOnDate != "")
                                {
                                    LeaveDeductOnDate = LeaveDeductOnDate.Remove(LeaveDeductOnDate.Length - 1);
                                }
                            }

                            // The loading dialog is hidden before the confirmation appears.
                            UserDialogs.Instance.HideLoading();
                            string part1 = resmgr.GetString("LeavePolicy", ci);
                            string part2 = resmgr.GetString("Leaveday", ci);
                            string confirm_yes = resmgr.GetString("Yes", ci);
                            string confirm_no = resmgr.GetString("No", ci);
                            bool? isConfirm;

                            // The two branches build different texts. MaterialDialog appends a
                            // fixed English phrase, while DisplayAlert appends the localized
                            // part2.
                            if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                            {
                                isConfirm = await MaterialDialog.Instance.ConfirmAsync($"{part1 + LeaveDeductOnDate} will define leave day.", titleMessage,
                                               confirm_yes, confirm_no, App.alertDialogWarningConfig);
                            }
                            else
                            {
                                isConfirm = await DisplayAlert(titleMessage, part1 + LeaveDeductOnDate + part2, confirm_yes, confirm_no);
                            }

                            // isConfirm is nullable. Only an explicit true saves; false or null
                            // just hides the loading dialog.
                            if (isConfirm == true)
                            {
                                SaveLeaveRequest(_par, headers);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                            }

                        }

                    }


                    // The page itself is re-enabled after the try block ends.
                    btnSave.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    
                }
                // Reached after every branch in the try that does not return, including the
                // no-leave-chosen path.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                // Any exception restores the controls, hides the loading dialog and shows the
                // error to the user.
                UserDialogs.Instance.HideLoading();
                btnSave.IsEnabled = true;
                btnDelete.IsEnabled = true;
                leaveRequestPage.IsEnabled = true;
                if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                {
                    await MaterialDialog.Instance.AlertAsync(ex.Message, titleMessage, "Ok", App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, ex.Message, "OK");
                }
            }
            // Runs after both the normal path and the catch. The early returns inside the try
            // restore the page themselves before leaving.
            leaveRequestPage.IsEnabled = true;
        }
    }
}
