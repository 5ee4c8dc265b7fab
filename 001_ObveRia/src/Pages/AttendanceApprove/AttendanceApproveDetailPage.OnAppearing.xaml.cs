/*
 * Fills the attendance-approval detail page each time it appears. It shows a loading dialog and
 * reads the shift restriction and the signed-in employee ID from the stored login data. It then
 * queues async work on the main thread that fetches the request, its shift, the approver list and
 * the approver-edit setting from the shared API. Those results decide which controls are visible
 * or editable, which approver entry is shown and which status badge is drawn. Later steps read
 * page fields that earlier steps set, such as par_request, IsMultilevel, lstEmpApprover and
 * is_FinalApprover, so the order of the steps matters. Every exit from the queued work hides the
 * loading dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Models.Local;
using ObveRia.Util;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using static ObveRia.Util.GlobalFunctions;
using Acr.UserDialogs;
using Newtonsoft.Json;
using System.Globalization;
using Plugin.Multilingual;
using ObveRia.ViewModels;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class AttendanceApproveDetailPage : ContentPage
    {
        protected override void OnAppearing()
        {


            try
            {
                // When isPress_ShiftSelect is set, the method returns before the dialog is shown
                // or anything is reloaded, so the controls keep their current values.
                if (isPress_ShiftSelect) return;
                // resmgr and ci supply the localized loading text. The dialog stays up until one
                // of the HideLoading calls in the queued work or in the outer catch runs.
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
                var logininfo = PreferencesGetLoginData();
                // If the stored login text is null or empty, RestrictedSelectShift keeps whatever
                // value it already had. Later steps compare it with the text "1" and "0".
                if (!string.IsNullOrEmpty(logininfo))
                {
                    var jsonContent = JsonConvert.DeserializeObject<dynamic>(logininfo);
                    RestrictedSelectShift = jsonContent.RestrictedSelectShift;
                }

                // This sets only the starting visibility of the from-time section. Later steps
                // change it again for pending requests and for attendance types 3 to 6.
                if (AttendanceRequestSetting == "0")
                {
                    stkAttendanceFromTime.IsVisible = false;
                }
                else
                {
                    stkAttendanceFromTime.IsVisible = true;
                }

                // LoginUserId is kept as text because it is later compared with
                // ApproverID.ToString() to find the signed-in user's own approver entry.
                var logininfo2 = PreferencesGetLoginData();
                if (!string.IsNullOrEmpty(logininfo2))
                {
                    var jsonContent = JsonConvert.DeserializeObject<dynamic>(logininfo2);
                    LoginUserId = jsonContent.logInEmployeeID.ToString();
                }


                // Everything below runs asynchronously. Any exception inside it is caught by the
                // inner handler, which shows the page and hides the loading dialog, so the outer
                // catch never sees these failures.
                Device.BeginInvokeOnMainThread(async () => {
                    try
                    {
                        #region getattendancerequest

                        // When _ATT_REQUESTID is null, nothing is fetched, and par_request and
                        // IsMultilevel keep whatever values they already hold for every step
                        // below.
                        if (_ATT_REQUESTID != null)
                        {
                           
                            var json = new Newtonsoft.Json.Linq.JObject();

                            // The request ID is posted under the key AttendanceRequestIDval to the
                            // GetAttendanceRequestDetail route of the shared helper.
                            json.Add("AttendanceRequestIDval", _ATT_REQUESTID);

                            string response_json_string = await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "GetAttendanceRequestDetail", json,true);
                            // The shared HTTP helper returns the literal "false" on failure.
                            // Returning here hides the loading dialog and leaves stkMain hidden.
                            if (response_json_string == "false")
                            {
                                UserDialogs.Instance.HideLoading();
                                return;
                            }
                            JObject response_json = JObject.Parse(response_json_string);
                            // If the response has no data member, par_request is not replaced, and
                            // the later steps work on its previous value.
                            if (response_json["data"] != null)
                            {
                                par_request = response_json["data"].ToObject<ObveRia.Models.Local.AttendanceRequest>();
                                IsMultilevel =par_request.IsMultilevel;
                                txtEmpName.Text = par_request.EmployeeName;
                            }
                        }
                            #endregion
                        #region Get Shift list and Set current shift color
                        // The view model loads the shift list for the request before the code
                        // below decides whether the shift is shown read-only or fetched by
                        // employee.
                        await attApproveViewModel.ExecuteGetShiftCommand(par_request);

                        // With RestrictedSelectShift equal to "1", only CurrentShiftUI runs and no
                        // shift list is fetched here. Otherwise the list is fetched only when the
                        // request names a shift and objSelectedShift is still null, so a shift
                        // already picked on this page is not overwritten.
                        if(RestrictedSelectShift == "1")
                        {
                            CurrentShiftUI();
                        }
                        else if(!string.IsNullOrEmpty(par_request.ShiftID)  && objSelectedShift == null )
                        {
                            var jsonObject = new Newtonsoft.Json.Linq.JObject();
                            var jsonarray = new Newtonsoft.Json.Linq.JArray();
                            // EmployeeID is sent as a one-element array, so a request whose val is
                            // 42 posts {"EmployeeID":[42]}.
                            jsonarray.Add(par_request.val);
                            jsonObject.Add("EmployeeID", jsonarray);

                            
                            // This result is parsed without the "false" check used above. If the
                            // helper returns "false" here, JObject.Parse throws and control passes
                            // to the inner catch, which shows the page.
                            var result = JObject.Parse(await HttpGlobalFunction.HttpPostSharedApi("api", "Shift", "GetShiftListByEmployeeID", jsonObject, true));
                            // The shift records sit two levels deep, under data.data, in this
                            // response.
                            AttendanceShifts = JsonConvert.DeserializeObject<List<AttendanceShift>>(result["data"]["data"].ToString());

                            // If no shift in the list has the requested ShiftID, the shift labels,
                            // the colour and CurrentShiftUI are all left untouched.
                            RequestedShift = AttendanceShifts.Where(s => s.ShiftID == par_request.ShiftID).FirstOrDefault();

                            if (RequestedShift != null)
                            {
                                var shiftname = RequestedShift.Description;
                                lblSelectedShift.Text = shiftname;
                                lblCurrentShift.Text = shiftname;
                                // ShiftColor must be a hex colour string that Color.FromHex
                                // accepts.
                                CurrentShiftColor.BackgroundColor = Color.FromHex(RequestedShift.ShiftColor);
                                CurrentShiftUI();
                            }
                        }
                        #endregion

                        #region set value
                        lblRequestFromType.Text = par_request.Type;
                        // An empty or null ApproveFromTime is shown as 00:00:01. Otherwise only
                        // the time-of-day part of the parsed value is used, so "08:30" gives
                        // 08:30:00. Parsing uses the current culture.
                        if (par_request.ApproveFromTime == null || par_request.ApproveFromTime == "")
                        {
                            tpRequestFrom.Time = new TimeSpan(00, 00, 01);
                        }
                        else
                        {
                            tpRequestFrom.Time = DateTime.Parse(par_request.ApproveFromTime).TimeOfDay;
                        }

                        // A finished request locks the type checkbox and the from-time section.
                        // The final-approver branch further below applies the same lock to
                        // checkBoxType again.
                        if (par_request.Status == "Approved" || par_request.Status == "Rejected")
                        {
                            checkBoxType.IsEnabled = false;
                            stkAttendanceFromTime.IsEnabled = false;
                        }

                        if (par_request != null)
                        {
                            if (par_request.Status == "Pending")
                            {
                                // In a pending request, a non-leader cannot edit the approval
                                // reason. A leader sees the from-time section according to
                                // AttendanceRequestSetting.
                                if (!par_request.LeaderApprove)
                                {
                                    txtReasonApprove.IsEnabled = false;
                                }
                                else
                                {                                                       //Leader
                                    if (AttendanceRequestSetting == "0")
                                    {
                                        stkAttendanceFromTime.IsEnabled = false;
                                        stkAttendanceFromTime.IsVisible = false;
                                    }
                                    else
                                    {
                                        stkAttendanceFromTime.IsEnabled = true;
                                        stkAttendanceFromTime.IsVisible = true;
                                    }
                                }

                                // Any IsDisable value other than 2 disables the from-time section
                                // again after the leader branch. When the setting is not "0", such
                                // a leader therefore sees the section but cannot edit it.
                                if (par_request.IsDisable == 2)
                                {                                       //Final Approver
                                    if (AttendanceRequestSetting == "0")
                                    {
                                        stkAttendanceFromTime.IsEnabled = false;
                                        stkAttendanceFromTime.IsVisible = false;
                                    }
                                    else
                                    {
                                        stkAttendanceFromTime.IsEnabled = true;
                                        stkAttendanceFromTime.IsVisible = true;
                                    }
                                }
                                else
                                {
                                    stkAttendanceFromTime.IsEnabled = false;
                                }
                            }
                            else
                            {
                                txtReasonApprove.IsEnabled = false;
                            }

                            // Both action buttons follow the same showButton flag, so they are
                            // always shown or hidden together.
                            if (par_request.showButton == false)
                            {
                                ApproveBtn.IsVisible = false;
                                RejectBtn.IsVisible = false;
                            }
                            else
                            {
                                ApproveBtn.IsVisible = true;
                                RejectBtn.IsVisible = true;
                            }


                            // The label popup is preset only when the request carries a label ID.
                            // The ID and the name are copied together into a new LabelModel.
                            if (!string.IsNullOrEmpty(par_request.LabelIDVal))
                            {
                                LabelPopup.SelectedLabel = new LabelModel { LabelId = par_request.LabelIDVal, LabelName = par_request.LabelName };
                            }
                        }
                        #endregion

                        #region  multilevel approval
                        // A finished multilevel request at IsDisable 2 takes its status, approver
                        // and remark straight from par_request. It skips the approver-list and
                        // setting calls, so is_FinalApprover is not refreshed on this path.
                        if (par_request.Status == "Approved" && IsMultilevel == true && par_request.IsDisable == 2)
                        {
                            lstEmpApprover.Status = "Approved";
                            lstEmpApprover.Approver = par_request.Approver;
                            status.IsVisible = true;
                            stkApprover.IsVisible = true;
                            txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                            Approver.Text = lstEmpApprover.Approver;
                            stkRemark.IsVisible = true;
                            txtStatus.Text = "A";
                            txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                            if (par_request.ApproveReason != null)
                            {
                                txtRemark.Text = par_request.ApproveReason.Replace("\n", "");
                            }
                            CurrentShiftUI();
                        }
                        else if (par_request.Status == "Rejected" && IsMultilevel == true && par_request.IsDisable == 2)
                        {
                            lstEmpApprover.Status = "Rejected";
                            lstEmpApprover.Approver = par_request.Approver;
                            status.IsVisible = true;
                            stkApprover.IsVisible = true;
                            txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                            Approver.Text = lstEmpApprover.Approver;
                            stkRemark.IsVisible = true;
                            txtStatus.Text = "R";
                            txtStatus.BackgroundColor = Color.FromHex("#F96094");
                            if (par_request.ApproveReason != null)
                            {
                                txtRemark.Text = par_request.ApproveReason.Replace("\n", "");
                            }
                            CurrentShiftUI();
                        }
                        else
                        {
                            // All other requests make two calls, both sending the currentMenu
                            // header: one for the approver list and one for the approver-edit
                            // setting.
                            var json = new Newtonsoft.Json.Linq.JObject();
                            Dictionary<string, string> headers = new Dictionary<string, string>();

                            json.Add("AttendanceRequestIDval", par_request.AttendanceRequestIDval);
                            json.Add("val", par_request.val.ToString());
                            headers.Add("currentMenu", "Attendance Approve");
                            // This response is checked only against null below and is parsed later
                            // inside its own try.
                            string app_req_json_string = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "GetMultiApproverByIdForAttOT", json,true, headers);

                            var appJson = new Newtonsoft.Json.Linq.JObject();
                            appJson.Add("checkFieldName", "isattendanceapproveredit");
                            appJson.Add("val", par_request.val.ToString());
                            var appSetting = JObject.Parse(await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "CheckLeaveApproverSetting", appJson, true, headers));
                            // The setting is read as text. Only "True" takes the editable branch;
                            // any other text takes the read-only branch.
                            is_FinalApprover = appSetting["data"].ToString();

                            if (is_FinalApprover == "True")
                            {
                                // A final approver can pick a shift only when
                                // RestrictedSelectShift is "0". The six attendance checkboxes and
                                // their labels are enabled, but checkboxTravelRequest is not among
                                // them.
                                if (RestrictedSelectShift == "0")
                                {
                                    SelectShiftUI();
                                }
                                else
                                {
                                    CurrentShiftUI();
                                }

                                checkboxInTime.IsEnabled = true;
                                checkboxOutTime.IsEnabled = true;
                                checkboxFerryLate.IsEnabled = true;
                                checkboxOnDuty.IsEnabled = true;
                                checkboxOffDay.IsEnabled = true;
                                checkboxWHPDay.IsEnabled = true;
                                 

                                checkboxInTime_label.IsEnabled = true;
                                checkboxOutTime_label.IsEnabled = true;
                                checkboxFerryLate_label.IsEnabled = true;
                                checkboxOnDuty_label.IsEnabled = true;
                                checkboxOffDay_label.IsEnabled = true;
                                checkboxWHPDay_label.IsEnabled = true;

                                stkPadding.IsEnabled = false;
                                status.IsVisible = true;

                                // For a final approver, checkBoxType is editable only when the
                                // request is still open and AttendanceRequestSetting is "0". The
                                // label popup is editable whenever the request is open.
                                if (par_request.Status == "Approved" || par_request.Status == "Rejected")
                                {
                                    checkBoxType.IsEnabled = false;
                                    LabelPopup.IsEnabled = false;
                                }
                                else
                                {
                                    LabelPopup.IsEnabled = true;

                                    if (AttendanceRequestSetting == "0")
                                    {
                                        checkBoxType.IsEnabled = true;

                                    }
                                    else
                                    {
                                        checkBoxType.IsEnabled = false;
                                    }
                                }

                            }
                            else
                            {
                                // For anyone who is not a final approver, the label popup, the
                                // shift and every type checkbox are locked, and stkPadding is
                                // hidden.
                                LabelPopup.IsEnabled = false;
                                CurrentShiftUI();
                                checkboxInTime.IsEnabled = false;
                                checkboxOutTime.IsEnabled = false;
                                checkboxFerryLate.IsEnabled = false;
                                checkboxOnDuty.IsEnabled = false;
                                checkboxWHPDay.IsEnabled = false;
                                checkboxOffDay.IsEnabled = false;

                                checkboxInTime_label.IsEnabled = false;
                                checkboxOutTime_label.IsEnabled = false;
                                checkboxFerryLate_label.IsEnabled = false;
                                checkboxOnDuty_label.IsEnabled = false;
                                checkboxOffDay_label.IsEnabled = false;
                                checkboxWHPDay_label.IsEnabled = false;

                                checkBoxType.IsEnabled = false;
                                stkPadding.IsVisible = false;
                            }

                            // The approver list is parsed inside its own try. A malformed list is
                            // only logged, then the dialog is hidden and execution continues below
                            // with lstEmpApprover unchanged.
                            if (app_req_json_string != null)
                            {
                                try
                                {
                                    att_app_json = JObject.Parse(app_req_json_string);

                                    // The list is read when it has entries or when IsMultilevel is
                                    // set. An empty list for a single-level request hides the
                                    // status area.
                                    if (att_app_json["data"].Count<dynamic>() > 0 || IsMultilevel)
                                    {
                                        List<AttendanceRequestApprover> app_list = JsonConvert.DeserializeObject<List<AttendanceRequestApprover>>(att_app_json["data"].ToString());
                                        // The signed-in user's own entry is used only for
                                        // single-level requests. Multilevel requests always go to
                                        // the walk further below.
                                        var app_data = app_list.Where(x => x.ApproverID.ToString() == LoginUserId).FirstOrDefault();
                                        if (app_data != null && IsMultilevel == false)
                                        {
                                            lstEmpApprover = app_data;
                                        }
                                        else
                                        {
                                            if (!par_request.IsMultilevel)
                                            {
                                                // A single-level request without the user's own
                                                // entry takes its one non-Pending entry, or else the
                                                // first entry. SingleOrDefault throws if more than
                                                // one entry is non-Pending, and the catch below
                                                // handles that.
                                                var app_data2 = app_list.Where(x => x.Status != "Pending").SingleOrDefault();
                                                if (app_data2 != null)
                                                {
                                                    lstEmpApprover = app_data2;
                                                }
                                                else
                                                {
                                                    lstEmpApprover = app_list[0];
                                                }
                                            }
                                            else
                                            {
                                                // If a multilevel list is empty, lstEmpApprover
                                                // keeps its previous value.
                                                if (app_list.Count > 0)
                                                {
                                                    // The walk stops at the first Approved or Rejected
                                                    // entry and otherwise ends on the last entry. For
                                                    // example, [Pending, Approved, Rejected] picks index
                                                    // 1, and [Pending, Pending] also picks index 1.
                                                    for (int i = 0; i < app_list.Count(); i++)
                                                    {
                                                        if (app_list[i].Status == "Approved")
                                                        {
                                                            lstEmpApprover = app_list[i];
                                                            break;
                                                        }
                                                        else if (app_list[i].Status == "Rejected")
                                                        {
                                                            lstEmpApprover = app_list[i];
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            lstEmpApprover = app_list[i];
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        status.IsVisible = false;
                                    }


                                }
                                catch (Exception ex)
                                {
                                    // After the error is logged and the dialog is hidden,
                                    // execution goes on to fill in the approver fields below.
                                    Console.WriteLine(ex.Message);
                                    UserDialogs.Instance.HideLoading();
                                }
                            }
                            // For someone else's entry, or for any multilevel request, the
                            // approver status is shown. The approver's remark goes to
                            // txtReasonApprove and the request's ApproveReason goes to txtRemark.
                            if (LoginUserId != lstEmpApprover.ApproverID.ToString() || IsMultilevel)
                            {
                                status.IsVisible = true;
                                stkPadding.IsVisible = true;
                                stkApprover.IsVisible = true;
                                txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                                Approver.Text = lstEmpApprover.Approver;

                                stkRemark.IsVisible = true;
                                if (lstEmpApprover.Remark != null)
                                {
                                    txtReasonApprove.Text = lstEmpApprover.Remark.Replace("\n", "");
                                }
                                if (par_request.ApproveReason != null)
                                {
                                    txtRemark.Text = par_request.ApproveReason.Replace("\n", "");
                                }
                            }
                            else if (LoginUserId == lstEmpApprover.ApproverID.ToString())
                            {
                                status.IsVisible = false;
                                stkPadding.IsVisible = false;
                                if (lstEmpApprover.Remark != null && lstEmpApprover.Remark != "")
                                {
                                    txtReasonApprove.Text = lstEmpApprover.Remark.Replace("\n", "");
                                    txtRemark.Text = lstEmpApprover.Remark.Replace("\n", "");
                                }
                            }

                            // The badge letter and colour follow the chosen entry's status. Any
                            // status other than the three handled here leaves the badge as it was.
                            if (lstEmpApprover.Status == "Approved")
                            {
                                txtStatus.Text = "A";
                                txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                            }
                            else if (lstEmpApprover.Status == "Rejected")
                            {
                                txtStatus.Text = "R";
                                txtStatus.BackgroundColor = Color.FromHex("#F96094");

                            }

                            else if (lstEmpApprover.Status == "Pending")
                            {
                                txtStatus.Text = "P";
                                txtStatus.BackgroundColor = Color.FromHex("#FFBD71");

                            }
                        }


                        #endregion

                        // The month is always a three-letter abbreviation formatted with en-GB,
                        // whatever the app language, so a date of 5 March shows "Mar" and "5". A
                        // null AttendanceFromDate makes .Value throw, and the inner catch then
                        // handles it.
                        selectedMonth.Text = par_request.AttendanceFromDate.Value.Date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
                        selectedDay.Text = (par_request.AttendanceFromDate.Value.Day).ToString();
                        #region set value
                        // Type codes 0 to 6 each check one box. Codes 3 to 6 hide the from-time
                        // section, overriding the earlier settings, and only code 4 shows the
                        // location. Any other code checks nothing and leaves the location
                        // visibility unchanged.
                        if (par_request.AttendanceType == 0)
                        {
                            checkboxInTime.IsChecked = true;
                            StkLocation.IsVisible = false;
                        }
                        else if (par_request.AttendanceType == 1)
                        {
                            checkboxOutTime.IsChecked = true;
                            StkLocation.IsVisible = false;
                        }
                        else if (par_request.AttendanceType == 2)
                        {
                            checkboxFerryLate.IsChecked = true;
                            StkLocation.IsVisible = false;
                        }
                        else if (par_request.AttendanceType == 3)
                        {
                            checkboxOnDuty.IsChecked = true;
                            stkAttendanceFromTime.IsVisible = false;
                            StkLocation.IsVisible = false;
                        }
                        else if (par_request.AttendanceType == 4)
                        {
                            checkboxTravelRequest.IsChecked = true;
                            stkAttendanceFromTime.IsVisible = false;
                            StkLocation.IsVisible = true;
                        }
                        else  if (par_request.AttendanceType == 5)
                        {
                            checkboxOffDay.IsChecked = true;
                            stkAttendanceFromTime.IsVisible = false;
                            StkLocation.IsVisible = false;
                        }
                        else if (par_request.AttendanceType == 6)
                        {
                            checkboxWHPDay.IsChecked = true;
                            stkAttendanceFromTime.IsVisible = false;
                            StkLocation.IsVisible = false;
                        }

                        // A request without a reason leaves the reason box empty. A null Location
                        // passes its check and is assigned as null.
                        if (!string.IsNullOrEmpty(par_request.Reason))
                        {
                            txtReason.Text = par_request.Reason.Replace("\n","");
                        }

                        if (par_request.Location != "")
                        {
                            txtLocation.Text = par_request.Location;
                        }
                        #endregion

                        // The page is revealed only after every value above is set. The reason and
                        // location boxes are always read-only on this page.
                        stkMain.IsVisible = true;
                        txtReason.IsEnabled = false;
                        txtLocation.IsEnabled = false;
                        UserDialogs.Instance.HideLoading();

                    }
                    catch (Exception)
                    {
                        // As in the catch below, the page is shown even though loading failed.
                        stkMain.IsVisible = true;
                        UserDialogs.Instance.HideLoading();
                    }
                });
                
            }
            catch
            {
                // This catch covers only the synchronous steps before the work is queued, such as
                // reading or parsing the stored login data.
                stkMain.IsVisible = true;
                UserDialogs.Instance.HideLoading();
            }


           
            // base.OnAppearing is reached without waiting for the queued work to finish.
            base.OnAppearing();

        }
    }
}
