/*
 * Shows one attendance request to an approver and lets them set its type and shift before
 * approving or rejecting. One constructor takes only a request ID; the other takes the request
 * object and employee name and copies the request's IsMultilevel flag. Both size the approve and
 * reject buttons and the spacer between them from the screen width. Checking one attendance type
 * box clears the other type boxes. The shift picker opens as a modal page, and the chosen shift
 * comes back through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.Pages.geoAttendance;
using ObveRia.Resources;
using ObveRia.ViewModels.AttendanceApproveViewModel;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceApproveDetailPage : ContentPage
    {
        JObject att_app_json;
        AttendanceRequest par_request;
        JObject attRequestJson;
        AttendanceApproveViewModel attApproveViewModel;
        private AttendanceRequestApprover lstEmpApprover = new AttendanceRequestApprover();
        /// <summary>
        /// Read once when the page is created; it is empty if no user ID was ever stored.
        /// </summary>
        public string LoginUserId = Preferences.Get("txtUserID", "");
        public string AttendanceRequestSetting = App.isCustomAttRequest;

        public bool IsMultilevel;

        private string _ATT_REQUESTID;

        //--- Multilingual ---///
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Loads localized strings from the assembly that holds TranslateExtension, using the
        /// culture in ci.
        /// </summary>
        readonly dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        readonly dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;

        string titleMessage = "";
        string message = "";
        string loadingStatus = "";
        string LoadingMessage = string.Empty;
        string ConfirmTitle;
        string ConfirmMessage;
        string Yes;
        string No = string.Empty;
        string is_FinalApprover = string.Empty;
        //--- Multilingual ---///

        private List<AttendanceShift> AttendanceShifts = new List<AttendanceShift>();
        /// <summary>
        /// Stays null until the shift picker sends a shift back through the "Attendance_Approve"
        /// message.
        /// </summary>
        private AttendanceShift objSelectedShift;
        private AttendanceShift RequestedShift = new AttendanceShift();
        private string RestrictedSelectShift;
        /// <summary>
        /// Set as soon as the picker opens, even if the user closes it without choosing a shift.
        /// </summary>
        private bool isPress_ShiftSelect;

        public AttendanceApproveDetailPage(string AttendanceRequestID)
        {
            InitializeComponent();
            BindingContext = attApproveViewModel = new AttendanceApproveViewModel(this);
            var ScreenWidth = App._SCREEN_WIDTH;
            // For a screen width of 360, each button is 120 wide and the spacer is 40, so the row
            // uses 280 of the 360.
            stkSeperateApproveAndRejectButton.WidthRequest = (ScreenWidth / 3) / 3;
            ApproveBtn.WidthRequest = ScreenWidth / 3;
            RejectBtn.WidthRequest = ScreenWidth / 3;
            _ATT_REQUESTID = AttendanceRequestID;
        }

        public AttendanceApproveDetailPage(AttendanceRequest _par_request, string EmpName)
        {
            InitializeComponent();
            BindingContext = attApproveViewModel = new AttendanceApproveViewModel(this);
            var ScreenWidth = App._SCREEN_WIDTH;
            stkSeperateApproveAndRejectButton.WidthRequest = (ScreenWidth / 3) / 3;
            ApproveBtn.WidthRequest = ScreenWidth / 3;
            RejectBtn.WidthRequest = ScreenWidth / 3;

            // Only this constructor sets par_request and IsMultilevel; the ID-only constructor
            // keeps just _ATT_REQUESTID.
            par_request = _par_request;
            IsMultilevel = par_request.IsMultilevel;
            txtEmpName.Text = EmpName;
        }


        private async void btnSelectshift_Clicked(object sender, EventArgs e)
        {
            // PushModalAsync completes once the picker is shown, not when it closes, so the
            // subscription below is in place before the user picks a shift.
            await Navigation.PushModalAsync(new frmSelectShift("AttendanceApprove"));
            MessagingCenter.Subscribe<frmSelectShift, AttendanceShift>(this, "Attendance_Approve", (objSender, arg) =>
            {
                lblSelectedShift.VerticalTextAlignment = TextAlignment.Center;
                lblSelectedShift.Text = (arg.Description).ToString();
                objSelectedShift = new AttendanceShift();
                objSelectedShift = arg;
            });

            isPress_ShiftSelect = true;

        }

        private async void BackIcon_Tapped(object sender, EventArgs e)
        {
            // Goes back to the root of the Shell stack, not just one page back.
            await Shell.Current.Navigation.PopToRootAsync();
        }

        private void checkboxInTime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // Acts only when the box becomes checked. Unchecking it leaves the other boxes as they
            // are. Clearing the other boxes fires their handlers, but those return at once because
            // their box is now unchecked.
            if (checkboxInTime.IsChecked == true)
            {
                checkboxOutTime.IsChecked = false;

                checkboxFerryLate.IsChecked = false;

                checkboxOnDuty.IsChecked = false;

                checkboxTravelRequest.IsChecked = false;

                checkboxOffDay.IsChecked = false;

                checkboxWHPDay.IsChecked = false;

                // The location entry belongs only to travel requests, so any other type hides it.
                StkLocation.IsVisible = false;
            }
        }

        private void checkboxOutTime_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxOutTime.IsChecked == true)
            {
                checkboxInTime.IsChecked = false;

                checkboxFerryLate.IsChecked = false;

                checkboxOnDuty.IsChecked = false;

                checkboxTravelRequest.IsChecked = false;

                checkboxOffDay.IsChecked = false;

                checkboxWHPDay.IsChecked = false;

                StkLocation.IsVisible = false;
            }
        }

        private void stackCheckBoxFerryLate_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxFerryLate.IsChecked == true)
            {
                checkboxInTime.IsChecked = false;

                checkboxOutTime.IsChecked = false;

                checkboxOnDuty.IsChecked = false;

                checkboxTravelRequest.IsChecked = false;

                checkboxOffDay.IsChecked = false;

                checkboxWHPDay.IsChecked = false;

                StkLocation.IsVisible = false;
            }
        }

        private void checkboxOnDuty_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxOnDuty.IsChecked == true)
            {
                checkboxInTime.IsChecked = false;

                checkboxOutTime.IsChecked = false;

                checkboxFerryLate.IsChecked = false;

                checkboxTravelRequest.IsChecked = false;

                checkboxOffDay.IsChecked = false;

                checkboxWHPDay.IsChecked = false;

                StkLocation.IsVisible = false;
            }
        }

        private void checkboxTravelRequest_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            if (checkboxTravelRequest.IsChecked == true)
            {
                checkboxInTime.IsChecked = false;

                checkboxOutTime.IsChecked = false;

                checkboxFerryLate.IsChecked = false;

                checkboxOnDuty.IsChecked = false;

                checkboxOffDay.IsChecked = false;

                checkboxWHPDay.IsChecked = false;

                // The from-time section is hidden only here. Choosing another type afterwards does
                // not show it again.
                stkAttendanceFromTime.IsVisible = false;

                StkLocation.IsVisible = true;
                // A request whose AttendanceType is 4 shows its location read-only; any other type
                // lets the approver edit it.
                txtLocation.IsEnabled = par_request.AttendanceType == 4 ? false : true;
            }
        }

        /// <summary>
        /// Shows the shift picker and hides the fixed shift name. CurrentShiftUI does the opposite,
        /// so only one of the two is visible at a time.
        /// </summary>
        private void SelectShiftUI()
        {
            Select_Shift.IsVisible = true;
            shiftName.IsVisible = false;
        }

        private void CurrentShiftUI()
        {
            Select_Shift.IsVisible = false;
            shiftName.IsVisible = true;
        }
    }
}
