/*
 * Shows the attendance entries that count as an off day or a holiday, in one of two modes. The
 * two-argument constructor is the dashboard mode. In it, Main loads the current month's attendance
 * detail, from the App-level cached string if one is set or else by posting to the mobile API,
 * then filters the entries and binds them to ListOffday, and a floating menu pushes the sibling
 * report pages. The three-argument constructor is the summary mode: it hides that menu and always
 * fetches the caller's month without reading or writing the cache. On each appearing, dashboard
 * mode reloads through Main and trims the navigation stack, while summary mode changes neither.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;
using Plugin.Multilingual;
using System.Resources;
using System.Reflection;
using Acr.UserDialogs;
using Timer = System.Timers.Timer;
using ObveRia.Helpers;

#endregion Using

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOffDay : ContentPage
    {
        public string status1 = "";
        /// <summary>
        /// A plain string converts implicitly to a JToken, so this starts as a string token rather
        /// than null; both constructors overwrite it before any null check reads it.
        /// </summary>
        public JToken dashboard1 = "";
        List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
        Dictionary<string, string> headers = new Dictionary<string, string>();
        JObject att_json;
        /// <summary>
        /// The const ResourceId is declared after this field but can still be used here, because a
        /// const is resolved at compile time rather than by initializer order.
        /// </summary>
        private readonly dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        const string ResourceId = "ObveRia.Resources.AppResources";
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;
        string CustomDate;

        /// <summary>
        /// True only for the three-argument constructor. It hides the menu, stops the Appearing
        /// handler from calling Main and makes ResetNavigationStack leave the stack as it is.
        /// </summary>
        bool isAttendanceSummary = false;

        public frmOffDay(string status, JToken dashboard)
        {
            status1 = status;
            dashboard1 = dashboard;
            InitializeComponent();
            try
            {
                // Main is called here and again by the Appearing handler; the second call finds
                // App.DownloadedAttendanceList already filled by the first successful load and
                // reuses it instead of posting again.
                Main();
                // Dims the cover to 0.2 opacity while the menu is revealed and restores full
                // opacity when it is not.
                MenuButton6.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton6.isRevealed)
                    {
                        Cover6.Opacity = 0.2;
                    }
                    else
                    {
                        Cover6.Opacity = 1;
                    }
                });
                // Every menu item follows the same order: collapse the menu, restore the cover's
                // opacity, then push the target page with the same status and dashboard values
                // this page received.
                MenuNewAttendance6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
                });
                MenuNewAbsent6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
                });
                MenuNewApprove6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmLeave(status1, dashboard1));
                });
                MenuNewLate6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmLate(status1, dashboard1));
                });
                MenuNewOff6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    // This pushes a fresh instance of this same page; its own Appearing call to
                    // ResetNavigationStack removes the pages between the root and it.
                    await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
                });
                MenuNewOverTime6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
                });
                MenuNewEarly6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
                });
                MenuNewPending6.OnClickCommand = new Command(async () =>
                {
                    MenuButton6.Collapse(200);
                    Cover6.Opacity = 1;
                    await Navigation.PushAsync(new frmPending(status1, dashboard1));
                });
            }
            catch (Exception)
            {
            }
        }

        public frmOffDay(string status, JToken dashboard, string selecteddate)
        {
            isAttendanceSummary = true;

            status1 = status;
            dashboard1 = dashboard;
            InitializeComponent();
            CustomDate = selecteddate;
            MenuButton6.IsVisible = false;

            try
            {
                // Only the scheduling of the delegate is covered by the outer try. Errors inside
                // the delegate are caught by its own try.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    LoadingMessage = resmgr.GetString("Loading", ci);
                    UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
                    try
                    {
                    // If either value is null, no request is sent and the empty-state views are
                    // shown straight away.
                    if (status1 != null && dashboard1 != null)
                    {
                        headers.Clear();
                        headers.Add("currentMenu", "Dashboard Tab");
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            this.Icon = "list.png";
                        }
                        JObject obj = new JObject();
                        // With no selected date, the request uses the current month in "MM-yyyy"
                        // form, which is the same form Main sends.
                        if (CustomDate == null)
                        {
                            obj.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                        }
                        else
                        {
                            obj.Add("currentMonth", CustomDate);
                        }

                        string result = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", obj, true, headers);
                        // A failure here is caught inside the delegate, so HideLoading below is
                        // still reached.
                        att_json = JObject.Parse(result);
                        List<AttendanceDetail> list = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        AttendanceLog = list;

                        // An entry is kept if either count is positive. For example, OffDay 0 with
                        // Holidays 1 is kept, while OffDay 0 with Holidays 0 is dropped.
                        List<AttendanceDetail> v_OffDay = AttendanceLog.Where(x => x.OffDay > 0 || x.Holidays > 0).ToList<AttendanceDetail>();
                        // The empty state shows the label, the icon and the info text, and makes
                        // the list separators transparent so no blank rows are drawn.
                        if (v_OffDay.Count() == 0)
                        {
                            lbloffday1.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListOffday.SeparatorColor = Color.Transparent;
                            lbloffdayinfo.IsVisible = true;
                        }
                        else
                        {
                            ListOffday.ItemsSource = v_OffDay;
                        }

                    }
                    else
                    {
                        lbloffday1.IsVisible = true;
                        Nodataicon.IsVisible = true;
                        ListOffday.SeparatorColor = Color.Transparent;
                        lbloffdayinfo.IsVisible = true;
                    }
                    }
                    catch (Exception)
                    {
                    }
                    // This sits after the try/catch rather than inside it, so the loading dialog
                    // is hidden whether the load succeeds, fails or takes the null branch.
                    UserDialogs.Instance.HideLoading();
                });
            }
            catch
            {
            }
        }

        public void Main()
        {
            LoadingMessage = resmgr.GetString("Loading", ci);
            // The dialog is shown before the null check, so both branches must hide it: the else
            // branch does so at once and the other branch does so in the finally block.
            UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

            if (status1 != null && dashboard1 != null)
            {
                headers.Clear();
                headers.Add("currentMenu", "Dashboard Tab");
                if (Device.RuntimePlatform == Device.iOS)
                {
                    this.Icon = "list.png";
                }
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        string result;
                        // An empty or null cached string means nothing has been loaded yet, so the
                        // current month is fetched. Otherwise the cached response is reused with
                        // no network call.
                        if (string.IsNullOrEmpty(App.DownloadedAttendanceList))
                        {
                            JObject obj = new JObject();
                            obj.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                            result = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", obj, true, headers);
                        }
                        else
                        {
                            result = App.DownloadedAttendanceList;
                        }

                        att_json = JObject.Parse(result);
                        List<AttendanceDetail> list = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        // The cache is written only after both parsing and deserializing succeed,
                        // so a response without a usable "data" array is never stored for later
                        // calls.
                        App.DownloadedAttendanceList = result;
                        AttendanceLog = list;
                        List<AttendanceDetail> v_OffDay = AttendanceLog.Where(x => x.OffDay > 0 || x.Holidays > 0).ToList<AttendanceDetail>();
                        if (v_OffDay.Count() == 0)
                        {
                            lbloffday1.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListOffday.SeparatorColor = Color.Transparent;
                            lbloffdayinfo.IsVisible = true;
                        }
                        else
                        {
                            ListOffday.ItemsSource = v_OffDay;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                });
            }
            else
            {
                UserDialogs.Instance.HideLoading();

                lbloffday1.IsVisible = true;
                Nodataicon.IsVisible = true;
                ListOffday.SeparatorColor = Color.Transparent;
                lbloffdayinfo.IsVisible = true;
            }
        }

        void TapOffday(object sender1, ItemTappedEventArgs e1)
        {
            // The added handler sets SelectedItem to null so a row does not stay highlighted; a
            // new subscription is added on every tap.
            ListOffday.ItemSelected += (sender, e) => { ((ListView)sender).SelectedItem = null; };
        }

        /// <summary>
        /// This keeps only the root page and the page that calls it: it removes the entries from
        /// index 1 up to the one below this page.
        /// </summary>
        public void ResetNavigationStack()
        {
            // The stack is changed on the main thread because RemovePage alters the navigation UI.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (Navigation != null)
                {
                    // A page opened from the attendance history keeps the history beneath it.
                    if (Navigation.NavigationStack.Count != 1 && !isAttendanceSummary)
                    {
                        var existingPages = Navigation.NavigationStack.ToList();
                        // Index 0 and the last index are kept. For a stack of four pages (root, A,
                        // B, this page), i runs from 1 to 2 and removes A and B. With two pages,
                        // the loop body never runs.
                        for (int i = 1; i < (existingPages.Count - 1); i++)
                        {
                            this.Navigation.RemovePage(existingPages[i]);
                        }
                    }
                }
            });
        }

        private void DayoffContent_Appearing(object sender, EventArgs e)
        {
            // Summary mode does not reload here, because its data was fetched once for the
            // selected month and Main would replace it with the current month.
            if (!isAttendanceSummary)
            {
                Main();
            }
            // This is called in both modes, but the isAttendanceSummary check inside makes it
            // change nothing in summary mode.
            ResetNavigationStack();
        }
    }
}
