/*
 * Shows a list of attendance records, either for the current month or for a month supplied by the
 * caller. The two-argument constructor wires a floating menu whose items each push a sibling
 * report page with the same status and dashboard token, then calls Main, which reuses an app-wide
 * cached response when one exists. The three-argument constructor hides the menu and always
 * fetches the given month. Both paths parse the response's "data" array into AttendanceDetail
 * items and keep only those with a positive AttendanceDay. On each appearance the page reloads
 * (outside summary mode) and trims the navigation stack beneath itself.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Device = Xamarin.Forms.Device;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmAttendance : ContentPage
    {
        /// <summary>
        /// Parsed response from the latest load; only its "data" member is read.
        /// </summary>
        private JObject att_json;

        public string ID = "Attendance1";
        public string status1 = "";
        /// <summary>
        /// Token handed in by the caller and passed unchanged to every page pushed from the menu;
        /// when it or status1 is null, no request is made and the empty state is shown.
        /// </summary>
        public JToken dashboard1 = "";
        List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
        /// <summary>
        /// Reused for every request, which is why each load clears it before adding "currentMenu";
        /// a second Add of the same key would throw.
        /// </summary>
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        private const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Looks up localized strings in the assembly that holds TranslateExtension; paired with ci
        /// to fetch the "Loading" text.
        /// </summary>
        readonly dynamic resmgr = new ResourceManager(ResourceId,
            typeof(TranslateExtension).GetTypeInfo().Assembly);

        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;

        /// <summary>
        /// Month sent as "currentMonth" in summary mode, passed on without reformatting; when null
        /// the current month is sent in "MM-yyyy" form.
        /// </summary>
        public string CustomDate = null;
        public string get_attendancesummary_string = null;
        /// <summary>
        /// Set only by the summary constructor; it stops Appearing from reloading and leaves a
        /// three-page stack alone in ResetNavigationStack.
        /// </summary>
        public bool isAttendanceSummary;

        public frmAttendance(string status, JToken dashboard)
        {
            status1 = status;
            dashboard1 = dashboard;
            InitializeComponent();
            try
            {
                // Main runs before the menu commands are assigned, so an exception thrown
                // synchronously by Main lands in the empty catch and leaves every command below
                // unassigned.
                Main();
                MenuButton.ExtraCommand = new Command(async () =>
                {
                    // Runs when the menu toggles: the cover is dimmed while the menu is open and
                    // restored once it closes.
                    if (MenuButton.isRevealed) Cover.Opacity = 0.2;
                    else Cover.Opacity = 1;
                });

                // Each menu item follows the same order: collapse the menu, restore the cover,
                // then push a new page built from the same status and dashboard token.
                MenuNewAttendance.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
                });

                MenuNewAbsent.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
                });

                MenuNewApprove.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmLeave(status1, dashboard1));
                });

                MenuNewLate.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmLate(status1, dashboard1));
                });

                MenuNewOff.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
                });

                MenuNewOverTime.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
                });

                MenuNewEarly.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
                });

                MenuNewPending.OnClickCommand = new Command(async () =>
                {
                    MenuButton.Collapse(200);
                    Cover.Opacity = 1;
                    await Navigation.PushAsync(new frmPending(status1, dashboard1));
                });
            }
            catch (Exception)
            {
            }
        }

        public frmAttendance(string status, JToken dashboard, string selecteddate)
        {
            isAttendanceSummary = true;
            status1 = status;
            dashboard1 = dashboard;
            InitializeComponent();
            // The summary view offers no menu, so only the list is reachable from it.
            MenuButton.IsVisible = false;

            CustomDate = selecteddate;
            try
            {
                // Loading is queued on the main thread because it updates controls and shows the
                // dialog; the constructor returns before any data arrives.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    LoadingMessage = resmgr.GetString("Loading", ci);
                    UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.None);
                    try
                    {

                    if (status1 != null && dashboard1 != null)
                    {
                        headers.Clear();
                        headers.Add("currentMenu", "Dashboard Tab");

                        if (Device.RuntimePlatform == Device.iOS) Icon = "list.png";

                        JObject attendancedetail = new JObject();

                        // Without a chosen month the current month is sent, formatted as two-digit
                        // month, hyphen, four-digit year.
                        if (CustomDate == null) attendancedetail.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                        else attendancedetail.Add("currentMonth", CustomDate);


                        get_attendancesummary_string =
                            await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail",
                                attendancedetail, true, headers);

                        // If the response has no "data" member or is not valid JSON, parsing
                        // throws; the inner catch swallows it and the list stays empty without the
                        // empty-state labels.
                        att_json = JObject.Parse(get_attendancesummary_string);
                        List<AttendanceDetail> attendanceSummaryJson =
                            JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        AttendanceLog = attendanceSummaryJson;

                        // Records with an AttendanceDay of zero or less are dropped, so a month of
                        // only zero-day entries shows the empty state.
                        var dataList = AttendanceLog.Where(x => x.AttendanceDay > 0).ToList();

                        if (dataList.Count() == 0)
                        {
                            lblatt.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListAttendance.SeparatorColor = Color.Transparent;
                            lblattinfo.IsVisible = true;
                        }
                        else ListAttendance.ItemsSource = dataList;
                    }
                    else
                    {
                        lblatt.IsVisible = true;
                        Nodataicon.IsVisible = true;
                        ListAttendance.SeparatorColor = Color.Transparent;
                        lblattinfo.IsVisible = true;
                    }

                    }
                    catch (Exception)
                    {
                    }

                    // Placed after the inner catch so the loading dialog is hidden on failure as
                    // well as success.
                    UserDialogs.Instance.HideLoading();
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the current month's records, using App.DownloadedAttendanceList as a cache shared
        /// across page instances so reappearing pages avoid a second request.
        /// </summary>
        public void Main()
        {
            LoadingMessage = resmgr.GetString("Loading", ci);
            UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.None);
            if (status1 != null && dashboard1 != null)
            {
                headers.Clear();
                headers.Add("currentMenu", "Dashboard Tab");

                if (Device.RuntimePlatform == Device.iOS) Icon = "list.png";

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        string data;
                        // An empty cache triggers a request; otherwise the stored raw response is
                        // parsed again.
                        if (string.IsNullOrEmpty(App.DownloadedAttendanceList))
                        {
                            JObject attendancedetail = new JObject
                            {
                                {"currentMonth", DateTime.Now.Date.ToString("MM-yyyy")}
                            };
                            data = await HttpGlobalFunction.HttpPostMobileApi("Dashboard",
                                "GetAttendanceDetail", attendancedetail, true, headers);
                        }
                        else
                        {
                            data = App.DownloadedAttendanceList;
                        }

                        att_json = JObject.Parse(data);
                        List<AttendanceDetail> attendanceSummaryJson =
                            JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        AttendanceLog = attendanceSummaryJson;
                        // The cache is written only after parsing and deserializing succeed, so a
                        // response that fails to parse is never stored.
                        App.DownloadedAttendanceList = data;

                        var dataList = AttendanceLog.Where(x => x.AttendanceDay > 0).ToList();

                        if (dataList.Count() == 0)
                        {
                            lblatt.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListAttendance.SeparatorColor = Color.Transparent;
                            lblattinfo.IsVisible = true;
                        }
                        else
                        {
                            ListAttendance.ItemsSource = dataList;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    UserDialogs.Instance.HideLoading();
                });
            }
            else
            {
                // No asynchronous work is queued on this path, so the dialog is hidden at once.
                UserDialogs.Instance.HideLoading();

                lblatt.IsVisible = true;
                Nodataicon.IsVisible = true;
                ListAttendance.SeparatorColor = Color.Transparent;
                lblattinfo.IsVisible = true;
            }
        }

        /// <summary>
        /// Trims pages between the root and this page so that at most one page, a dashboard page,
        /// sits beneath it.
        /// </summary>
        public void ResetNavigationStack()
        {
            // Each removal takes index 1 because removing a page shifts the next one down. With
            // five pages [root, A, B, C, this], A, B and C are removed in turn, leaving [root,
            // this].
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (Navigation.NavigationStack.Count == 5)
                {
                    Page page1 = Navigation.NavigationStack[1];
                    Navigation.RemovePage(page1);

                    Page page2 = Navigation.NavigationStack[1];
                    Navigation.RemovePage(page2);

                    Page page3 = Navigation.NavigationStack[1];
                    Navigation.RemovePage(page3);

                    // A dashboard page is inserted directly below this page unless one is still on
                    // the stack, such as when the root itself is a dashboard page.
                    if (!Navigation.NavigationStack.Any(x => x is Dashboard.DashboardPage))
                        Navigation.InsertPageBefore(new Dashboard.DashboardPage(), this);
                }
                else if (Navigation.NavigationStack.Count == 4)
                {
                    Page page1 = Navigation.NavigationStack[1];
                    Navigation.RemovePage(page1);

                    Page page2 = Navigation.NavigationStack[1];
                    Navigation.RemovePage(page2);

                    if (!Navigation.NavigationStack.Any(x => x is Dashboard.DashboardPage))
                        Navigation.InsertPageBefore(new Dashboard.DashboardPage(), this);
                }
                // A page opened from the attendance history keeps the history beneath it.
                else if (Navigation.NavigationStack.Count == 3 && !isAttendanceSummary)
                {
                    Page page1 = Navigation.NavigationStack[1];
                    Navigation.RemovePage(page1);

                    if (!Navigation.NavigationStack.Any(x => x is Dashboard.DashboardPage))
                        Navigation.InsertPageBefore(new Dashboard.DashboardPage(), this);
                }
            });
        }

        /// <summary>
        /// Fires on every appearance, including returning from a pushed menu page. Outside summary
        /// mode the list is loaded again through Main, which reads the cache when present; the
        /// stack is then trimmed.
        /// </summary>
        private void AttendanceContent_Appearing(object sender, EventArgs e)
        {
            if (!isAttendanceSummary)
                Main();
            ResetNavigationStack();
        }
    }
}
