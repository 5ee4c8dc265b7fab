/*
 * A form for creating or editing the user's leave request, possibly on behalf of another employee.
 * The constructor sets up the view model, reads ReasonMandatory from the stored login JSON, and
 * fills the form through ShowLeaveRequest when given a request. That call switches the buttons to
 * update and delete. When the page is opened by id only, ContentPage_Appearing fetches the request
 * and calls ShowLeaveRequest itself. The leave type and the label come back through
 * MessagingCenter subscriptions made on each tap. The employee picked in the autocomplete is kept
 * in the view model's employeeID, which the leave selector receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.LeaveRequests.LeaveLabelPopUp;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace ObveRia.Pages.LeaveRequests
{
    /// <summary>
    /// The constructors the callers use (the leave request list, a notification, a push message),
    /// the form's state, and the leave
    /// and label choice (frmLeaveSelect / LeaveLabelPopUpPage messages), the employee choice of a
    /// request on behalf of another, the gallery attachment and the evening / full-day boxes.
    /// </summary>
    public partial class frm_LeaveRequest : ContentPage
    {
        ViewModels.LeaveRequestViewModel.LeaveRequestViewModel LeaveRequestViewModel;
        dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string titleMessage = "", Message = "", loadingMessage = "";
        string ReasonMandatory = "";
        /// <summary>
        /// Sent as headers with every shared and mobile API call on this form.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string> { { "currentMenu", "Leave Request" } };
        JObject request_json;
        LeaveRequest leaveRequest, objSelectedLeaveRequest;
        /// <summary>
        /// Set only by the one-argument constructor; it makes ContentPage_Appearing load the
        /// request by id.
        /// </summary>
        string _LEAVE_REQUESTID;
        /// <summary>
        /// Leave id, attachment rule and attachment start count of the chosen leave; they are
        /// filled from the selected leave type or from the request being edited.
        /// </summary>
        int CurrentLeaveID;
        int NeedAttachFile;
        int AttachStartCount;
        /// <summary>
        /// Stays empty until a label is chosen or an edited request brings one.
        /// </summary>
        string leaveLabelID = "";
        string filepath, filepath_testimonial1, filepath_testimonial2, filepath_testimonial3;
        string base64_testimonial1, base64_testimonial2, base64_testimonial3, base64Extension = "";
        string[] arr_filepath_testimonial = new string[3];
        string[] arr_base64_testimonial = new string[3];
        string[] fileNameArray = new string[3];
        string str_uploadjson = "";
        /// <summary>
        /// isPress_LeaveSelect stops a second tap from pushing another leave selector.
        /// </summary>
        bool isEdit, isPress_Camera, isPress_LeaveSelect, imagetypecheck, imagesizecheck;
        int photoID;

        /// <summary>From a notification or a push message: the id of the request to open.</summary>
        public frm_LeaveRequest(string leaveRequestID) : this(null, null)
        {
            // The two-argument constructor has already run with nulls, so the form starts as a new
            // request until the load on appearing.
            _LEAVE_REQUESTID = leaveRequestID;
        }

        /// <summary>From the leave request list: none = a new request, else the request to edit
        /// (the history is the list's, not read here).</summary>
        public frm_LeaveRequest(LeaveRequest leaveRequest, LeaveHistory leaveHistory)
        {
            InitializeComponent();
            BindingContext = LeaveRequestViewModel = new ViewModels.LeaveRequestViewModel.LeaveRequestViewModel();

            // Empty login data leaves ReasonMandatory as ""; a missing ReasonMandatory property
            // turns into null through the dynamic cast.
            string login = GlobalFunctions.PreferencesGetLoginData();
            if (!string.IsNullOrEmpty(login))
                ReasonMandatory = (string)((dynamic)JsonConvert.DeserializeObject(login)).ReasonMandatory;

            // Segment 2 is the full-day choice (the full-day box sets 2, the evening box 1), so
            // that is the default.
            SegControl.SelectedSegment = 2;
            if (leaveRequest != null)
                ShowLeaveRequest(leaveRequest);
        }

        /// <summary>
        /// Used by the constructor and by the load-by-id path to fill the form and switch it to
        /// edit mode.
        /// </summary>
        void ShowLeaveRequest(LeaveRequest request)
        {
            // Both fields point to the same request; once it is set, ContentPage_Appearing no
            // longer loads employees or fetches by id.
            leaveRequest = objSelectedLeaveRequest = request;
            CurrentLeaveID = request.LeaveID;
            NeedAttachFile = request.NeedAttFile;
            txtSelectLeave.Text = request.LeaveName;
            // A null date keeps the picker's current value.
            if (request.FromDate != null)
                dtpFrom.Date = request.FromDate.Value;
            if (request.ToDate != null)
                dtpTo.Date = request.ToDate.Value;
            SegControl.SelectedSegment = request.LeaveType;
            txtReason.Text = request.Remark;
            leaveLabelID = request.LeaveLabelID;
            if (!string.IsNullOrEmpty(request.LeaveLabelName))
                lblLeaveLabel.Text = request.LeaveLabelName;
            // Save is hidden, and Update and Delete are shown but enabled only for the exact
            // status "Pending"; e.g. "Approved" leaves both visible and disabled.
            btnSave.IsVisible = false;
            btnUpdate.IsVisible = true;
            btnDelete.IsVisible = true;
            bool pending = request.Status == "Pending";
            btnUpdate.IsEnabled = pending;
            btnDelete.IsEnabled = pending;
            // An existing request can't be moved to another employee, so the on-behalf box is
            // hidden.
            supervisorCheck.IsVisible = false;
        }

        /// <summary>
        /// Runs on every appearance; for a new request the employee list is reloaded each time.
        /// </summary>
        async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (leaveRequest == null)
                await LeaveRequestViewModel.ExecuteGetEmpCommand();
            // Runs only while a request opened by id has not been loaded yet; after
            // ShowLeaveRequest sets leaveRequest, it is skipped.
            if (_LEAVE_REQUESTID != null && leaveRequest == null)
            {
                JObject param = new JObject { { "LeaveRequestIdval", _LEAVE_REQUESTID } };
                string result = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveApprove", "GetLeaveRequestDetail", param, true, headers);
                // The call returns "false" on failure; a "data" that is null or not an object
                // fails the pattern match, so the form stays empty.
                if (result != "false" && JObject.Parse(result)["data"] is JObject data)
                    ShowLeaveRequest(data.ToObject<LeaveRequest>());
            }
        }

        async void LeaveSelect_Tapped(object sender, EventArgs e)
        {
            if (isPress_LeaveSelect)
                return;
            isPress_LeaveSelect = true;
            // employeeID is null unless an employee was picked on behalf, so the selector gets
            // whatever the autocomplete set.
            await Navigation.PushAsync(new frmLeaveSelect(LeaveRequestViewModel.employeeID));
            // Unsubscribing first keeps a single handler, however many times the selector is
            // opened.
            MessagingCenter.Unsubscribe<frmLeaveSelect, LeaveHistory>(this, "Selected_Leave_Object");
            MessagingCenter.Subscribe<frmLeaveSelect, LeaveHistory>(this, "Selected_Leave_Object", async (objSender, arg) =>
            {
                CurrentLeaveID = arg.LeaveID;
                txtSelectLeave.Text = arg.LeaveName;
                // The full leave type list is fetched to read the chosen leave's attachment rule;
                // a "false" result keeps the previous values.
                string result = await HttpGlobalFunction.HttpPostMobileApi("LeaveType", "getAllLeave", null, true, headers);
                if (result != "false")
                {
                    var leave = JsonConvert.DeserializeObject<List<Leave>>(JObject.Parse(result)["data"].ToString()).FirstOrDefault(l => l.LeaveId == arg.LeaveID);
                    // A leave id missing from the list sets both attachment values to 0.
                    NeedAttachFile = leave?.NeedAttachFile ?? 0;
                    AttachStartCount = leave?.AttachStartCount ?? 0;
                }
            });
        }

        async void LeaveLabel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new LeaveLabelPopUpPage());
            // As with the leave selector, the handler is replaced on each tap; the label id and
            // name are stored when the popup sends its choice.
            MessagingCenter.Unsubscribe<LeaveLabelPopUpPage, LabelModel>(this, "leaveLabel");
            MessagingCenter.Subscribe<LeaveLabelPopUpPage, LabelModel>(this, "leaveLabel", (objSender, label) =>
            {
                leaveLabelID = label.LabelId;
                lblLeaveLabel.Text = label.LabelName;
            });
        }

        void supervisorCheck_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // IsChecked is compared with true because it can be null; unchecking clears the chosen
            // tokens and resets employeeID to null.
            EmployeeListView.IsVisible = supervisorCheck.IsChecked == true;
            if (supervisorCheck.IsChecked != true)
            {
                EmployeeListView.Tokens.Clear();
                LeaveRequestViewModel.employeeID = null;
            }
        }

        void EmployeeListView_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke resets paging to row 0 and empties the list before reloading with the
            // new name filter.
            LeaveRequestViewModel.empName = e.NewTextValue ?? "";
            LeaveRequestViewModel.currentRow = 0;
            LeaveRequestViewModel.employeeList.Clear();
            LeaveRequestViewModel.LoadEmployeeListCommand.Execute(null);
        }

        void EmployeeListView_SuggestionItemSelected(object sender, Telerik.XamarinForms.Input.AutoComplete.SuggestionItemSelectedEventArgs e)
        {
            // The suggestion item is a LeaveRequest whose val holds the employee id.
            LeaveRequestViewModel.employeeID = ((LeaveRequest)e.DataItem).val;
        }

        async void btnAttachment_Click(object sender, EventArgs e)
        {
            string photo = await PickPhoto();
            // PickPhoto reports a wrong type or size as marker strings and a cancel as null, which
            // does nothing.
            if (photo == "Invalid_Type" || photo == "Invalid_Size")
                await DisplayAlert(resmgr.GetString("Leave Request", ci), photo == "Invalid_Type" ? "Invalid image type!" : "Invalid image size!", "OK");
            else if (photo != null)
                UplodPhoto(photo);
        }

        /// <summary>
        /// Only a check acts; unchecking the other boxes fires their handlers too, and the full-day
        /// one ignores an uncheck.
        /// </summary>
        private void CheckboxEveningLeave_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxEveningLeave.IsChecked == true)
            {
                checkboxMorningLeave.IsChecked = false;
                checkboxFullDayLeave.IsChecked = false;
                SegControl.SelectedSegment = 1;
                CalculatingDate();
            }
        }

        private void CheckboxFullDayLeave_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxFullDayLeave.IsChecked == true)
            {
                checkboxMorningLeave.IsChecked = false;
                checkboxEveningLeave.IsChecked = false;
                // Full day sets segment 2 and recalculates the dates, like the evening box does
                // with 1.
                SegControl.SelectedSegment = 2;
                CalculatingDate();
            }
        }
    }
}
