/*
 * Loads a month of attendance records from the mobile API's Dashboard/GetAttendanceDetail call,
 * keeps those with EarlyOut above zero that fall on neither a holiday nor an off day, and binds
 * them to ListEarlyout, or shows the empty-state label, icon and info text when none match. The
 * two-argument constructor runs Main for the current month, which reuses and refills the response
 * cached in App.DownloadedAttendanceList, and wires the floating menu to push the sibling report
 * pages with the same status and dashboard values. The three-argument constructor fetches a chosen
 * month directly, hides the menu, and sets a flag so the Appearing handler does not reload with
 * Main.
 */
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEarlyout : ContentPage
    {
        /// <summary>
        /// Last parsed API response; its "data" member is the array that becomes AttendanceLog.
        /// </summary>
        private JObject att_json;
        List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
        /// <summary>
        /// Request headers shared by both load paths; they are cleared before each Add because
        /// Dictionary.Add throws on a key that is already present, as it would be on a second load.
        /// </summary>
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Kept so every menu command can hand the same status and dashboard values on to the page
        /// it opens.
        /// </summary>
        public string status1 = "";
        /// <summary>
        /// The string literal converts implicitly to a JToken, so this field starts non-null.
        /// </summary>
        public JToken dashboard1 = "";
        private const string ResourceId = "ObveRia.Resources.AppResources";
        private readonly dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string LoadingMessage = string.Empty;
        /// <summary>
        /// Set only by the three-argument constructor; when null the current month is requested
        /// instead.
        /// </summary>
        string CustomDate;

        /// <summary>
        /// True only for the selected-month page, so that appearing again does not replace its list
        /// with the current month from Main.
        /// </summary>
        bool isAttendanceSummary;

        /// <summary>
        /// Values are stored before InitializeComponent, and Main runs after it, because Main reads
        /// status1 and dashboard1 and touches controls that InitializeComponent creates.
        /// </summary>
        public frmEarlyout(string status, JToken dashboard)
        {
            status1 = status;
            dashboard1 = dashboard;
            InitializeComponent();
            try
            {
                Main();
                // Dims Cover5 while the floating menu is revealed and restores full opacity when
                // it is closed.
                MenuButton5.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton5.isRevealed == true)
                    {
                        Cover5.Opacity = 0.2;
                    }
                    else
                    {
                        Cover5.Opacity = 1;
                    }
                });
                // Each menu item below follows the same steps: collapse the menu with an argument
                // of 200, restore the cover's opacity, then push its report page with the same
                // status and dashboard.
                MenuNewAttendance5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
                });

                MenuNewAbsent5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
                });

                MenuNewApprove5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmLeave(status1, dashboard1));
                });

                MenuNewLate5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmLate(status1, dashboard1));
                });

                MenuNewOff5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
                });

                MenuNewOverTime5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
                });

                // Pushes a new instance of this same page on top of the current one.
                MenuNewEarly5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
                });

                MenuNewPending5.OnClickCommand = new Command(async () =>
                {
                    MenuButton5.Collapse(200);
                    Cover5.Opacity = 1;
                    await Navigation.PushAsync(new frmPending(status1, dashboard1));
                });


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Hides the floating menu because this page shows a chosen month rather than the
        /// dashboard's current one.
        /// </summary>
        public frmEarlyout(string status, JToken dashboard, string selecteddate)
        {
            isAttendanceSummary = true;
            status1 = status;
            dashboard1 = dashboard;
            InitializeComponent();
            CustomDate = selecteddate;
            MenuButton5.IsVisible = false;
            try
            {
                // All loading work is queued on the main thread so the loading dialog and control
                // updates happen there, after the constructor returns.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    LoadingMessage = (string)resmgr.GetString("Loading", ci);
                    UserDialogs.Instance.ShowLoading(LoadingMessage, maskType: MaskType.None);

                    try
                    {
                    // This path neither reads nor writes App.DownloadedAttendanceList, so a chosen
                    // month never replaces the cached current-month response used by Main.
                    if (status1 != null && dashboard1 != null)
                    {
                        headers.Clear();
                        headers.Add("currentMenu", "Dashboard Tab");
                        if (Device.RuntimePlatform == "iOS")
                        {
                            this.Icon = "list.png";
                        }

                        JObject att_data_placeholder = new JObject();
                        if (CustomDate == null)
                        {
                            // Formats the month as two-digit month, a dash, then four-digit year;
                            // month 3 gives "03-" followed by the year.
                            att_data_placeholder.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                        }
                        else
                        {
                            att_data_placeholder.Add("currentMonth", CustomDate);
                        }
                        var att_data = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", att_data_placeholder, true, headers);
                        att_json = JObject.Parse(att_data);
                        List<AttendanceDetail> llstr = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        AttendanceLog = llstr;
                        // Example: a record with EarlyOut 15, Holidays 0 and OffDay 0 is kept; the
                        // same record with OffDay 1 is dropped.
                        var wc_json2 = AttendanceLog.Where(x => x.EarlyOut > 0 && x.Holidays == 0 && x.OffDay == 0).ToList();

                        if (wc_json2.Count() == 0)
                        {
                            lblearlyout.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListEarlyout.SeparatorColor = Color.Transparent;
                            lblearlyoutinfo.IsVisible = true;
                        }
                        else
                        {
                            ListEarlyout.ItemsSource = wc_json2;
                        }

                    }
                    else
                    {
                        lblearlyout.IsVisible = true;
                        Nodataicon.IsVisible = true;
                        ListEarlyout.SeparatorColor = Color.Transparent;
                        lblearlyoutinfo.IsVisible = true;
                    }
                    }
                    catch (Exception ex)
                    {

                    }
                    // Sits after the inner try block, so the loading dialog is closed whether the
                    // load completed or threw.
                    UserDialogs.Instance.HideLoading();
                });

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Called from the constructor and again from the Appearing handler; on the later call the
        /// cached response is usually present, so no second request is made.
        /// </summary>
        public void Main()
        {
            LoadingMessage = (string)resmgr.GetString("Loading", ci);
            UserDialogs.Instance.ShowLoading(LoadingMessage, maskType: MaskType.None);

            // Both values are needed to load; otherwise the page goes straight to its empty state.
            if (status1 != null && dashboard1 != null)
            {
                headers.Clear();
                headers.Add("currentMenu", "Dashboard Tab");
                if (Device.RuntimePlatform == "iOS")
                {
                    this.Icon = "list.png";
                }
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        string selectedResult = string.Empty;

                        // Reuses a response already downloaded by an earlier Main call instead of
                        // posting again; an empty or null cache triggers a request for the current
                        // month.
                        if (string.IsNullOrEmpty(App.DownloadedAttendanceList))
                        {

                            JObject att_data_placeholder = new JObject();
                            att_data_placeholder.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                            selectedResult = await HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", att_data_placeholder, true, headers);
                        }
                        else
                        {
                            selectedResult = App.DownloadedAttendanceList;
                        }
                        att_json = JObject.Parse(selectedResult);

                        List<AttendanceDetail> llstr = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        // Stored only after parsing and deserialising succeed, so a response that
                        // fails to parse is not cached.
                        App.DownloadedAttendanceList = selectedResult;
                        AttendanceLog = llstr;
                        // Same filter as the selected-month path: early-out records on working
                        // days only.
                        var wc_json2 = AttendanceLog.Where(x => x.EarlyOut > 0 && x.Holidays == 0 && x.OffDay == 0).ToList();

                        if (wc_json2.Count() == 0)
                        {
                            lblearlyout.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListEarlyout.SeparatorColor = Color.Transparent;
                            lblearlyoutinfo.IsVisible = true;
                        }
                        else
                        {
                            ListEarlyout.ItemsSource = wc_json2;
                        }

                    }
                    catch (Exception ex)
                    {

                    }
                    // Runs after the try block, so the dialog shown at the start of Main is
                    // dismissed even when the load fails.
                    UserDialogs.Instance.HideLoading();
                });
            }
            else
            {
                // Closed here at once because no queued work will follow on this branch.
                UserDialogs.Instance.HideLoading();
                lblearlyout.IsVisible = true;
                Nodataicon.IsVisible = true;
                ListEarlyout.SeparatorColor = Color.Transparent;
                lblearlyoutinfo.IsVisible = true;
            }
        }


        /// <summary>
        /// Each tap subscribes another handler to ItemSelected, which clears the selection on later
        /// selection events so the same row can be tapped again.
        /// </summary>
        private void TapEarlyout(object sender1, ItemTappedEventArgs e1)
        {
            ListEarlyout.ItemSelected += (sender, e) =>
            {
                ((ListView)sender).SelectedItem = null; //de-select
            };

        }

        public void ResetNavigationStack()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
            });
        }

        /// <summary>
        /// Reloads through Main only for the dashboard page; the selected-month page keeps the list
        /// its constructor loaded.
        /// </summary>
        private void EarlyOutContent_Appearing(object sender, EventArgs e)
        {
            if (isAttendanceSummary == false)
            {
                Main();
            }
            ResetNavigationStack();
        }
    }
}
