/*
 * Sets up the overtime request form each time the page appears, working on the UI thread behind a
 * loading mask. It first asks the server for the overtime setting, which picks between a segmented
 * morning, evening or holiday selector and a start and end time picker. If an overtime ID is held,
 * it loads that request's detail from the server and uses it in place of par_ot. It then fills the
 * dates, times, label, reason and buttons from par_ot, or resets them for a new request. Last, it
 * applies the reason and relieving flags from the stored login data.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using ObveRia.ViewModels.OvertimeRequestViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Resources;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeRequest : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The async work is posted to the main thread so every control change after each await
            // runs on the UI thread; OnAppearing itself returns before the work finishes, and the
            // whole setup runs again each time the page reappears.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // The text for the key Loading is fetched through resmgr with ci and kept in
                    // LoadingMessage before the mask is shown.
                    LoadingMessage = resmgr.GetString("Loading", ci);

                    UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
                    #region [Api: OT Setting]
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("OTRequest", "GetOtRequestSetting");
                    // The setting is fetched with a GET carrying OTRequest=GetOtRequestSetting;
                    // the call's result is compared with the literal string false below to detect
                    // failure.
                    string respond = await HttpGlobalFunction.HttpGetShareApi("api", "OTRequest", "GetOtRequestSetting", true, param);
                    #endregion
                    // On failure, or if the reply cannot be parsed, the empty catch keeps
                    // OTSetting at whatever value it already had, so the layout below falls back
                    // on that value.
                    if (respond != "false")
                    {
                        try
                        {
                            JObject jsonMessage = JObject.Parse(respond);
                            if (jsonMessage["data"] != null)
                            {
                                // Convert.ToInt32 accepts a numeric or numeric-string token, so a
                                // reply of {"data":1} or {"data":"1"} both give OTSetting 1.
                                OTSetting = Convert.ToInt32(jsonMessage["data"]);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // Setting 1 means the overtime type is chosen by segment and checkbox; any
                    // other value shows the time picker layout instead.
                    if (OTSetting == 1)
                    {
                        #region [Check Approved OT]
                        try
                        {
                            if (par_ot != null)
                            {
                                // AttendanceType 0 on an existing request still gets the time
                                // picker layout, with relieving shown and substitute shown only
                                // when substituteLeave is "1".
                                if (par_ot.AttendanceType == 0)
                                {

                                    stkOverTime_timepicker.IsVisible = true;
                                    stkOverTime_timepicker.IsEnabled = true;
                                    stkRelieving.IsEnabled = true;
                                    stkRelieving.IsVisible = true;
                                    if (App.substituteLeave == "1")
                                    {
                                        stkSubstitute.IsVisible = true;
                                        stkSubstitute.IsEnabled = true;
                                    }
                                    SegContent.IsEnabled = false;
                                    SegContent.IsVisible = false;
                                    checkBoxType.IsEnabled = false;
                                    checkBoxType.IsVisible = false;
                                }
                                else
                                {
                                    stkOverTime_timepicker.IsVisible = false;
                                    stkOverTime_timepicker.IsEnabled = false;
                                    SegContent.IsEnabled = true;
                                    SegContent.IsVisible = true;
                                    checkBoxType.IsEnabled = true;
                                    checkBoxType.IsVisible = true;
                                    // Each type ticks exactly one checkbox and selects the
                                    // matching segment: 4 gives morning and segment 0, 5 evening
                                    // and 1, 6 holiday and 2; any other value leaves both as they
                                    // were.
                                    switch (par_ot.AttendanceType)
                                    {
                                        case 4:
                                            checkboxHolidayOverTime.IsChecked = false;
                                            checkboxEveningOverTime.IsChecked = false;
                                            checkboxMorningOverTime.IsChecked = true;
                                            SegControl.SelectedSegment = 0;
                                            break;
                                        case 5:
                                            checkboxHolidayOverTime.IsChecked = false;
                                            checkboxEveningOverTime.IsChecked = true;
                                            checkboxMorningOverTime.IsChecked = false;
                                            SegControl.SelectedSegment = 1;
                                            break;
                                        case 6:
                                            checkboxHolidayOverTime.IsChecked = true;
                                            checkboxEveningOverTime.IsChecked = false;
                                            checkboxMorningOverTime.IsChecked = false;
                                            SegControl.SelectedSegment = 2;
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // With no par_ot this is a new request, so the approver status
                                // area is hidden along with the time picker.
                                stkOverTime_timepicker.IsVisible = false;
                                stkOverTime_timepicker.IsEnabled = false;
                                ReviewApproverStatusStk.IsVisible = false;
                                SegContent.IsEnabled = true;
                                SegContent.IsVisible = true;
                                checkBoxType.IsEnabled = true;
                                checkBoxType.IsVisible = true;
                            }
                        }
                        catch (Exception)
                        {
                            
                        }
                        #endregion
                    }
                    else
                    {
                        stkOverTime_timepicker.IsVisible = true;
                        stkOverTime_timepicker.IsEnabled = true;
                        stkRelieving.IsEnabled = true;
                        stkRelieving.IsVisible = true;
                        if (App.substituteLeave == "1")
                        {
                            stkSubstitute.IsEnabled = true;
                            stkSubstitute.IsVisible = true;
                        }
                        SegContent.IsEnabled = false;
                        SegContent.IsVisible = false;
                        checkBoxType.IsEnabled = false;
                        checkBoxType.IsVisible = false;
                    }

                    // A new OvertimeRequestViewModel is built on each appearance and stored in
                    // overtimeRequestInOutMap.
                    overtimeRequestInOutMap = new OvertimeRequestViewModel(this, 0, 0);
                    var colorpicker = Color.White;
                    // In dark mode the date picker text is made transparent rather than white.
                    if (App.isDarkMode)
                    {
                        colorpicker = Color.Transparent;
                    }
                    dtpOvertime.TextColor = colorpicker;
                    Checkinlbl.WidthRequest = devicewidth;
                    // PickerWidthTest's current width, a double, is rounded by Convert.ToInt32 and
                    // reused as the width of both the check-in picker and the check-out label.
                    CheckIn.WidthRequest = Convert.ToInt32(PickerWidthTest.Width);
                    CheckOutlbl.WidthRequest = Convert.ToInt32(PickerWidthTest.Width);

                    #region [If OT is Update]

                    // A non-empty _OT_APPROVEID means an existing request is being viewed; its
                    // detail is posted as {"OverTimeRequestIDval": id}.
                    if (!string.IsNullOrEmpty(_OT_APPROVEID))
                    {
                        #region [Api: OT Detail]
                        JObject jCustomer = new JObject();
                        jCustomer.Add("OverTimeRequestIDval", _OT_APPROVEID);
                        string respondText = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "GetOvertimeRequestDetail", jCustomer, true, null);
                        #endregion
                        // A failed detail call hides the loading mask and returns here; the
                        // HideLoading at the end is never reached on this path.
                        if (respondText == "false")
                        {
                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                        else
                        {
                            JObject jsonMessage = JObject.Parse(respondText);
                            if (jsonMessage["data"] != null)
                            {
                                OvertimeRequest detail = jsonMessage["data"].ToObject<OvertimeRequest>();
                                // The server copy replaces par_ot, so everything from here on
                                // reads the fetched detail; the layout chosen above was decided
                                // from the earlier par_ot. If data is missing, par_ot is left
                                // unchanged.
                                par_ot = detail;
                            }
                        }
                    }
                    #endregion

                    #region Check if OT is Relieving
                    CheckOTRelievingType();
                    #endregion

                    #region [Get Checkin]
                    if (par_ot != null)
                    {
                        // When the request carries a RequesterId, the employee ID comes from
                        // par_ot.val; otherwise the employee ID and name come from the stored
                        // login data, and stay unset if that data is empty.
                        if (par_ot.RequesterId != null)
                        {
                            overtimeApproveInOutMap.EmployeeID = par_ot.val;
                        }
                        else
                        {
                            var LoginData = GlobalFunctions.PreferencesGetLoginData();
                            if (!string.IsNullOrEmpty(LoginData))
                            {
                                object LoginDataObj = JsonConvert.DeserializeObject(LoginData);
                                overtimeApproveInOutMap.EmployeeID = ((dynamic)LoginDataObj).valEmpID.ToString();
                                _employeeName = ((dynamic)LoginDataObj).userName.ToString();
                            }
                        }

                        // Nullable ToString gives an empty string when the time has no value, so a
                        // missing check-in or check-out is stored as "".
                        overtimeApproveInOutMap.CheckInTime = par_ot.CheckinTime.ToString();
                        overtimeApproveInOutMap.CheckOutTime = par_ot.CheckoutTime.ToString();
                        _enrollNumber = par_ot.EnrollNumber.ToString();
                        _checkinTime = par_ot.CheckinTime.ToString();
                        _checkoutTime = par_ot.CheckoutTime.ToString();

                        #endregion

                        #region ApprovedFrom00:00:00000To00:00:00
                        // Only the exact status Approved switches the captions to Approved From
                        // and Approved To; every other status shows the request captions.
                        if (par_ot.Status == "Approved")
                        {
                            lblRequestFrom.Text = "Approved From";
                            lblRequestTo.Text = "Approved To";
                        }
                        else
                        {
                            lblRequestFrom.Text = "Request From";
                            lblRequestTo.Text = "Request To";
                        }
                        // If either approved time is set, the approved pair fills the pickers;
                        // only when both are null are the requested times used.
                        if (par_ot.ApproveFrom != null || par_ot.ApproveTo != null)
                        {
                            dtpOvertime.Date = par_ot.OtFromDate.Value.Date;

                            // The time string is joined to the overtime date, parsed as a date and
                            // time, then cut back to HH:mm:ss; for example a stored value of 18:30
                            // gives "18:30:00" and a picker time of 18:30. Both the "/" in the
                            // format and Convert.ToDateTime follow the current culture, so the two
                            // steps agree on the date separator.
                            string ToDateTime = Convert.ToDateTime(par_ot.OtFromDate.Value.ToString("yyyy/MM/dd") + " " + par_ot.ApproveTo).ToString("HH:mm:ss");
                            tpRequestTo.Time = TimeSpan.Parse(ToDateTime);

                            string FromDateTime = Convert.ToDateTime(par_ot.OtFromDate.Value.ToString("yyyy/MM/dd") + " " + par_ot.ApproveFrom).ToString("HH:mm:ss");
                            tpRequestFrom.Time = TimeSpan.Parse(FromDateTime);
                        }
                        else
                        {
                            dtpOvertime.Date = par_ot.OtFromDate.Value.Date;

                            string ToDateTime = Convert.ToDateTime(par_ot.OtFromDate.Value.ToString("yyyy/MM/dd") + " " + par_ot.RequestTo).ToString("HH:mm:ss");
                            tpRequestTo.Time = TimeSpan.Parse(ToDateTime);

                            string FromDateTime = Convert.ToDateTime(par_ot.OtFromDate.Value.ToString("yyyy/MM/dd") + " " + par_ot.RequestFrom).ToString("HH:mm:ss");
                            tpRequestFrom.Time = TimeSpan.Parse(FromDateTime);
                        }
                        // A recorded check-in shows its label and hides the editable picker, yet
                        // still copies the time into the picker so the value stays in step.
                        if (par_ot.CheckinTime.HasValue)
                        {

                            lblin.IsVisible = true;
                            tpchin.IsVisible = false;
                            Checkinlbl.IsVisible = true;


                            string FromDateTime = Convert.ToDateTime(par_ot.CheckinTime).ToString("HH:mm:ss");
                            tpchin.Time = TimeSpan.Parse(FromDateTime);
                        }
                        // Same handling as check-in, for the check-out time.
                        if (par_ot.CheckoutTime.HasValue)
                        {
                            lblout.IsVisible = true;
                            tpchout.IsVisible = false;
                            CheckOutlbl.IsVisible = true;


                            string FromDateTime = Convert.ToDateTime(par_ot.CheckoutTime).ToString("HH:mm:ss");
                            tpchout.Time = TimeSpan.Parse(FromDateTime);
                        }
                        #endregion

                        // A label counts as selected only when both its ID and name are non-empty;
                        // otherwise both are cleared to empty strings and the placeholder label is
                        // shown.
                        if (!string.IsNullOrEmpty(par_ot.OtLabelID) && !string.IsNullOrEmpty(par_ot.OtLabelName))
                        {
                            otLabelName = par_ot.OtLabelName;
                            otLabelID = par_ot.OtLabelID;
                            lblOTLabel.IsVisible = false;
                            frmOTLabel.IsVisible = true;
                            lblSelectedOTLabel.Text = otLabelName;
                        }
                        else
                        {
                            frmOTLabel.IsVisible = false;
                            lblOTLabel.IsVisible = true;
                            lblSelectedOTLabel.Text = null;
                            otLabelName = String.Empty;
                            otLabelID = String.Empty;
                        }

                        txtReason.Text = par_ot.Reason;
                        // A pending request stays editable; delete and update are hidden only when
                        // the approver has already acted and App._RestrictedRequesterUpdate is
                        // set.
                        if (par_ot.Status == "Pending")
                        {
                            if (par_ot.ApproverStatus != "Pending")
                            {
                                if (App._RestrictedRequesterUpdate)
                                {
                                    btnDelete.IsVisible = false;
                                    btnUpdate.IsVisible = false;
                                }
                                else
                                {
                                    btnDelete.IsVisible = true;
                                    btnUpdate.IsVisible = true;
                                }
                            }
                            else
                            {
                                btnDelete.IsVisible = true;
                                btnUpdate.IsVisible = true;
                            }
                            lblApprovedMessage.IsVisible = false;
                            SegControl.IsEnabled = true;
                            SegContent.IsEnabled = true;
                            checkBoxType.IsEnabled = true;
                            stkRelieving.IsEnabled = true;
                            if (App.substituteLeave == "1")
                            {
                                stkSubstitute.IsEnabled = true;
                            }
                        }
                        else
                        {
                            // Any status other than Pending makes the form read-only, hides the
                            // date and time pickers, and removes both action buttons.
                            SegControl.IsEnabled = false;
                            SegContent.IsEnabled = false;
                            checkBoxType.IsEnabled = false;
                            stkRelieving.IsEnabled = false;
                            stkSubstitute.IsEnabled = false;
                            lblApprovedMessage.IsVisible = true;
                            dtpOvertime.IsVisible = false;
                            txtReason.IsEnabled = false;
                            tpRequestTo.IsVisible = false;
                            tpRequestFrom.IsVisible = false;
                            // The integer converts to a uniform Thickness of 1 on every side.
                            stkPadding.Padding = 1;
                            // Only Rejected shows the rejected text in red; every other
                            // non-pending status shows the approved text in green.
                            if (par_ot.Status == "Rejected")
                            {
                                lblApprovedMessage.Text = resmgr.GetString("Rejected Message", ci);
                                lblApprovedMessage.TextColor = Color.Red;
                                btnDelete.IsVisible = false;
                                btnUpdate.IsVisible = false;
                            }
                            else
                            {
                                lblApprovedMessage.Text = resmgr.GetString("Approved Message", ci);
                                lblApprovedMessage.TextColor = Color.Green;
                                btnDelete.IsVisible = false;
                                btnUpdate.IsVisible = false;
                            }
                        }
                        // Save is hidden whenever an existing request is shown, since changes go
                        // through update instead.
                        btnSave.IsVisible = false;
                    }
                    else
                    {
                        // For a new request, the date and both times start at the current moment,
                        // the reason is empty, and update is hidden.
                        lblRequestFrom.Text = "Request From";
                        lblRequestTo.Text = "Request To";
                        dtpOvertime.Date = DateTime.Now.Date;
                        tpRequestFrom.Time = DateTime.Now.TimeOfDay;
                        tpRequestTo.Time = DateTime.Now.TimeOfDay;
                        txtReason.Text = "";
                        btnUpdate.IsVisible = false;
                    }
                    // This runs last, so the AllowRelievingOT flag overrides every relieving
                    // visibility set earlier; a value of "0" hides it, anything else shows it.
                    var LoginDatas = GlobalFunctions.PreferencesGetLoginData();
                    if (!string.IsNullOrEmpty(LoginDatas))
                    {
                        object LoginDataObj = JsonConvert.DeserializeObject(LoginDatas);
                        // ReasonMandatory is read from the login data here and set on every
                        // appearance where that data exists.
                        ReasonMandatory = ((dynamic)LoginDataObj).ReasonMandatory;
                        if(((dynamic)LoginDataObj).AllowRelievingOT == "0")
                        {
                            stkRelieving.IsVisible = false;
                        }
                        else{
                            stkRelieving.IsVisible = true;
                        }
                    }

                    // Reached only when every step succeeds; the early return and the catch below
                    // hide the mask on their own paths.
                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception)
                {
                    // Any exception in the setup, such as a null OtFromDate or an unparsable time,
                    // skips the rest of the steps, but still removes the loading mask so the page
                    // is not left blocked.
                    UserDialogs.Instance.HideLoading();
                }
            });
        }
    }
}
