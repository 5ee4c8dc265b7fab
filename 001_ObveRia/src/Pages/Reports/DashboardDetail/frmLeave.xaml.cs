/*
 * Shows the attendance days that count as leave for one month, as a list with an empty-state
 * message when there are none. The two-argument constructor serves the dashboard: it loads through
 * Main and wires the floating menu so each entry opens a sibling report page with the same status
 * and dashboard token. The three-argument constructor serves the attendance summary: it hides that
 * menu and loads the month it is given. Both posts go to Dashboard/GetAttendanceDetail and keep
 * only records whose LeaveDay is above zero. On each appearance the dashboard variant reloads, and
 * both variants then trim the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using ObveRia.Util;
using PCLStorage;
using ObveRia.Models.Local;
using Acr.UserDialogs;
using System.Reflection;
using ObveRia.Helpers;
using Xamarin.Forms.Internals;
using ObveRia.Pages.Reports.DashboardDetail;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Messaging;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.Extensions;
using Plugin.Multilingual;
using System.Resources;
using System.Globalization;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeave : ContentPage
    {
        /// <summary>
        /// Kept so the menu commands can hand the same status and dashboard token to every page
        /// they open; Main and the summary loader also need both to be non-null before they request
        /// data.
        /// </summary>
        public string status1 = "";
        /// <summary>
        /// The empty string becomes a JToken through Newtonsoft's implicit conversion, so the field
        /// is never null before a constructor assigns it.
        /// </summary>
        public Newtonsoft.Json.Linq.JToken dashboard1 = "";
        private Newtonsoft.Json.Linq.JObject? att_json;
        private List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
        /// <summary>
        /// Rebuilt before each request with a single "currentMenu" entry, which is passed to
        /// HttpPostMobileApi along with the filters.
        /// </summary>
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        private const string ResourceId = "ObveRia.Resources.AppResources";
        readonly ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// The culture is read once, when the page is built, and every "Loading" lookup through
        /// resmgr uses it.
        /// </summary>
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string LoadingMessage = string.Empty;
        /// <summary>
        /// Null means the current month; the summary constructor sets it to the month the caller
        /// chose.
        /// </summary>
        private string? CustomDate = null;
        /// <summary>
        /// True only for pages built by the three-argument constructor; it stops Appearing from
        /// reloading through Main and stops ResetNavigationStack from removing pages.
        /// </summary>
        private bool isAttendanceSummary = false;

        public frmLeave(string status, Newtonsoft.Json.Linq.JToken dashboard)
        {
            status1 = status;
            dashboard1 = dashboard;

            InitializeComponent();
            try
            {
                Main();

                // The cover is dimmed to 0.2 opacity while the menu is revealed and restored to 1
                // when it closes.
                MenuButton3.ExtraCommand = new Command(async () =>
                {
                    if (MenuButton3.isRevealed == true)
                    {
                        Cover3.Opacity = 0.2;
                    }
                    else if (MenuButton3.isRevealed == false)
                    {
                        Cover3.Opacity = 1;
                    }
                });

                // Each menu entry follows the same steps: collapse the menu over 200 ms, undim the
                // cover, then push the target page with the current status and dashboard token.
                MenuNewAttendance3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
                });

                MenuNewAbsent3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
                });

                // This entry opens another page of this same type, and ResetNavigationStack later
                // drops the pages left under it.
                MenuNewApprove3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmLeave(status1, dashboard1));
                });

                MenuNewLate3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmLate(status1, dashboard1));
                });

                
                MenuNewOff3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
                });

                MenuNewOverTime3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
                });

                MenuNewEarly3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
                });
                
                MenuNewPending3.OnClickCommand = new Command(async () =>
                {
                    this.MenuButton3.Collapse(duration: 200);
                    Cover3.Opacity = 1;
                    await Navigation.PushAsync(new frmPending(status1, dashboard1));
                });
			}
			catch (Exception ex)
			{
			}
		}

        public frmLeave(string status, Newtonsoft.Json.Linq.JToken dashboard, string selecteddate)
        {
            isAttendanceSummary = true;
            status1 = status;
            dashboard1 = dashboard;

            InitializeComponent();
            CustomDate = selecteddate;
            // The summary variant hides the floating menu, so none of the navigation commands from
            // the other constructor apply to it.
            this.MenuButton3.IsVisible = false;
            try
            {
                // The load is queued on the main thread, so it runs after the constructor returns
                // and can change the list and labels directly.
                Device.BeginInvokeOnMainThread(async () =>
                {

                    LoadingMessage = resmgr.GetString("Loading", ci);
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Clear);

                    if (status1 != null && dashboard1 != null)
                    {
                        headers.Clear();
                        headers.Add("currentMenu", "Dashboard Tab");
                        if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                        {
                            this.Icon = "list.png";
                        }

                        Newtonsoft.Json.Linq.JObject filters = new Newtonsoft.Json.Linq.JObject();
                        // With no chosen month, the filter uses today's date as a two-digit month,
                        // a dash and a four-digit year.
                        if(CustomDate == null)
                        {
                            filters.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                        }
                        else
                        {
                            filters.Add("currentMonth", CustomDate);
                        }

                        try
                        {
                        // This path always fetches and never reads or writes
                        // App.DownloadedAttendanceList, so viewing another month leaves the
                        // dashboard's cached month unchanged.
                        string res3 = await Util.HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", filters, true, headers);
                        att_json = JObject.Parse(res3);
                        var worksheet_json = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        this.AttendanceLog = worksheet_json;

                        // Only records with a positive LeaveDay are kept; a record with LeaveDay
                        // of 0 is dropped.
                        List<AttendanceDetail> leaveList = AttendanceLog.Where(x => x.LeaveDay > 0).ToList();

                        if (leaveList.Count() == 0)
                        {
                            lblleave.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListLeave.SeparatorColor = Color.Transparent;
                            lblleaveinfo.IsVisible = true;
                        }
                        else
                        {
                            ListLeave.ItemsSource = leaveList;
                        }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        this.lblleave.IsVisible = true;
                        this.Nodataicon.IsVisible = true;
                        ListLeave.SeparatorColor = Color.Transparent;
                        this.lblleaveinfo.IsVisible = true;
                    }
                    // The loader is hidden here whether the request succeeded, failed into the
                    // empty catch, or took the null branch.
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Loads the current month's attendance for the dashboard variant, using the app-wide
        /// cached response if one exists. It runs from the constructor and again on every
        /// appearance, so once the first response is cached, later runs take their data from
        /// memory.
        /// </summary>
        public void Main()
        {
            LoadingMessage = resmgr.GetString("Loading", ci);
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Clear);

            // When either value is null, no request is made and the empty-state labels are shown
            // at once.
            if (status1 != null && dashboard1 != null)
            {
                headers.Clear();
                headers.Add("currentMenu", "Dashboard Tab");
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    this.Icon = "list.png";
                }
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        string response = "";
                        // A cached response is reused as it stands, so its month is whatever month
                        // was current when it was downloaded.
                        if(String.IsNullOrEmpty(App.DownloadedAttendanceList))
                        {
                            Newtonsoft.Json.Linq.JObject filters = new Newtonsoft.Json.Linq.JObject();
                            filters.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                            response = await Util.HttpGlobalFunction.HttpPostMobileApi("Dashboard", "GetAttendanceDetail", filters, true, headers);
                        }
                        else
                        {
                            response = App.DownloadedAttendanceList;
                        }
                        
                        att_json = JObject.Parse(response);
                        var worksheet_json = JsonConvert.DeserializeObject<List<AttendanceDetail>>(att_json["data"].ToString());
                        // The cache is written only after parsing and deserialising succeed; a
                        // response without a "data" entry throws before this line and is not
                        // stored.
                        App.DownloadedAttendanceList = response;
                        this.AttendanceLog = worksheet_json;

                        List<AttendanceDetail> leaveList = AttendanceLog.Where(x => x.LeaveDay > 0).ToList();

                        // When the filter leaves nothing, the no-data icon and labels are shown
                        // and the separators are hidden instead of setting ItemsSource.
                        if (leaveList.Count() == 0)
                        {
                            lblleave.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListLeave.SeparatorColor = Color.Transparent;
                            lblleaveinfo.IsVisible = true;
                        }
                        else
                        {
                            ListLeave.ItemsSource = leaveList;
                        }
                    }
                    catch(Exception ex)
                    {
                    }

                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                });
            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                this.lblleave.IsVisible = true;
                this.Nodataicon.IsVisible = true;
                ListLeave.SeparatorColor = Color.Transparent;
                this.lblleaveinfo.IsVisible = true;
            }
        }

        /// <summary>
        /// The tap handler attaches an ItemSelected handler that sets SelectedItem back to null, so
        /// a tapped row does not stay selected.
        /// </summary>
        void TapLeave(object sender1, ItemTappedEventArgs e1)
        {
            ListLeave.ItemSelected += (sender, e) => {

                ((ListView)sender).SelectedItem = null;
            };
        }

        /// <summary>
        /// Removes every page between the root and the top of the stack, but only for the dashboard
        /// variant.
        /// </summary>
        public void ResetNavigationStack()
        {
            Device.BeginInvokeOnMainThread(async () => {

                // Awaiting this short background delay means the stack is read only after the
                // current Appearing handler has returned.
                await Task.Run(() => Thread.Sleep(10));
                var allpages = Navigation.NavigationStack.ToList();
                // The loop stops before the last entry, so only the root (which cannot be removed)
                // and the top page, which is expected to be this one, are kept. A page opened from
                // the attendance history keeps the history beneath it.
                for (var i = 1; i < allpages.Count - 1 && !isAttendanceSummary; i++)
                {
                    var page = allpages[i];
                    this.Navigation.RemovePage(page);
                }
            });
        }

        /// <summary>
        /// Runs each time the page appears, including when a pushed page is popped back to it. The
        /// summary variant skips the reload, so it keeps the month its constructor loaded.
        /// </summary>
        private void ApprovalContent_Appearing(object sender, EventArgs e)
        {
            if(!isAttendanceSummary)
            {
                this.Main();
            }

            ResetNavigationStack();
        }
    }
}
