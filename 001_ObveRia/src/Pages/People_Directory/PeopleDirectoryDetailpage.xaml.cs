/*
 * Shows one employee's directory record on a tabbed detail page. The constructor fills the header
 * labels and contact fields from the PeopleDirectory passed in. OnAppearing selects the profile
 * tab and then loads the full record from the server into `info`. Each tab handler colours its own
 * label, shows its own underline box and view, hides the others, and puts a newly built
 * ContentView into that view. The organization, approver and attendance tabs read `info`, so they
 * show server data only after LoadEmployeeInfo has finished. The attendance and additional tabs
 * fetch their own lists first and switch tabs only when a response arrives.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    /// <summary>
    /// People directory detail page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeopleDirectoryDetailpage : ContentPage
    {
        //height width
        public int Height;
        public int Height1;

        //data
        public int id;
        /// <summary>
        /// Taken from the `val` of the PeopleDirectory entry and sent as EmployeeID to
        /// GetCustomDataForEdit, while GetEmployeeByID receives the numeric `id` instead.
        /// </summary>
        public string encryID = string.Empty;
        public string phonenumber;
        public string email;
        /// <summary>
        /// Set to true by both the phone and the email tap before control passes to the platform
        /// dialer or mail composer.
        /// </summary>
        public bool fromPhCall = false;

        /// <summary>
        /// Field initializers run before the constructor body, so this records the main page size
        /// at the moment this page is created.
        /// </summary>
        double deviceheight = Application.Current.MainPage.Height;
        double devicewidth = Application.Current.MainPage.Width;

        string No = string.Empty;

        //language translate
        private ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Captured once when the page is created; it is not read again if the app language changes
        /// later.
        /// </summary>
        private System.Globalization.CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        //Profile
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Holds whichever tab view was built last; each tab loader overwrites it just before
        /// adding it to its own container.
        /// </summary>
        private ContentView content;
        /// <summary>
        /// Replaced as a whole by LoadEmployeeInfo; only its first element is copied into `info`.
        /// </summary>
        public List<EmployeeProfileInfo> EmployeeProfileInfo = new List<EmployeeProfileInfo>();
        public List<Additional> EmployeeAdditionalInfo = new List<Additional>();
        public List<PeopleDirectoryProducts> EmployeeProducts = new List<PeopleDirectoryProducts>();
        /// <summary>
        /// Filled by LoadShift and passed with `info` to the attendance view.
        /// </summary>
        private List<Shift> Shifts = new List<Shift>();

        //image animation design
        public bool Down;

        //viewmodel and model
        private JObject dir_req_json;

        //Emp Info
        public EmployeeProfileInfo info = new EmployeeProfileInfo();
        public Shift shift = new Shift();
        //product tab
        private EmployeePeopleDirectoryTeams productsTap;

        //confirmation page
        private string ConfirmTitle;
        private string ConfirmMessage;
        private string Yes;

        //language translate
        private string SelectedLang;
        /// <summary>
        /// Copy of the employee name taken from the directory entry in the constructor.
        /// </summary>
        private string empName = string.Empty;

        /// <summary>
        /// Builds the page header from the list entry alone, with no server call. The full record
        /// is loaded later by OnAppearing.
        /// </summary>
        public PeopleDirectoryDetailpage(PeopleDirectory tab_request)
        {
            InitializeComponent();
            double width = App._SCREEN_WIDTH;
            double height = App._SCREEN_HEIGHT;
            lblUserName.Text = tab_request.EmployeeName;
            empName = tab_request.EmployeeName;
            lblDesignation.Text = tab_request.Designation;
            lblDepartment.Text = tab_request.Department;
            id = tab_request.EmployeeID;
            encryID = tab_request.val;
            phonenumber = tab_request.Phone;
            email = tab_request.Email;
            // Read before the first layout pass, when Xamarin.Forms reports a view height of -1,
            // so the value here is taken from the unlaid-out frame.
            Height = Convert.ToInt32(MainFrame.Height);
            BackgroundColor = Statics.Palette._bgESSBlue;

            // The team tab is hidden and disabled by default. It is shown only when
            // APPLICATION_MENU holds an entry named "Tasks Assign" or "Tasks Report". Find returns
            // null when nothing matches.
            teamTab.IsVisible = false;
            teams.IsEnabled = false;
            if (App.APPLICATION_MENU.Find(x => x.MenuName == "Tasks Assign" || x.MenuName == "Tasks Report") != null)
            {
                teamTab.IsVisible = true;
                teams.IsEnabled = true;
            }
            imgLoginUserPhoto.Source = tab_request.EmployeeImage;
        }
        /// <summary>
        /// Toggles the upper area between its laid-out position and a position slid up by its own
        /// height. Down records which of the two is showing.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Down == false)
            {
                // Both frames move by the same amount in 200 ms, so they stay aligned. For
                // example, with UpperFrame.Height 150 both end at TranslationY -150. WhenAll makes
                // the arrow and the flag change only after both animations finish, so a tap made
                // during the animation still reads the old Down value.
                await Task.WhenAll(
                UpperFrame.TranslateTo(0, -UpperFrame.Height, 200, null),
                TransactionFrame.TranslateTo(0, -UpperFrame.Height, 200, null)
                );

                Arrow.Source = "arrowdown.gif";
                Down = true;
            }
            else
            {
                // TranslateTo sets a translation offset, so moving back to 0 returns both frames
                // to their laid-out positions.
                await Task.WhenAll(
                UpperFrame.TranslateTo(0, 0, 200, null),
                TransactionFrame.TranslateTo(0, 0, 200, null)
                );
                Arrow.Source = "arrowup.gif";
                Down = false;
            }
        }
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {

        }
        private void profile_Clicked(object sender, EventArgs e)
        {
            try
            {
                profile.TextColor = Color.FromHex("#07A3F2");
                profilebox.IsVisible = true;
                organization.TextColor = Color.FromHex("#8B8B8B");
                organizationbox.IsVisible = false;
                attendance.TextColor = Color.FromHex("#8B8B8B");
                attendancebox.IsVisible = false;
                approveassign.TextColor = Color.FromHex("#8B8B8B");
                approveassignbox.IsVisible = false;
                additional.TextColor = Color.FromHex("#8B8B8B");
                additionalbox.IsVisible = false;
                teams.TextColor = Color.FromHex("#8B8B8B");
                teambox.IsVisible = false;
                organizationalview.IsVisible = false;
                attendanceview.IsVisible = false;
                approverassignview.IsVisible = false;
                additionalview.IsVisible = false;
                teamview.IsVisible = false;
                // profileview keeps the EmployeeInfoProfile that LoadEmployeeInfo placed in it, so
                // switching back to this tab shows that view without rebuilding it.
                profileview.IsVisible = true;
                updateteams.IsVisible = false;

                new EmployeeInfoProfile(id);
            }
            catch (Exception ex)
            {
            }
        }
        private void organization_Clicked(object sender, EventArgs e)
        {
            try
            {
                organization.TextColor = Color.FromHex("#07A3F2");
                organizationbox.IsVisible = true;
                profile.TextColor = Color.FromHex("#8B8B8B");
                profilebox.IsVisible = false;
                attendance.TextColor = Color.FromHex("#8B8B8B");
                attendancebox.IsVisible = false;
                approveassign.TextColor = Color.FromHex("#8B8B8B");
                approveassignbox.IsVisible = false;
                additional.TextColor = Color.FromHex("#8B8B8B");
                additionalbox.IsVisible = false;
                teams.TextColor = Color.FromHex("#8B8B8B");
                teambox.IsVisible = false;
                profileview.IsVisible = false;
                attendanceview.IsVisible = false;
                approverassignview.IsVisible = false;
                additionalview.IsVisible = false;
                teamview.IsVisible = false;
                organizationalview.IsVisible = true;
                updateteams.IsVisible = false;

                // Built from `info`. If the tab is tapped before LoadEmployeeInfo completes, this
                // is the empty EmployeeProfileInfo from the field initializer.
                content = new EmployeeInfoOrganizational(info);
                // Clearing before adding keeps exactly one child in the container, however many
                // times the tab is tapped.
                organizationalview.Children.Clear();
                organizationalview.Children.Add(content);
            }
            catch (Exception ex)
            {
            }
        }
        private async void attendance_Clicked(object sender, EventArgs e)
        {
            // LoadShift is async void, so this handler returns at once. The attendance tab becomes
            // active only after the shift list arrives and deserializes.
            LoadShift();
        }
        private void approveassign_Clicked(object sender, EventArgs e)
        {
            try
            {
                approveassign.TextColor = Color.FromHex("#07A3F2");
                approveassignbox.IsVisible = true;
                organization.TextColor = Color.FromHex("#8B8B8B");
                organizationbox.IsVisible = false;
                attendance.TextColor = Color.FromHex("#8B8B8B");
                attendancebox.IsVisible = false;
                profile.TextColor = Color.FromHex("#8B8B8B");
                profilebox.IsVisible = false;
                additional.TextColor = Color.FromHex("#8B8B8B");
                additionalbox.IsVisible = false;
                teams.TextColor = Color.FromHex("#8B8B8B");
                teambox.IsVisible = false;
                profileview.IsVisible = false;
                organizationalview.IsVisible = false;
                attendanceview.IsVisible = false;
                additionalview.IsVisible = false;
                teamview.IsVisible = false;
                approverassignview.IsVisible = true;
                updateteams.IsVisible = false;

                // Same pattern as the organization tab: the view is built from the `info` loaded
                // by LoadEmployeeInfo and replaces any earlier child.
                content = new EmployeeInfoApproverAssign(info);
                approverassignview.Children.Clear();
                approverassignview.Children.Add(content);
            }
            catch (Exception ex)
            {
            }
        }
        private void additional_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Because LoadAdditional is async void, this catch only sees exceptions thrown
                // before its first await. Later failures are handled inside LoadAdditional.
                LoadAdditional();
            }
            catch (Exception ex)
            {
            }
        }
        private void teams_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The returned task is discarded, so the handler does not wait for it. The
                // surrounding try only sees exceptions thrown before Teams hands back its task.
                _ = Teams(sender, e);
            }
            catch (Exception ex)
            {
            }
        }       
        void onPhoneCallTap(object sender, EventArgs e)
        {
            try
            {
                fromPhCall = true;
                var phone = phonenumber;

                try
                {
                    // Xamarin.Essentials throws ArgumentNullException for a null or empty number
                    // and FeatureNotSupportedException on devices without a dialer. Each is caught
                    // below, so in those cases the tap has no visible effect.
                    PhoneDialer.Open(phonenumber);
                }
                catch (ArgumentNullException anEx)
                {

                }
                catch (FeatureNotSupportedException ex)
                {

                }
                catch (Exception ex)
                {

                }
            }
            catch (Exception ex)
            {
            }

        }
        private async void onEmailTap(object sender, EventArgs e)
        {
            try
            {
                fromPhCall = true;
                var targetEmail = email;
                var messenger = CrossMessaging.Current.EmailMessenger;

                // Only the recipient is set, so the platform composer opens with an empty subject
                // and body for the user to fill in.
                var message = new Xamarin.Essentials.EmailMessage
                {
                    To = new System.Collections.Generic.List<string> { targetEmail}
                };

                await Email.ComposeAsync(message);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs each time the page becomes visible, including on return from the dialer or mail
        /// app. Each time it resets the tabs to profile and reloads the employee record.
        /// </summary>
        protected override void OnAppearing()
        {
            try
            {
                profile.TextColor = Color.FromHex("#07A3F2");
                profilebox.IsVisible = true;
                organizationalview.IsVisible = false;
                attendanceview.IsVisible = false;
                approverassignview.IsVisible = false;
                additionalview.IsVisible = false;
                teamview.IsVisible = false;

                organizationbox.IsVisible = false;
                attendancebox.IsVisible = false;
                approveassignbox.IsVisible = false;
                additionalbox.IsVisible = false;
                teambox.IsVisible = false;
                updateteams.IsVisible = false;

                // Queued onto the main thread because LoadEmployeeInfo replaces the children of
                // profileview. OnAppearing returns without waiting for the load.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await LoadEmployeeInfo();
                });
            }
            catch (Exception ex)
            {
            }
        }
        public async Task LoadEmployeeInfo()
        {
            try
            {
                // The profile view needs only the numeric id, so it is placed before the request
                // runs and is shown even if the request fails.
                content = new EmployeeInfoProfile(id);
                profileview.Children.Clear();
                profileview.Children.Add(content);

                JObject request = new JObject();
                request["EmployeeID"] = id;
                var response = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "GetEmployeeByID",
                    request, true);

                if (response != null)
                {
                    dir_req_json = JObject.Parse(response);
                    EmployeeProfileInfo = JsonConvert.DeserializeObject<List<EmployeeProfileInfo>>(dir_req_json["data"].ToString());
                    // Only the first record is used. An empty "data" array makes this index throw,
                    // which the catch below absorbs, leaving `info` at its previous value.
                    info = EmployeeProfileInfo[0];
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Fetches the shift list with a GET carrying currentMenu as its parameter. The attendance
        /// tab is switched on only after the list deserializes.
        /// </summary>
        public async void LoadShift()
        {
            try
            {
                Dictionary<string, string> data = new Dictionary<string, string>();
                data.Add("currentMenu", "Mobile CheckIn/Out");
                var response = await Util.HttpGlobalFunction.HttpGetShareApi("api", "Shift", "GetShiftListByEmployee", true, data);

                if (response != null)
                {
                    dir_req_json = JObject.Parse(response);

                    var result = dir_req_json["data"].ToString();
                    // If deserialization fails, this inner catch leaves the tab selection and
                    // views as they were.
                    try
                    {
                        Shifts = JsonConvert.DeserializeObject<List<Shift>>(dir_req_json["data"].ToString());

                        attendance.TextColor = Color.FromHex("#07A3F2");
                        attendancebox.IsVisible = true;
                        organization.TextColor = Color.FromHex("#8B8B8B");
                        organizationbox.IsVisible = false;
                        profile.TextColor = Color.FromHex("#8B8B8B");
                        profilebox.IsVisible = false;
                        approveassign.TextColor = Color.FromHex("#8B8B8B");
                        approveassignbox.IsVisible = false;
                        additional.TextColor = Color.FromHex("#8B8B8B");
                        additionalbox.IsVisible = false;
                        teams.TextColor = Color.FromHex("#8B8B8B");
                        teambox.IsVisible = false;
                        profileview.IsVisible = false;
                        organizationalview.IsVisible = false;
                        approverassignview.IsVisible = false;
                        additionalview.IsVisible = false;
                        teamview.IsVisible = false;
                        attendanceview.IsVisible = true;
                        updateteams.IsVisible = false;

                        // The attendance view receives both the employee record and the freshly
                        // loaded shift list.
                        content = new EmployeeInfoAttendance(info, Shifts);
                        attendanceview.Children.Clear();
                        attendanceview.Children.Add(content);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Awaits the request, so the tap handler returns at once and the tab updates when the
        /// server answers.
        /// </summary>
        public async void LoadAdditional()
        {
            try
            {
                JObject request = new JObject();
                request["EmployeeID"] = encryID;
                var response = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "GetCustomDataForEdit",
                    request, true);
                // Only an empty-string response is skipped here. Any other response goes on to
                // JObject.Parse, and parse or lookup failures fall to the outer catch without
                // changing tabs.
                if (response != string.Empty)
                {
                    dir_req_json = JObject.Parse(response);
                    // The custom fields are nested two levels deep, as {"data":{"data":[...]}},
                    // which is why both keys are read before deserializing into Additional items.
                    string result = dir_req_json["data"]["data"].ToString();

                    EmployeeAdditionalInfo = JsonConvert.DeserializeObject<List<Additional>>(result);

                    additional.TextColor = Color.FromHex("#07A3F2");
                    additionalbox.IsVisible = true;
                    organization.TextColor = Color.FromHex("#8B8B8B");
                    organizationbox.IsVisible = false;
                    attendance.TextColor = Color.FromHex("#8B8B8B");
                    attendancebox.IsVisible = false;
                    approveassign.TextColor = Color.FromHex("#8B8B8B");
                    approveassignbox.IsVisible = false;
                    profile.TextColor = Color.FromHex("#8B8B8B");
                    profilebox.IsVisible = false;
                    teams.TextColor = Color.FromHex("#8B8B8B");
                    teambox.IsVisible = false;
                    profileview.IsVisible = false;
                    organizationalview.IsVisible = false;
                    attendanceview.IsVisible = false;
                    approverassignview.IsVisible = false;
                    teamview.IsVisible = false;
                    additionalview.IsVisible = true;
                    updateteams.IsVisible = false;

                    // Built only from the freshly loaded custom fields. It does not read `info`,
                    // so it does not depend on LoadEmployeeInfo having finished.
                    content = new EmployeeInfoAdditional(EmployeeAdditionalInfo);
                    additionalview.Children.Clear();
                    additionalview.Children.Add(content);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Hides the update panel from outside the tab handlers. It contains no await, so it runs
        /// synchronously when called. Every tab switch also hides the same panel.
        /// </summary>
        public async void HideUpdateProduct()
        {
            updateteams.IsVisible = false;
        }
    }
}
