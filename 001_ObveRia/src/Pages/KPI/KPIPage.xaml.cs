/*
 * Shows the portal's KPI assignment list inside a web view and keeps that web view signed in. When
 * the page appears, it reads the customer URL, access token and login data from Preferences. It
 * picks the web origin that matches the configured API server, loads the KPI route and writes
 * those values into the page's localStorage, repeating the writes after every navigation within
 * that origin. Search text is debounced through one shared cancellation source, then either
 * reloads the unfiltered view or builds a filter object from the search term, the selection flags,
 * the chosen departments and the dates.
 */
using ObveRia.Behaviors;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.CommunityToolkit.Effects;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels.KPIViewModel;

namespace ObveRia.Pages.KPI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KPIPage : ContentPage
    {
        public List<Models.Local.Department> tmpdepartment = new List<Models.Local.Department>();
        List<string> CheckDuplicate = new List<string>();
        KPIViewModel kpiviewmodel;

        public string department = string.Empty;
        bool resetStatus;
        public DateTime startdt;
        public DateTime enddt;
        public string startDate;
        public string endDate;
        public string assignment;
        public string employee;
        public string searchvalue;
        public object filters;
        private const string defaultDate = "M/Y";
        const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// employeenameselect and assignmentnameselect decide which fields PerformSearch fills with
        /// the search term; when both are false, both fields get it.
        /// </summary>
        public bool employeenameselect;
        public bool assignmentnameselect;
        public bool departmentnameselect;
        public bool startdateselect;
        public bool startdateselecttrue;
        public bool enddateselect;

        public string keyname;
        public string keyname1;
        public string keyname2;
        public string javascirpt;

        public string _myOrigin, access_token, logindata, customer_url;
        double deviceheight = App._SCREEN_HEIGHT;
        string CurrentDate = DateTime.Now.ToString("yyyy-MM-dd");

        public KPIPage()
        {
            InitializeComponent();
            // The web view is sized from the drawer, so a drawer height of 600 gives a web view
            // height of 564.
            webviewstk.HeightRequest = Drawer.HeightRequest - 36;
            BindingContext = kpiviewmodel = new KPIViewModel();
            loadfilters();
        }

        

        async private void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            // The image stays disabled while navigation is awaited, so a second tap cannot start
            // another navigation.
            personImg.IsEnabled = false;
            await Shell.Current.GoToAsync($"employeeinformation");
            personImg.IsEnabled = true;
        }

        async private void Noti_Tabbed(object sender, EventArgs e)
        {
            notiImg.IsEnabled = false;
            await Shell.Current.GoToAsync($"notification");
            notiImg.IsEnabled = true;
        }

        void loadfilters()
        {
            try
            {
                // ExecuteFilters runs on the main thread after the constructor returns. The
                // surrounding try covers only the scheduling, not exceptions raised inside the
                // async lambda.
                Device.BeginInvokeOnMainThread(async () => {
                    await kpiviewmodel.ExecuteFilters();
                });
            }
            catch { }
        }
        void ContentPage_Appearing(System.Object sender, System.EventArgs e)
        {
            base.OnAppearing();
            // The customer URL is trimmed because it becomes part of the localStorage key names
            // and of the page address.
            _myOrigin = Preferences.Get("customer_url", "")
                                   .Trim();
            access_token = Preferences.Get("access_token", "");
            logindata = Util.GlobalFunctions.PreferencesGetLoginData();
            customer_url = _myOrigin;
            // This runs on every appearance, so the web view reloads and the token is rewritten
            // each time the page is shown.
            LoadKPIWebView();
        }

        public void LoadKPIWebView()
        {
            try
            {
                String CSharpServerURLdata = Preferences.Get("CSharpServerURL", "");
                String allowOrigin = "https://app.hrportal.example/";
                // Each known API server URL maps to its web origin. An empty or unmatched setting
                // falls through to the final else and uses the default origin.
                if (CSharpServerURLdata == "https://api.hrportal.example/v2_2api/")
                {
                    allowOrigin = "https://app.hrportal.example/";
                }
                else if (CSharpServerURLdata == "https://api.hrportal-cloud.example/v2_2api/")
                {
                    allowOrigin = "https://www.hrportal-cloud.example/";
                }
                else if (CSharpServerURLdata == "https://liteapi.hrportal.example/")
                {
                    allowOrigin = "https://lite.hrportal.example/";
                }
                else if (CSharpServerURLdata == "https://payroll-api.bank-client.example/")
                {
                    allowOrigin = "https://payroll.bank-client.example/";
                }
                else if (CSharpServerURLdata == "https://api.partner-host.example/")
                {
                    allowOrigin = "https://web.partner-host.example/";
                }
                else if (CSharpServerURLdata == "https://apitest.hrportal.example/v2_1api/")
                {
                    allowOrigin = "https://test.hrportal.example/";
                }
                else { allowOrigin = "https://app.hrportal.example/"; }

                // The token key name is fixed, while the other two are prefixed with the customer
                // URL; for a customer URL of abc they become abc.customerurl and
                // abc.authorizationData.
                keyname = "jwtToken";
                keyname1 = _myOrigin + ".customerurl";
                keyname2 = _myOrigin + ".authorizationData";
                // The portal reads the token, customer url and login data from localStorage.
                // Values go into single-quoted JavaScript literals, so each is escaped first.
                javascirpt = String.Format("localStorage.setItem('" + JsEscape(keyname) + "', '{0}');localStorage.setItem('" + JsEscape(keyname1) + "', '{1}');localStorage.setItem('" + JsEscape(keyname2) + "', '{2}')", JsEscape(access_token), JsEscape(_myOrigin), JsEscape(logindata));
                // The chosen origin is stored for kpiWebview_Navigated, which writes the values
                // only to pages under this prefix.
                _allowOrigin = allowOrigin;
                // With a customer URL of abc, the source is the origin followed by
                // abc#/kpi-assignment-list.
                kpiWebview.Source = allowOrigin + customer_url + "#/kpi-assignment-list";
                // The script is issued right after Source is set. kpiWebview_Navigated issues it
                // again once a navigation completes.
                kpiWebview.Eval(javascirpt);
            }
            catch { }
        }

        /// <summary>
        /// Rewrites the localStorage entries after every completed navigation within the portal
        /// origin, including in-page route changes.
        /// </summary>
        async private void kpiWebview_Navigated(object sender, WebNavigatedEventArgs e)
        {

            try
            {
                // Until LoadKPIWebView has run, _allowOrigin is null and nothing is written. The
                // prefix match ignores case, and URLs outside the origin never receive the token.
                if (_allowOrigin == null || e.Url == null || !e.Url.StartsWith(_allowOrigin, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                keyname = "jwtToken";
                keyname1 = _myOrigin + ".customerurl";
                keyname2 = _myOrigin + ".authorizationData";
                javascirpt = String.Format("localStorage.setItem('" + JsEscape(keyname) + "', '{0}');localStorage.setItem('" + JsEscape(keyname1) + "', '{1}');localStorage.setItem('" + JsEscape(keyname2) + "', '{2}')", JsEscape(access_token), JsEscape(_myOrigin), JsEscape(logindata));
                await kpiWebview.EvaluateJavaScriptAsync(javascirpt);
            }
            catch { }
        }

        private string _allowOrigin;

        /// <summary>
        /// A null value becomes an empty string. Backslashes are doubled first, so the backslashes
        /// added for quotes and line breaks are not doubled again; for example, it's becomes it\'s
        /// and a\b becomes a\\b.
        /// </summary>
        private static string JsEscape(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        readonly object resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        object ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// Each change cancels the pending delay by swapping in a new source, so only the last
        /// change within 1.5 seconds acts. If a is typed and then b within that time, the first
        /// delay is cancelled and one search runs with ab.
        /// </summary>
        void SearchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                searchvalue = e.NewTextValue;
                // A null NewTextValue throws at Length, and the catch discards the exception.
                if (e.NewTextValue.Length == 0)
                {
                    Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                    // Because of OnlyOnRanToCompletion, a cancelled delay skips its continuation.
                    // The current synchronization context runs the continuation on the UI thread,
                    // where the controls can be touched.
                    Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                        .ContinueWith(delegate {
                            searchbarfilter.IsVisible = false;
                            searchbar.Unfocus();
                            // When the text is cleared, the filter bar is hidden and the web view
                            // reloads without filters.
                            LoadKPIWebView();
                        }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion,
                           TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                    Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                        .ContinueWith(delegate {
                            searchbarfilter.IsVisible = true;
                            // PerformSearch reads the searchvalue field when it fires, which holds
                            // the latest text.
                            PerformSearch(searchvalue);
                        }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion,
                           TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            catch { }
        }

        /// <summary>
        /// The starting instance gives the first Interlocked.Exchange a source to cancel.
        /// </summary>
        CancellationTokenSource throttleCts = new CancellationTokenSource();
        void PerformSearch(string searchval)
        {
            try
            {
                if (employeenameselect == false && assignmentnameselect == false)
                {
                    employee = searchvalue;
                    assignment = searchvalue;

                }
                else
                {
                    if (employeenameselect == true)
                    {
                        employee = searchvalue;
                    }
                    else
                    {
                        employee = null;
                    }
                    if (assignmentnameselect == true)
                    {
                        assignment = searchvalue;
                    }
                    else
                    {
                        assignment = null;
                    }
                }
                // Selected department names are appended as a comma-separated list. Department is
                // cleared first, so each search builds the list afresh.
                department = string.Empty;
                foreach (var model in App.Departments)
                {
                    if (model.isDepartmentSelected)
                    {
                        if (department.Length == 0)
                        {
                            department = model.departmentname.ToString();
                        }
                        else
                        {
                            department = department + "," + model.departmentname.ToString();
                        }
                    }
                }
                // The dates are parsed only when their flags are set; otherwise startdt and enddt
                // keep their previous values, or default(DateTime). Convert.ToDateTime uses the
                // current culture, and text it cannot parse throws, so the catch drops that
                // search.
                if (startdateselect == true)
                {
                    startdt = Convert.ToDateTime(startdate.Text);
                }

                if (enddateselect == true)
                {
                    enddt = Convert.ToDateTime(enddate.Text);
                }
                // The anonymous object carries the five filter values and is passed as dynamic, so
                // the call to LoadKPIWebViewSearch binds at run time.
                filters = new { employee = employee, assignment = assignment, department = department, startdt = startdt, enddt = enddt };

                LoadKPIWebViewSearch((dynamic)filters);
            }
            catch{ }
        }

    }
}
