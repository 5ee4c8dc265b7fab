/*
 * Builds and shows an attendance request: a type (in time, out time, ferry late, on duty, travel
 * request, off day, work from home), a from/to date range with its day count, a shift time, a
 * location and a reason, either for the logged-in user or, with the supervisor box checked, for
 * employees picked as tokens. The segmented control and the row of type checkboxes drive each
 * other: checking a box moves the segment, and a segment change sets the boxes, the type label,
 * the shift time and which panels show. The shift time is taken from the shift picked in the
 * picker, else from the request being edited, else from the view model's current shift. Passing an
 * existing request fills the page from it and swaps the save button for edit and delete.
 */
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.AttendanceRequests;
using ObveRia.Pages.geoAttendance;
using ObveRia.Util;
using ObveRia.ViewModels.AttendanceRequestViewModel;
using MvvmHelpers;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Extensions;
using SegmentedControl.FormsPlugin.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SGDevice = Xamarin.Forms.Device;
using Plugin.Connectivity;

namespace ObveRia.Pages.AttendanceRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceRequestPage : ContentPage
    {
        /// <summary>
        /// Base name of the string resources that the ResourceManager below loads from the assembly
        /// holding TranslateExtension.
        /// </summary>
        private const string ResourceId = "ObveRia.Resources.AppResources";

        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// Read once, when the page is built, from the main page; the shift time panel is given a
        /// third of it.
        /// </summary>
        double devicewidth = Xamarin.Forms.Application.Current.MainPage.Width;
        /// <summary>
        /// Last From date picked; it becomes AttendanceFromDate when the shifts for that day are
        /// fetched.
        /// </summary>
        DateTime selectedDate = DateTime.Now;
        string message = "";
        string titleMessage = "";
        string loadingMessage = "";
        string searchingMessage = string.Empty;

        string LocationMsg = "Please fill your Location.";
        /// <summary>
        /// The request being edited, or null for a new one; the type handlers branch on it to pick
        /// a time and to decide whether a type change resets the dates.
        /// </summary>
        AttendanceRequest current_processing_request;

        string LoadingMessage = string.Empty;
        string ReasonMandatory = string.Empty;

        DateTime LeaveRequestDate;
        AttendanceRequestViewModel AttendanceReqViewModel;

        /// <summary>
        /// While true, a From date change does not fetch shifts.
        /// </summary>
        bool loadStatus;
        string _ATT_REQUESTID;
        string save_att_request;

        /// <summary>
        /// Shift sent back by the shift picker; once set, its times win over every other source
        /// when the type changes.
        /// </summary>
        AttendanceShift objSelectedShift;
        string RestrictedSelectShift;
        bool isPress_ShiftSelect;

        List<int> RemoveEmpList = new List<int>();
        List<string> CheckDuplicate = new List<string>();
        List<AttendanceRequest> lstEmployee = new List<AttendanceRequest>();
        /// <summary>
        /// Replaced on each GetShiftInorOutTime call by the list the shift API returned.
        /// </summary>
        List<AttendanceShift> AttendanceShifts = new List<AttendanceShift>();
        AttendanceShift RequestedShift = new AttendanceShift();
        CancellationTokenSource throttleCts = new CancellationTokenSource();

        /// <summary>
        /// Opens the page for a request known only by its ID: sets the binding context and panel
        /// width and stores the ID, without the date labels, login flags or token handler that the
        /// other constructor sets up.
        /// </summary>
        public AttendanceRequestPage(string AttendanceRequestID)
        {
            InitializeComponent();
            BindingContext = AttendanceReqViewModel = new AttendanceRequestViewModel();

            this._ATT_REQUESTID = AttendanceRequestID;
            shiftTimelayout.WidthRequest = devicewidth / 3;
        }

        /// <summary>
        /// Opens a new request when par_request is null, or an existing one to edit or delete; the
        /// test argument is not read here.
        /// </summary>
        public AttendanceRequestPage(AttendanceRequest par_request = null, string test = null)
        {
            try
            {
                InitializeComponent();
                shiftTimelayout.WidthRequest = devicewidth / 3;
                BindingContext = AttendanceReqViewModel = new AttendanceRequestViewModel();
                // "0": the user picks the shift the request is for; "1": the shift is not chosen.
                string loginData = GlobalFunctions.PreferencesGetLoginData();
                // Without stored login data both flags stay unset, so the checks that compare them
                // to "0" or "1" fail.
                if (!string.IsNullOrEmpty(loginData))
                {
                    dynamic login = Newtonsoft.Json.JsonConvert.DeserializeObject(loginData);
                    RestrictedSelectShift = login.RestrictedSelectShift;
                    // "1": the request is not saved without a reason.
                    ReasonMandatory = login.ReasonMandatory;
                }

                current_processing_request = new AttendanceRequest();
                current_processing_request = par_request;

                // The day and month labels start at today, with the month in en-GB form (e.g.
                // "Mar") whatever the app's culture.
                var now = DateTime.Now;
                selectedDay.Text = now.Day.ToString();
                selectedMonth.Text = now.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
                ToSelectDay.Text = now.Day.ToString();
                ToSelectMonth.Text = now.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));

                // Only a new request listens to the token list, so employeeID follows the picked
                // employees; an edited request keeps the ID it was saved with.
                if (par_request == null)
                {
                    AttendanceReqViewModel.LoadGetEmpTypeCommand.Execute(null);

                    EmployeeListView.Tokens.CollectionChanged += TokensCollectionChanged;
                }
                else
                {
                    // When the request has a requester, its employee row is shown as name and
                    // enroll number, e.g. "Name ( 1234 )", and its val becomes the view model's
                    // employeeID.
                    if (par_request.RequesterId != null)
                    {
                        stkEmployeeName.IsVisible = true;
                        EmpName.Text = par_request.subsituteEmployee + " ( " + par_request.EnrollNumber + " )";
                        AttendanceReqViewModel.employeeID = par_request.val;
                    }
                    // A saved request is shown with its values, to be updated (editIcon) or
                    // deleted (deleteIcon) instead of saved again.
                    segControl.SelectedSegment = par_request.AttendanceType;
                    // Both pickers get the request's from date, or today when it has none, so an
                    // edited request covers one day.
                    dtpFrom.Date = dtpTo.Date = par_request.AttendanceFromDate ?? now;
                    txtLocation.Text = par_request.Location;
                    txtReason.Text = par_request.Reason;
                    saveIcon.IsVisible = false;
                    editIcon.IsVisible = deleteIcon.IsVisible = true;
                    // The delete handler is wired only for an existing request, since only then is
                    // the delete button shown.
                    deleteIcon.Clicked += (s, e) => deleteRequestAsync();
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
        /// <summary>
        /// Updates the From labels, keeps the range ordered, recounts the days and, for the user's
        /// own request, fetches the shifts for the new day and the current type. Example: To is the
        /// 8th and From is set to the 10th, so To moves to the 10th and the total shows 1.
        /// </summary>
        private async void dtpFrom_Clicked(object sender, DateChangedEventArgs e)
        {
            try
            {
                selectedDate = e.NewDate;
                selectedDay.Text = selectedDate.Day.ToString();
                selectedMonth.Text = selectedDate.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
                if (dtpFrom.Date > dtpTo.Date)
                {
                    dtpTo.Date = dtpFrom.Date;
                }
                // The edit button is visible only for an existing request, so there To always
                // follows From and the request stays a single day.
                if (editIcon.IsVisible)
                {
                    dtpTo.Date = dtpFrom.Date;
                }

                CalculatingDate();

                // Requests on behalf of others skip this fetch; their shift comes from the picker
                // opened for the chosen employees.
                if (supervisorCheck.IsChecked == false)
                {
                    if (loadStatus == true)
                    {
                        return;
                    }
                    else
                    {
                        AttendanceRequest objAttendanceRequest = new AttendanceRequest();
                        objAttendanceRequest.AttendanceType = this.segControl.SelectedSegment;
                        objAttendanceRequest.AttendanceFromDate = this.selectedDate;
                        await this.AttendanceReqViewModel.ExecuteGetShiftCommand(objAttendanceRequest);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        /// <summary>
        /// Mirror of the From handler: if To is moved before From, From is pulled back to it, so
        /// the count never goes below one day.
        /// </summary>
        private void dtpTo_Clicked(object sender, DateChangedEventArgs e)
        {
            try
            {
                ToSelectDay.Text = this.dtpTo.Date.Day.ToString("d");
                ToSelectMonth.Text = this.dtpTo.Date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
                if (dtpFrom.Date > dtpTo.Date)
                {
                    dtpFrom.Date = dtpTo.Date;
                }
                CalculatingDate();
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
        /// <summary>
        /// Inclusive day count of the range: the 10th to the 12th gives 2 days of difference plus
        /// 1, so 3; the same day on both gives 1.
        /// </summary>
        public void CalculatingDate()
        {
            try
            {
                var Total1 = this.dtpTo.Date - this.dtpFrom.Date;             
                var Total = Total1.TotalDays + 1;
                this.Total.Text = Total.ToString();
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
        /// <summary>
        /// Each segment checks its own box, unchecks the others and sets the type label; only the
        /// time types (0 in, 1 out, 2 ferry late) fill in a shift time and show the time row, and
        /// only travel request shows the location panel.
        /// </summary>
        private async void SegControl_AttendanceType(object sender, SegmentedControl.FormsPlugin.Abstractions.ValueChangedEventArgs e)
        {
            try
            {
                SegmentedControl.FormsPlugin.Abstractions.SegmentedControl SegmentedControl = (SegmentedControl.FormsPlugin.Abstractions.SegmentedControl)sender;

                if (segControl.SelectedSegment == 0) //IN Time
                {
                    checkboxIntime.IsChecked = true;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = false;
                    checkboxOffday.IsChecked = false;
                    checkboxWFHday.IsChecked = false;
                    AttType.Text = "In Time";

                    // Source order for the time: the shift picked in the picker, then the request
                    // being edited, then the view model's shift.
                    if (objSelectedShift != null)
                    {
                        DateTime dateTime = Convert.ToDateTime(objSelectedShift.DutyIn);

                        AssignShifTime(dateTime);
                    }
                    else if (current_processing_request != null)
                    {
                        // An edited request keeps its own approved time when the new segment
                        // matches its saved type; otherwise the start time (type 1) of its shift
                        // is looked up, falling back to the approved time when the shift is not
                        // found. Example: a saved Out Time request switched to In Time shows its
                        // shift's DutyIn.
                        DateTime current_att_time = Convert.ToDateTime(current_processing_request.ApproveFromTime);
                        if (current_processing_request.AttendanceType != 0)
                        {
                            var shiftInTime = await GetShiftInorOutTime(current_processing_request.ShiftID, 1);
                            current_att_time = Convert.ToDateTime(!string.IsNullOrEmpty(shiftInTime) ? shiftInTime : current_processing_request.ApproveFromTime);
                        }
                        AssignShifTime(current_att_time);
                        
                    }
                    else
                    {
                        // A missing ShiftObj, or a DutyIn that does not convert, throws here and
                        // is ignored, leaving the shown time as it was.
                        try
                        {
                            DateTime dateTime = Convert.ToDateTime(AttendanceReqViewModel.ShiftObj.DutyIn);

                            AssignShifTime(dateTime);

                        }
                        catch (Exception)
                        {

                        }
                    }

                    // The time row is hidden only when App.isCustomAttRequest is "0".
                    ShiftTime.IsVisible = (App.isCustomAttRequest == "0") ? false : true;
                    StkLocation.IsVisible = false;
                }
                else if (segControl.SelectedSegment == 1) //Out Time
                {
                    checkboxIntime.IsChecked = false;
                    checkboxOuttime.IsChecked = true;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = false;
                    checkboxOffday.IsChecked = false;
                    checkboxWFHday.IsChecked = false;
                    AttType.Text = "Out Time";
                    if (objSelectedShift != null)
                    {
                        DateTime dateTime = Convert.ToDateTime(objSelectedShift.DutyOut);
                        AssignShifTime(dateTime);
                    }
                    else if (current_processing_request != null)
                    {
                        // Same choice as for In Time, but the lookup asks for the shift's end time
                        // (type 2, DutyOut) and the saved type compared is 1.
                        DateTime current_att_time = Convert.ToDateTime(current_processing_request.ApproveFromTime);

                        if (current_processing_request.AttendanceType != 1)
                        { 
                            var shiftInTime = await GetShiftInorOutTime(current_processing_request.ShiftID, 2);
                            current_att_time = Convert.ToDateTime(!string.IsNullOrEmpty(shiftInTime) ? shiftInTime : current_processing_request.ApproveFromTime);                           
                        }

                        AssignShifTime(current_att_time);
                    }
                    else
                    {
                        try
                        {
                            DateTime dateTime = Convert.ToDateTime(AttendanceReqViewModel.ShiftObj.DutyOut);
                            AssignShifTime(dateTime);

                        }
                        catch (Exception)
                        {

                        }
                    }
                    ShiftTime.IsVisible = (App.isCustomAttRequest == "0") ? false : true;
                    StkLocation.IsVisible = false;

                }
                else if (segControl.SelectedSegment == 2) //Ferry Late
                {
                    checkboxIntime.IsChecked = false;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = true;
                    checkboxOnduty.IsChecked = false;
                    checkboxOffday.IsChecked = false;
                    checkboxWFHday.IsChecked = false;
                    AttType.Text = "Ferry Late";

                    // Ferry Late takes the shift's start time, as In Time does.
                    if (objSelectedShift != null)
                    {
                        DateTime dateTime = Convert.ToDateTime(objSelectedShift.DutyIn);

                        AssignShifTime(dateTime);
                    } else if (current_processing_request != null)
                    {
                        DateTime current_att_time = Convert.ToDateTime(current_processing_request.ApproveFromTime);
                        // The saved type compared here is 2; any other saved type looks up the
                        // shift's start time.
                        if (current_processing_request.AttendanceType != 2)
                        {
                            var shiftInTime = await GetShiftInorOutTime(current_processing_request.ShiftID, 1);
                            current_att_time = Convert.ToDateTime(!string.IsNullOrEmpty(shiftInTime) ? shiftInTime : current_processing_request.ApproveFromTime);
                        }
                        AssignShifTime(current_att_time);
                    }
                    else
                    {
                        try
                        {
                            DateTime dateTime = Convert.ToDateTime(AttendanceReqViewModel.ShiftObj.DutyIn);

                            AssignShifTime(dateTime);

                        }
                        catch (Exception)
                        {

                        }
                    }
                    
                    ShiftTime.IsVisible = (App.isCustomAttRequest == "0") ? false : true;
                    StkLocation.IsVisible = false;
                    
                }
                else if (segControl.SelectedSegment == 3) //On Duty
                {
                    checkboxIntime.IsChecked = false;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = true;
                    checkboxOffday.IsChecked = false;
                    AttType.Text = "On Duty";
                    ShiftTime.IsVisible = false;
                    StkLocation.IsVisible = false;
                    checkboxWFHday.IsChecked = false;
                }
                else if (segControl.SelectedSegment == 4) //Travel Request
                {
                    checkboxIntime.IsChecked = false;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = false;
                    checkboxTravelRequest.IsChecked = true;
                    checkboxOffday.IsChecked = false;
                    AttType.Text = "Travel Request";
                    ShiftTime.IsVisible = false;
                    StkLocation.IsVisible = true;
                    checkboxWFHday.IsChecked = false;
                }
                else if (segControl.SelectedSegment == 5) //Off Day
                {
                    checkboxIntime.IsChecked = false;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = false;
                    checkboxOffday.IsChecked = true;
                    AttType.Text = "Off Day";
                    ShiftTime.IsVisible = false;
                    StkLocation.IsVisible = false;
                    checkboxWFHday.IsChecked = false;
                }
                else if (segControl.SelectedSegment == 6) // Work From Home
                {
                    checkboxIntime.IsChecked = false;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = false;
                    checkboxOffday.IsChecked = false;
                    AttType.Text = "Work From Home";
                    ShiftTime.IsVisible = false;
                    StkLocation.IsVisible = false;
                    checkboxWFHday.IsChecked = true;
                }

            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        /// <summary>
        /// Only a check does anything: the unchecks made here fire this handler again but fall
        /// through, so setting the other boxes does not loop back into the segment.
        /// </summary>
        private void checkboxIntime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                if (checkboxIntime.IsChecked == true) //In Time
                {
                    segControl.SelectedSegment = 0;
                    checkboxOuttime.IsChecked = false;
                    checkboxFerrylate.IsChecked = false;
                    checkboxOnduty.IsChecked = false;
                    checkboxTravelRequest.IsChecked = false;
                    checkboxOffday.IsChecked = false;
                    checkboxWFHday.IsChecked = false;

                    // The checked box is disabled, so a type can be left only by checking another
                    // one; the rest are enabled again.
                    checkboxIntime.IsEnabled = false;
                    checkboxOuttime.IsEnabled = true;
                    checkboxFerrylate.IsEnabled = true;
                    checkboxOnduty.IsEnabled = true;
                    checkboxTravelRequest.IsEnabled = true;
                    checkboxOffday.IsEnabled = true;
                    checkboxWFHday.IsEnabled = true;

                    // A new request goes back to today on every type change; an edited request
                    // keeps its dates.
                    if (current_processing_request == null)
                    {
                        DateUI();
                    }


                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }

        }

        /// <summary>
        /// Same as the In Time handler for segment 1, but without its catch, so a failure here
        /// reaches the event's caller.
        /// </summary>
        private void checkboxOuttime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxOuttime.IsChecked == true) //Out Time
            {
                segControl.SelectedSegment = 1;
                checkboxIntime.IsChecked = false;
                checkboxFerrylate.IsChecked = false;
                checkboxOnduty.IsChecked = false;
                checkboxTravelRequest.IsChecked = false;
                checkboxOffday.IsChecked = false;
                checkboxWFHday.IsChecked = false;

                checkboxIntime.IsEnabled = true;
                checkboxOuttime.IsEnabled = false;
                checkboxFerrylate.IsEnabled = true;
                checkboxOnduty.IsEnabled = true;
                checkboxTravelRequest.IsEnabled = true;
                checkboxOffday.IsEnabled = true;
                checkboxWFHday.IsEnabled = true;

                if (current_processing_request == null)
                {
                    DateUI();
                }
            }
        }

        /// <summary>
        /// Shows the given time as the request time and keeps it as the time that is sent.
        /// </summary>
        private void AssignShifTime(DateTime dateTime)
        {
            // With App.TimeFormat "HH:mm" a time of 14:30 shows as "14:30"; otherwise it shows as
            // "02:30" with AMPM "PM" from the current culture, while CurrentShiftTime holds
            // 14:30:00 either way.
            AttendanceReqViewModel.SelectedShiftTime = dateTime.ToString(App.TimeFormat == "HH:mm" ? "HH:mm" : "hh:mm");
            AttendanceReqViewModel.CurrentShiftTime = dateTime.TimeOfDay;
            AttendanceReqViewModel.AMPM = dateTime.ToString("tt");
        }

        /// <summary>
        /// Puts both dates of a new request back to today.
        /// </summary>
        private void DateUI()
        {
            // With both dates on today the count becomes 1.
            dtpFrom.Date = DateTime.Today;
            dtpTo.Date = DateTime.Today;
            CalculatingDate();
        }

        /// <summary>
        /// The start (type 1) or end (type 2) time of the given shift among the user's shifts, or
        /// an empty string when it is not found.
        /// </summary>
        private async System.Threading.Tasks.Task<string> GetShiftInorOutTime(string shiftId, int type)
        {
            // The shift list is asked for the logged-in user's valEmpID, sent as {"EmployeeID":
            // [id]}; without login data the array is sent empty.
            var employees = new Newtonsoft.Json.Linq.JArray();
            string loginData = GlobalFunctions.PreferencesGetLoginData();
            if (!string.IsNullOrEmpty(loginData))
                employees.Add(((dynamic)Newtonsoft.Json.JsonConvert.DeserializeObject(loginData)).valEmpID);
            var input = new Newtonsoft.Json.Linq.JObject { { "EmployeeID", employees } };
            string result = await HttpGlobalFunction.HttpPostSharedApi("api", "Shift", "GetShiftListByEmployeeID", input, true, null);
            // The call returns the string "false" on failure, which is treated as no shift found.
            if (result == "false")
                return "";
            // The shift list sits under data.data of the response; a reply of another shape throws
            // to the caller, whose catch reports it.
            AttendanceShifts = Newtonsoft.Json.JsonConvert.DeserializeObject<List<AttendanceShift>>(Newtonsoft.Json.Linq.JObject.Parse(result)["data"]["data"].ToString());
            // Matched by exact ShiftID; no match gives an empty string, which the callers treat as
            // "use the approved time".
            var shift = AttendanceShifts?.Find(s => s.ShiftID == shiftId);
            return shift == null ? "" : (type == 1 ? shift.DutyIn : shift.DutyOut);
        }

        /// <summary>
        /// The employees chosen as tokens are the ones the request is made for, sent as a comma
        /// list of their keys.
        /// </summary>
        private void TokensCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The key list is rebuilt from all tokens on every change: tokens with val "12" and
            // "15" give "12,15", and no tokens give null.
            var keys = new List<string>();
            foreach (AttendanceRequest employee in EmployeeListView.Tokens)
                keys.Add(employee.val);
            AttendanceReqViewModel.employeeID = keys.Count == 0 ? null : string.Join(",", keys);
            // The shift is picked among the chosen employees' shifts, so only once one is chosen.
            shiftName.IsEnabled = keys.Count > 0;
        }

        /// <summary>
        /// Each change of the typed name asks the server again for the matching employees, from
        /// the first page.
        /// </summary>
        private void EmployeeListView_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Resets paging to the first row and clears the old results so matches for the
            // previous text are not mixed in; every text change starts a new load.
            AttendanceReqViewModel.empName = e.NewTextValue ?? "";
            AttendanceReqViewModel.currentRow = 0;
            AttendanceReqViewModel.employeeList.Clear();
            AttendanceReqViewModel.LoadEmployeeListCommand.Execute(null);
        }

        /// <summary>
        /// Opens the shift picker (for the chosen employees when requesting on their behalf) and
        /// keeps the shift it sends back.
        /// </summary>
        private async void btnshift_Clicked(object sender, EventArgs e)
        {
            // With the supervisor box checked the picker is opened in behalf mode with the comma
            // list of chosen employee IDs; otherwise for the user's own shifts.
            await Navigation.PushModalAsync(supervisorCheck.IsChecked
                ? new frmSelectShift("BehalfAttendanceRequest", AttendanceReqViewModel.employeeID) : new frmSelectShift("AttendanceRequest"));
            // The shift sent back is kept in objSelectedShift and its description shown; the shown
            // time takes it up only when the type is next changed.
            MessagingCenter.Subscribe<frmSelectShift, AttendanceShift>(this, "Attendance_Request", (objSender, arg) =>
            {
                objSelectedShift = arg;
                lblSelectedShift.Text = arg.Description;
            });
        }

        private void RemoveTokenTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped remove button's binding context is the token it belongs to; removing it
            // fires TokensCollectionChanged, which rebuilds employeeID.
            EmployeeListView.Tokens.Remove(((BindableObject)sender).BindingContext);
        }
    }
}
