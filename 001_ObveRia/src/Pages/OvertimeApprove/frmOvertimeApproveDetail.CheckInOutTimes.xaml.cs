/*
 * Shows an overtime request's detail for approval and returns the approver's chosen times to
 * whoever subscribes. It posts the requested date and requester to the shared API, then stores and
 * displays the attendance check-in and check-out times that come back. Picker change handlers keep
 * the requested from/to times in order, redraw their labels and compute the duration. Single or
 * double overtime selection sets approveType. Approve and OK pack the chosen times into a JObject,
 * send it through MessagingCenter under "OTApprove_Object", and navigate back. The
 * attendanceInTime and attendanceOutTime fields set by the fetch are later copied into
 * overtimeApproveInOutMap on approve.
 */
using System;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Pages.OvertimeApprove.geoOvertimeApprove;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using Xamarin.Essentials;
using System.Globalization;
using ObveRia.ViewModels;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.CommunityToolkit.Helpers;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApproveDetail : ContentPage
    {
        /// <summary>
        /// Async void, so callers cannot await it, and every exception is swallowed; on any failure
        /// the attendance panel simply keeps its previous state.
        /// </summary>
        private async void GetandShowCheckInOutTime(DateTime? requestedDate, string requestID)
        {
            try
            {
                JObject jsonCheckInOut = new JObject();
                jsonCheckInOut.Add("RequestedDate", requestedDate);
                jsonCheckInOut.Add("RequesterID", requestID);
                Dictionary<string, string> headers = new Dictionary<string, string>();
                // The currentMenu header travels with the request alongside the JSON body.
                headers.Add("currentMenu", "Overtime Approve");
                var responseResult = await HttpGlobalFunction.HttpPostSharedApi("api", "OTApprove", "GetAttendanceCheckInOutTime", jsonCheckInOut, true, headers);

                // An empty or null response skips all display work, leaving the attendance labels
                // hidden or unchanged.
                if (string.IsNullOrEmpty(responseResult) == false)
                {
                    JObject jsonObject = JObject.Parse(responseResult);

                    // The "data" node is re-serialized and parsed as dynamic so its members can be
                    // read by name; a null result skips the display.
                    dynamic dataClassObj = JsonConvert.DeserializeObject(jsonObject["data"].ToString());
                    if (dataClassObj != null)
                    {
                        // The ternary maps a null value to an empty string, so the stored fields
                        // are never null when btnApprove_Click copies them into the map.
                        this.attendanceInTime = dataClassObj.AttendanceInTime == null ? string.Empty : dataClassObj.AttendanceInTime;
                        this.attendanceOutTime = dataClassObj.AttendanceOutTime == null ? string.Empty : dataClassObj.AttendanceOutTime;

                        try
                        {
                            // Visibility is set before the parse, so an empty or unparsable
                            // in-time still shows the panel while leaving the time labels
                            // untouched.
                            this.stkAttendanceTime.IsVisible = true;
                            this.stkAttendanceIn.IsVisible = true;
                            var CheckInTime = Convert.ToDateTime(this.attendanceInTime);
                            // The custom format contains a literal leading space, so 9:05 PM
                            // renders as " 9:05" here and " PM" in the AM/PM label.
                            this.lblAttendanceCheckInTime.Text = string.Format("{0: h:mm}", CheckInTime);
                            this.lblAttendanceCheckInAMorPM.Text = string.Format("{0: tt}", CheckInTime);

                        }
                        catch (Exception)
                        {
                        }

                        // The out-time is drawn only when present, so an employee who has checked
                        // in but not out shows only the check-in half.
                        if (string.IsNullOrEmpty(this.attendanceOutTime) == false)
                        {
                            try
                            {
                                this.stkAttendanceTime.IsVisible = true;
                                this.stkAttendanceOut.IsVisible = true;
                                var CheckOutTime = Convert.ToDateTime(this.attendanceOutTime);
                                this.lblAttendanceCheckOutTime.Text = string.Format("{0: h:mm}", CheckOutTime);
                                this.lblAttendanceCheckOutAMorPM.Text = string.Format("{0: tt}", CheckOutTime);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #region Start
        /// <summary>
        /// Pushes the end time forward whenever the start moves past it, so the requested range can
        /// never be reversed from this side.
        /// </summary>
        private void TimePickerfrom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (tpRequestFrom.Time > tpRequestTo.Time)
                {
                    tpRequestTo.Time = tpRequestFrom.Time;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Handles focus and value changes of both request pickers. It records which picker was
        /// focused, applies the app time format, and redraws both time labels and the duration.
        /// </summary>
        private void TpRequestFrom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "IsFocused")
                {
                    // The sender is compared by Id to tell the from-picker and the to-picker
                    // apart, since both share this handler.
                    var rand = (TimePicker)sender;
                    if (rand.Id.Equals(tpRequestFrom.Id))
                    {
                        isFromTimeClicked = true;
                    }
                    else if (rand.Id.Equals(tpRequestTo.Id))
                    {
                        isToTimeClicked = true;
                    }
                }
                // With any format other than "HH:mm", the pickers fall back to a 12-hour display
                // with an AM/PM marker.
                if (App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                    tpRequestTo.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                    tpRequestTo.Format = "hh:mm a";
                }
            }
            catch (Exception)
            {
            }
            
            try
            {
                // Both times are anchored to the selected overtime date, so the overnight check
                // below can add a day to the end.
                DateTime StartTime = dtpOvertime.Date.Add(tpRequestFrom.Time);
                DateTime EndTime = dtpOvertime.Date.Add(tpRequestTo.Time);
                var startTimeColor = Color.Black;
                var endTimeColor = Color.Black;

                if (App.isDarkMode)
                {
                    startTimeColor = Color.White;
                    endTimeColor = Color.White;
                }

                // A time of exactly 00:00:01 is shown as the word Ongoing in a smaller blue font
                // in place of a clock time.
                if (tpRequestFrom.Time.Hours == 0 && tpRequestFrom.Time.Minutes == 0 && tpRequestFrom.Time.Seconds == 1)
                {
                    SelectTime.Text = "Ongoing";
                    SelectTime.FontSize = 14;
                    SelectTime.TextColor = Color.FromHex("#04AAEF");
                    AMorPM.Text = "";
                    SelectTime.Margin = new Thickness(7, 0, 0, 0);
                }
                else
                {
                    SelectTime.Text = string.Format("{0: h:mm}", StartTime);
                    AMorPM.Text = string.Format("{0: tt}", StartTime);
                    SelectTime.TextColor = startTimeColor;
                    SelectTime.FontSize = 20;
                    SelectTime.Margin = 0;
                    
                }

                if (tpRequestTo.Time.Hours == 0 && tpRequestTo.Time.Minutes == 0 && tpRequestTo.Time.Seconds == 1)
                {
                    SelectTimeto.Text = "Ongoing";
                    SelectTimeto.FontSize = 14;
                    SelectTimeto.TextColor = Color.FromHex("#04AAEF");
                    AMorPMto.Text = "";
                    SelectTimeto.Margin = new Thickness(7, 0, 0, 0);
                }
                else
                {
                    SelectTimeto.Text = string.Format("{0: h:mm}", EndTime);
                    AMorPMto.Text = string.Format("{0: tt}", EndTime);
                    SelectTimeto.TextColor = endTimeColor;
                    SelectTimeto.FontSize = 20;
                    SelectTimeto.Margin = 0;
                }

                // An end at or before the start is treated as the next day. For example, 22:00 to
                // 02:00 moves the end forward one day, giving 4 h 0 m, shown as "4:0"; equal times
                // give a full 24 hours, whose Hours part is 0.
                if (StartTime.TimeOfDay >= EndTime.TimeOfDay)
                {
                    EndTime = EndTime.AddDays(1);
                    var diff2 = EndTime.Subtract(StartTime);
                    // Only the Hours and Minutes components are joined, and minutes are not
                    // zero-padded.
                    Duration.Text = diff2.Hours.ToString() + ":" + diff2.Minutes.ToString();
                }
                else
                {
                    var diff = EndTime.Subtract(StartTime);
                    Duration.Text = diff.Hours.ToString() + ":" + diff.Minutes.ToString();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirror of TimePickerfrom_PropertyChanged: pulls the start time back to the end time when
        /// the end is moved earlier.
        /// </summary>
        private void TimePickerto_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (tpRequestFrom.Time > tpRequestTo.Time)
                {
                    tpRequestFrom.Time = tpRequestTo.Time;
                }
            }
            catch (Exception)
            {
            }
        }

        private void btnCancelClicked(object sender, EventArgs e)
        {
            Shell.Current.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Sends the attendance request id with the raw from/to TimeSpans to subscribers of
        /// "OTApprove_Object", then returns to the root page. The message is sent before navigation
        /// starts.
        /// </summary>
        private void btnOKClicked(object sender, EventArgs e)
        {
            var json = new JObject();

            json.Add("AttendanceRequestID", current_processing_request.AttendanceRequestIDval);
            json.Add("RequestFrom", this.tpRequestFrom.Time);
            json.Add("RequestTo", this.tpRequestTo.Time);
            MessagingCenter.Send(this, "OTApprove_Object", json);
            Shell.Current.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// disableMultiClick blocks repeated taps while the geo page is being pushed. It is cleared
        /// only after the push completes inside the photo/GPS branch.
        /// </summary>
        private async void TapGestureRecognizer_TappedCheckIn(object sender, EventArgs e)
        {
            if (disableMultiClick) { return; }
            this.disableMultiClick = true;

            Boolean checkIn = true;
            try
            {
                if (App._UseOTCheckInPhoto || App._UseOTGPSCheckIn)
                {
                    // Opens the geo check page in check-in mode, passing the cached employee, time
                    // and origin values.
                    await this.Navigation.PushAsync(new frmgeoOvertimeApprove(_enrollNumber, _employeeName, this.overtimeApproveInOutMap.EmployeeID, _checkinTime, _checkoutTime, checkIn, fromRequest));
                    this.disableMultiClick = false;
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Same flow as the check-in tap, with checkIn false so the geo page opens in check-out
        /// mode.
        /// </summary>
        private async void TapGestureRecognizer_TappedCheckOut(object sender, EventArgs e)
        {
            if (disableMultiClick) { return; }
            this.disableMultiClick = true;

            Boolean checkIn = false;
            try
            {
                if (App._UseOTCheckInPhoto || App._UseOTGPSCheckIn)
                {
                    await this.Navigation.PushAsync(new frmgeoOvertimeApprove(_enrollNumber, _employeeName, this.overtimeApproveInOutMap.EmployeeID, _checkinTime, _checkoutTime, checkIn, fromRequest));
                    this.disableMultiClick = false;
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion Start

        private async void BackIcon_Tapped(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Redraws the day and month labels from the date picker. For example, 5 March gives "5"
        /// and the en-GB abbreviation "Mar", regardless of device culture.
        /// </summary>
        private void DtpOvertime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                selectedDay.Text = dtpOvertime.Date.Day.ToString("d");
                selectedMonth.Text = dtpOvertime.Date.ToString("MMM",
                CultureInfo.CreateSpecificCulture("en-GB"));
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Applies the app time format to tpRequestFrom, then redraws the check-in label from
        /// tpCheckIn anchored to the overtime date.
        /// </summary>
        private void Tpchin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                }
            }
            catch (Exception)
            {
            }

            // This part is outside the try block, so an exception here propagates out of the
            // handler.
            DateTime CheckInTime = dtpOvertime.Date.Add(tpCheckIn.Time);
            CheckinTime.Text = String.Format("{0: h:mm}", CheckInTime);
            CheckinAMorPM.Text = String.Format("{0: tt}", CheckInTime);
        }

        /// <summary>
        /// Applies the app time format to tpRequestFrom, then redraws the check-out label from
        /// tpCheckout in the same way as the check-in handler.
        /// </summary>
        private void Tpchout_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (App.TimeFormat == "HH:mm")
                {
                    tpRequestFrom.Format = "HH:mm";
                }
                else
                {
                    tpRequestFrom.Format = "hh:mm a";
                }
            }
            catch (Exception)
            {
            }

            DateTime checkOutDateTime = dtpOvertime.Date.Add(tpCheckout.Time);
            CheckOutTime.Text = String.Format("{0: h:mm}", checkOutDateTime);
            CheckOutAMorPM.Text = String.Format("{0: tt}", checkOutDateTime);
        }

        /// <summary>
        /// Checking single unchecks double, so at most one option stays checked through these
        /// handlers. Unchecking single leaves approveType as it was.
        /// </summary>
        private void singleOT_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (singleOT.IsChecked == true)
            {
                approveType = 1;
                doubleOT.IsChecked = false;
            }

        }

        /// <summary>
        /// Tap handler that forces the single option on and double off, even if single was already
        /// checked.
        /// </summary>
        private void Check_Single(object sender, EventArgs e)
        {
            approveType = 1;
            doubleOT.IsChecked = false;
            singleOT.IsChecked = true;
        }

        /// <summary>
        /// Checking double sets approveType to 2 and unchecks single. Unchecking double changes
        /// nothing.
        /// </summary>
        private void DoubleOT_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (doubleOT.IsChecked == true)
            {
                approveType = 2;
                singleOT.IsChecked = false;
            }
        }

        /// <summary>
        /// Tap handler that forces the double option on and single off.
        /// </summary>
        private void Check_Double(object sender, EventArgs e)
        {
            approveType = 2;
            doubleOT.IsChecked = true;
            singleOT.IsChecked = false;
        }

        /// <summary>
        /// approveType 0 means neither single nor double was chosen, so an alert is shown and
        /// nothing is sent.
        /// </summary>
        private async void btnApprove_Click(object sender, EventArgs e)
        {
            if (approveType == 0)
            {
                await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: "Please check or double check.", cancel: "OK");
            }
            else
            {
                // Label text and AM/PM are concatenated, so the stored value keeps the leading
                // spaces from the format, for example " 9:05 PM".
                overtimeApproveInOutMap.CheckInTime = CheckinTime.Text + CheckinAMorPM.Text;
                overtimeApproveInOutMap.CheckOutTime = CheckOutTime.Text + CheckOutAMorPM.Text;
                overtimeApproveInOutMap.ActualCheckInTime = attendanceInTime;
                overtimeApproveInOutMap.ActualCheckOutTime = attendanceOutTime;

                // This payload uses OTFrom, OTTo and ApproveType keys under the same message name
                // as btnOKClicked, whose payload has different keys. Subscribers must tell the two
                // shapes apart by key.
                JObject jsonData = new JObject();
                jsonData.Add("OTFrom", this.tpRequestFrom.Time);
                jsonData.Add("OTTo", this.tpRequestTo.Time);
                jsonData.Add("ApproveType", this.approveType);
                MessagingCenter.Send(this, "OTApprove_Object", jsonData);

                // Pops one page, unlike Cancel, OK and Back, which return to the root.
                await Shell.Current.Navigation.PopAsync();
            }
        }
    }
}
