/*
 * Builds the app's bottom tab bar from the menu permissions the server returns for the signed-in
 * user. The constructor registers the named routes, then fetches the menu list into
 * App.APPLICATION_MENU, then builds the tabs. The order matters because FindMenuName reads
 * App.APPLICATION_MENU while the tabs are being built. After the tabs exist, any pending page
 * named in App._PAGE is opened by reflection. OnNavigating resets a tab's page stack whenever the
 * user switches tabs.
 */
using ObveRia.Models.Local;
using ObveRia.Pages.Alarm;
using ObveRia.Pages.Announcement;
using ObveRia.Pages.Approve;
using ObveRia.Pages.AttendanceApprove;
using ObveRia.Pages.AttendanceSummary;
using ObveRia.Pages.ClaimApprove;
using ObveRia.Pages.ClaimRequests;
using ObveRia.Pages.DutyRosterPage;
using ObveRia.Pages.Dashboard;
using ObveRia.Pages.EmployeeProfile;
using ObveRia.Pages.geoAttendance;
using ObveRia.Pages.KPI;
using ObveRia.Pages.LeaveApprove;
using ObveRia.Pages.Logs;
using ObveRia.Pages.MoreMenu;
using ObveRia.Pages.MoreMenu.DutySwapRequest;
using ObveRia.Pages.Notification;
using ObveRia.Pages.OvertimeApprove;
using ObveRia.Pages.Payslip;
using ObveRia.Pages.People_Directory;
using ObveRia.Pages.Reports;
using ObveRia.Pages.Request;
using ObveRia.Pages.Request.AttendanceRequests;
using ObveRia.Pages.Request.ClaimRequest;
using ObveRia.Pages.Request.LeaveRequest;
using ObveRia.Pages.Request.OvertimeRequests;
using ObveRia.Pages.TermsandConditions;
using ObveRia.Pages.VisitApprove;
using ObveRia.Pages.VisitCheckInOut;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Shell
    {
        /// <summary>
        /// The six request and approve pages are added to a tab as separate sub-pages only in the
        /// iOS branch, where App._IsSupportXF_Ios is false. On other platforms they are built but
        /// never attached.
        /// </summary>
        private ShellContent attendancerequestshell;
        private ShellContent leaverequestshell;
        private ShellContent overtimerequestshell;
        private ShellContent attendanceapproveshell;
        private ShellContent leaveapproveshell;
        private ShellContent overtimeapproveshell;
        /// <summary>
        /// InitializeComponent must run first because rootTab comes from the XAML. RetrieveAppMenu
        /// must finish before CreateTab, since every permission check reads the menu it loads.
        /// </summary>
        public AppShell() {
            InitializeComponent();
            RegisterRoutes();

            RetrieveAppMenu();

            CreateTab();
        }
        void CreateTab() {
            // Each request flag is computed once and used twice: to decide whether the request tab
            // appears and, on iOS, which sub-pages it holds.
            bool attrequest = FindMenuName(new string[1] { "Attendance Request" });
            bool lvrequest = FindMenuName(new string[1] { "Leave Request" });
            bool otrequest = FindMenuName(new string[1] { "OT Request" });
            attendancerequestshell = new ShellContent() {
                Title = "Attendance",
                ContentTemplate = new DataTemplate(typeof(frmAttendanceRequests))
            };
            leaverequestshell = new ShellContent() {
                Title = "Leave",
                ContentTemplate = new DataTemplate(typeof(frmLeaveRequests))
            };
            overtimerequestshell = new ShellContent() {
                Title = "Overtime",
                ContentTemplate = new DataTemplate(typeof(frmOvertimeRequests))
            };
            attendanceapproveshell = new ShellContent() {
                Title = "Attendance",
                ContentTemplate = new DataTemplate(typeof(frmAttendanceApprove))
            };
            leaveapproveshell = new ShellContent() {
                Title = "Leave",
                ContentTemplate = new DataTemplate(typeof(frmLeaveApprove))
            };
            overtimeapproveshell = new ShellContent() {
                Title = "Overtime",
                ContentTemplate = new DataTemplate(typeof(frmOvertimeApprove))
            };
            // The dashboard tab has no permission check, so it is always the first tab.
            Tab tabbarController = new Tab() {
                Icon = "dashbord.png",
                Items = {
                    new ShellContent() {
                        ContentTemplate = new DataTemplate(typeof(DashboardPage))
                    }
                }
            };
            // Tabs appear in the order they are added: dashboard, check-in, requests, approvals,
            // then More.
            rootTab.Items.Add(tabbarController);

            // Menu names are matched with ==, so the text must match exactly, including case and
            // the slash.
            if (FindMenuName(new string[1] { "Mobile CheckIn/Out" })) {
                tabbarController = new Tab() {
                    Icon = "location.png",
                    Items = {
                    new ShellContent() {
                        ContentTemplate = new DataTemplate(typeof(frmgeoAttendanceRequest))
                    }
                }
                };
                rootTab.Items.Add(tabbarController);
            }

            if (attrequest || lvrequest || otrequest) {
                // Example on iOS without App._IsSupportXF_Ios: if attrequest and otrequest are
                // true and lvrequest is false, the tab holds the Attendance and Overtime pages.
                // Leave is left out.
                if (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios) {
                    tabbarController = new Tab() {
                        Icon = "requested.png",
                    };
                    if (attrequest) {
                        tabbarController.Items.Add(attendancerequestshell);
                    }
                    if (lvrequest) {
                        tabbarController.Items.Add(leaverequestshell);
                    }
                    if (otrequest) {
                        tabbarController.Items.Add(overtimerequestshell);
                    }
                    rootTab.Items.Add(tabbarController);
                } else {
                    // Here a single tabbedRequest page fills the tab. None of the three flags is
                    // passed to it from this code.
                    tabbarController = new Tab() {
                        Icon = "requested.png",
                        Items =
                        {
                            new ShellContent()
                            {
                                ContentTemplate=new DataTemplate(typeof(tabbedRequest))
                            }
                        }
                    };

                    rootTab.Items.Add(tabbarController);
                }
            }

            if (FindMenuName(new string[3] { "Attendance Approve", "Leave Approve", "OT Approve" })) {
                // The approve tab appears if any of the three approve permissions exists. In this
                // branch, which sub-pages it holds is decided by the matching approve permissions.
                if (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios) {
                    tabbarController = new Tab() {
                        Icon = "approved.png",
                    };
                    if (FindMenuName(new string[1] { "Attendance Approve" })) {
                        tabbarController.Items.Add(attendanceapproveshell);
                    }
                    if (FindMenuName(new string[1] { "Leave Approve" })) {
                        tabbarController.Items.Add(leaveapproveshell);
                    }
                    if (FindMenuName(new string[1] { "OT Approve" })) {
                        tabbarController.Items.Add(overtimeapproveshell);
                    }
                    rootTab.Items.Add(tabbarController);
                } else {
                    // As with requests, this branch shows one tabApprove page and passes none of
                    // the individual approve flags to it.
                    tabbarController = new Tab() {
                        Icon = "approved.png",
                        Items =
                        {
                            new ShellContent()
                            {
                                ContentTemplate=new DataTemplate(typeof(tabApprove))
                            }
                        }
                    };

                    rootTab.Items.Add(tabbarController);
                }
            }
            // The More tab is always added and always comes last.
            tabbarController = new Tab() {
                Icon = "more.png",
                Items =
                {
                    new ShellContent()
                    {
                        ContentTemplate=new DataTemplate(typeof(frmMoreMenu))
                    }
                }
            };

            rootTab.Items.Add(tabbarController);

            // App._PAGE and App._PAGE_ID are read only after every tab is in place, so the target
            // page is pushed on top of a complete shell.
            OpenTargetPage(App._PAGE, App._PAGE_ID);
        }

        /// <summary>
        /// TargetPage must be a type name that Type.GetType can resolve, and that type needs a
        /// constructor taking one string, as the notification pages have. It is created by
        /// reflection and given TargetPageID as text.
        /// </summary>
        public void OpenTargetPage(string TargetPage, int TargetPageID)
        {
            // A null or empty name means no page is pending, and nothing is opened.
            if (!string.IsNullOrEmpty(TargetPage))
            {
                // The push is queued on the main thread, so it runs after the constructor that
                // called it has returned.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Type.GetType returns null for a name it cannot resolve. A short name
                        // only resolves if the type is in the calling assembly or the core
                        // library, so other types need an assembly-qualified name.
                        Type pageType = Type.GetType(TargetPage);
                        // Example: a TargetPageID of 42 is passed to the page's constructor as the
                        // string "42".
                        object[] paramaters = new object[] { TargetPageID.ToString() };

                        // The cast with "as" gives null if the created object is not a Page. Any
                        // exception from the lookup, the construction or the push is swallowed, so
                        // startup carries on without the target page.
                        Page _obj = Activator.CreateInstance(pageType, paramaters) as Page;
                        await Navigation.PushAsync(_obj);
                    }
                    catch
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Each name maps to a page type, so Shell can navigate to these pages by name even though
        /// they are not tabs. The names are matched exactly, including case.
        /// </summary>
        private void RegisterRoutes() {
            Routing.RegisterRoute("announcement", typeof(AnnouncementListPage));
            Routing.RegisterRoute("logs", typeof(CheckInOutLogPage));
            Routing.RegisterRoute("attendanceapprovedetail", typeof(AttendanceApproveDetailPage));
            Routing.RegisterRoute("attendancedetail", typeof(frmAttendanceDetail));
            Routing.RegisterRoute("claimselect", typeof(frmClaimSelect));
            Routing.RegisterRoute("claimrequests", typeof(frmClaimRequests));
            Routing.RegisterRoute("claimapprove", typeof(frmClaimApprove));
            Routing.RegisterRoute("dutyswaprequest", typeof(frmDutySwapRequestList));
            Routing.RegisterRoute("dutyswapapprove", typeof(frmDutySwapApprove));
            Routing.RegisterRoute("dutyswaplist", typeof(DutySwappedList));
            Routing.RegisterRoute("employeeinformation", typeof(frmEmployeeInformation));
            Routing.RegisterRoute("employeeinfoedit", typeof(frmEmployeeEdit));
            Routing.RegisterRoute("employeechangepassword", typeof(frmEmployeeChangePassword));
            Routing.RegisterRoute("help", typeof(frmHelp));
            Routing.RegisterRoute("notification", typeof(frmNotification));
            Routing.RegisterRoute("paysliplist", typeof(PayslipListPage));
            Routing.RegisterRoute("setting", typeof(Setting));
            Routing.RegisterRoute("VisitCheckInOutPage", typeof(VisitCheckInOutPage));
            Routing.RegisterRoute("visitEmpList", typeof(frmVisitEmpList));
            Routing.RegisterRoute("peopledirectory", typeof(Peopledirectorypage));
            Routing.RegisterRoute("VisitCheckInOutDetailPage", typeof(VisitCheckInOutDetailPage));
            Routing.RegisterRoute("termsandconditions", typeof(TermsandConditionsPage));
            Routing.RegisterRoute("dutyroster", typeof(frmDutyRosterTabPage));
            Routing.RegisterRoute("myAttachment", typeof(frmMyAttachment));
            Routing.RegisterRoute("kpipage", typeof(KPIPage));
            Routing.RegisterRoute("attendancesummary", typeof(frmAttendanceSummaryPage));
            Routing.RegisterRoute("Alarm", typeof(AlarmListPage));
        }

        /// <summary>
        /// Task.Run(...).Result blocks the calling thread until the request completes. Running the
        /// request on a pool thread keeps its continuations off the UI context that is blocked
        /// here.
        /// </summary>
        public static void RetrieveAppMenu() {
            try {
                string menulist = Task.Run(() => HttpGlobalFunction.HttpPostSharedApi("api", "UserLevel", "GetUserLevelMenuData", null, true, null)).Result;
                // The raw response is saved under "menu_list" before it is parsed, so it is stored
                // even if parsing fails afterwards.
                Preferences.Set("menu_list", menulist);

                // The response must be a JSON object whose "data" member holds the menu array. If
                // the request, the parse or the deserialization throws, the catch leaves
                // App.APPLICATION_MENU exactly as it was.
                App.APPLICATION_MENU = JsonConvert.DeserializeObject<List<ApplicationMenu>>(JObject.Parse(menulist)["data"].ToString());
            } catch {

            }
        }

        /// <summary>
        /// Returns true if any one of the given names appears in App.APPLICATION_MENU. Example: for
        /// the three approve names with only "Leave Approve" present, the result is true. An empty
        /// array returns false.
        /// </summary>
        public bool FindMenuName(string[] menuName) {
            bool Find = false;
            // The loop does not stop at the first match, so every name is checked even after Find
            // is already true.
            for (int x = 0; x < menuName.Length; x++) {
                if (App.APPLICATION_MENU.FindIndex(_x => _x.MenuName == menuName[x]) != -1) {
                    Find = true;
                }
            }

            return Find;
        }

        /// <summary>
        /// When the user switches to another tab section while the current item has pages pushed
        /// above its root, those pages are popped. Coming back to that tab then shows its root
        /// page.
        /// </summary>
        protected override async void OnNavigating(ShellNavigatingEventArgs args) {
            if (args.Source == ShellNavigationSource.ShellSectionChanged &&
                Shell.Current.CurrentItem.Navigation.NavigationStack.Count > 1) {
                // PopToRootAsync(false) skips the animation, so the pop is not visible while the
                // tab switch is happening.
                await Shell.Current.CurrentItem.Navigation.PopToRootAsync(false);
            }
        }
    }
}
