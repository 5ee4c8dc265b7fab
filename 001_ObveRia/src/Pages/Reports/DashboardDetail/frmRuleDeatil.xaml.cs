/*
 * Shows the detail results for one selected rule as a list, fetched from a shared web API. Each
 * constructor stores the status, dashboard token, rule and optional month, sets the title from the
 * rule's formula name and calls Main, which posts the formula name and month and binds the
 * returned items to ListRule, or shows the no-data labels. When the page appears, older pages are
 * trimmed from the navigation stack and Main runs again, so the data is reloaded. Exceptions
 * during loading are swallowed.
 */
using Acr.UserDialogs;
using ObveRia.Extensions;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Geocoder = Xamarin.Forms.Maps.Geocoder;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class frmRuleDeatil : ContentPage
    {
        private const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Main clears and refills this same instance, so it keeps the latest results between
        /// reloads.
        /// </summary>
        public ObservableCollection<RuleDetail> _RuleDetail = new ObservableCollection<RuleDetail>();
        public ObservableCollection<RuleDetail> RuleDetail
        {
            get { return _RuleDetail; }
            set
            {
                _RuleDetail = value;
                OnPropertyChanged("Rules");
            }
        }

        /// <summary>
        /// Main only checks this and dashboard1 for null; either being null shows the no-data state
        /// without a request.
        /// </summary>
        public string status1 = "";
        public JToken dashboard1 = "";

        private List<AttendanceDetail> AttendanceLog = new List<AttendanceDetail>();
        public Rules SelectedRule = new Rules();

        private JObject att_json;

        JObject objDetail = new JObject();

        /// <summary>
        /// Stays null with the three-argument constructor, and Main then asks for the current
        /// month.
        /// </summary>
        string CustomDate;

        /// <summary>
        /// Looks up localized strings, such as the loading message, in the AppResources of the
        /// assembly that holds TranslateExtension, using the culture in ci.
        /// </summary>
        readonly dynamic _resmgr =
            new System.Resources.ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);

        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        string LoadingMessage = string.Empty;

        public List<RuleDetail> ret_ruledetail = new List<RuleDetail>();

        private Dictionary<string, string> headers = new Dictionary<string, string>();


        public frmRuleDeatil(string status, JToken dashboard, Rules selectedrule)
        {
            status1 = status;
            dashboard1 = dashboard;
            SelectedRule = selectedrule;

            // Set before Main runs because ResetNavigationStack compares page titles against it to
            // decide which pages to keep.
            Title = SelectedRule.FormulaName;

            InitializeComponent();

            // Any failure in Main is ignored, so creating the page never throws from here.
            try
            {
                Main();
            }
            catch (Exception)
            {
            }
        }

        public frmRuleDeatil(string status, JToken dashboard, Rules selectedrule, string selecteddate)
        {
            status1 = status;
            dashboard1 = dashboard;
            SelectedRule = selectedrule;
            CustomDate = selecteddate;

            Title = SelectedRule.FormulaName;

            InitializeComponent();

            try
            {
                Main();
            }
            catch (Exception)
            {
            }
        }

        public void Main()
        {
            LoadingMessage = this._resmgr.GetString("Loading", ci);
            UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.None);

            if (status1 != null && dashboard1 != null)
            {
                // Cleared first because Main runs again on every appearance, and adding the same
                // key twice to a Dictionary throws.
                headers.Clear();
                headers.Add("currentMenu", "Dashboard Tab");

                if (Device.RuntimePlatform == "iOS")
                {
                    Icon = (FileImageSource)"list.png";
                }

                // Queued on the main thread because the labels and list are changed after the
                // awaited request returns.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        JObject jsonParam = new JObject();
                        jsonParam.Add("FormulaName", SelectedRule.FormulaName);
                        if (CustomDate == null)
                        {
                            // Sends the year and month in yyyy-MM form with invariant digits, so
                            // the server gets the same format whatever the device culture.
                            jsonParam.Add("CustomDate", DateTime.Now.Date.ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            jsonParam.Add("CustomDate", CustomDate);
                        }

                        // A null result is treated as no data, not as an error.
                        var jsonRes = await HttpGlobalFunction.HttpPostSharedApi("api", "MyAttendance", "GetDetailRuleResultList", jsonParam);

                        if (jsonRes != null)
                        {
                            ret_ruledetail = JsonConvert.DeserializeObject<List<RuleDetail>>(jsonRes);
                            // Refilling the existing collection rather than replacing it keeps the
                            // reference that ListRule.ItemsSource already holds.
                            RuleDetail.Clear();
                            RuleDetail.AddRange(ret_ruledetail);

                            if (RuleDetail.Count() == 0)
                            {
                                lblnodata1.IsVisible = true;
                                Nodataicon.IsVisible = true;
                                ListRule.SeparatorColor = Color.Transparent;
                                lblnodatainfo.IsVisible = true;
                            }
                            else
                            {
                                // ItemsSource is only assigned when there are items; an empty
                                // result leaves the list as it was and shows the no-data labels.
                                ListRule.ItemsSource = RuleDetail;
                            }
                        }
                        else
                        {
                            lblnodata1.IsVisible = true;
                            Nodataicon.IsVisible = true;
                            ListRule.SeparatorColor = Color.Transparent;
                            lblnodatainfo.IsVisible = true;
                        }
                    }
                    catch (Exception)
                    {

                    }

                    // Placed after the try/catch so the loading dialog is hidden even when the
                    // request or parsing fails.
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                });
            }
            else
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                lblnodata1.IsVisible = true;
                Nodataicon.IsVisible = true;
                ListRule.SeparatorColor = Color.Transparent;
                lblnodatainfo.IsVisible = true;

            }
        }

        public void ResetNavigationStack()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {

                    // The stack is copied so pages can be removed while looping; the last entry,
                    // the top page, is dropped so it is never removed. Example: Dashboard, A, B,
                    // this page leaves Dashboard and this page.
                    List<Page> pages = Navigation.NavigationStack.ToList();
                    pages.RemoveAt(pages.Count - 1);
                    foreach (var page in pages)
                    {
                        if (page.Title != "Dashboard" && page.Title != Title)
                        {
                            Navigation.RemovePage(page);
                        }
                    }
                }
                catch (Exception)
                {

                }
            });
        }

        /// <summary>
        /// Each appearance trims the stack and reloads the data, so the first appearance repeats
        /// the request the constructor already started.
        /// </summary>
        private void DayoffContent_Appearing(object sender, EventArgs e)
        {
            ResetNavigationStack();
            Main();
        }

    }
}
