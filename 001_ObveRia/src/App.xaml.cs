/*
 * Starts the Xamarin.Forms app and switches between its top-level pages. The constructor restores
 * the saved access token, customer URL and check-in flags from Preferences, picks the UI culture,
 * builds three Material alert dialog styles and applies the saved theme. It then picks the first
 * page: LoadingPage when token, URL and page size are all stored, SelectLanguage on the very first
 * launch, and SplashPage otherwise. GoToRoot later caches the alarm list and swaps in AppShell,
 * GoToLogin returns to SplashPage, and OnResume re-checks the token once a login has succeeded.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using ObveRia.Themes;
using XF.Material.Forms.UI.Dialogs.Configurations;
using Xamarin.Forms.Xaml;
using Plugin.Messaging;
using Device = Xamarin.Forms.Device;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using ObveRia.Views;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using Newtonsoft.Json;
using ObveRia.Models.Local;
using ObveRia.Pages.Payslip;
using ObveRia.Pages.Alarm;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ObveRia.Pages.Splash;
using Plugin.LocalNotification;
using Plugin.Connectivity;
using ObveRia.Pages.PreferedLanguage;
using ObveRia.Pages;
using Plugin.Multilingual;
using System.Threading.Tasks;
using System.Linq;
using Plugin.LatestVersion;
using System.Resources;
using ObveRia.Resources;

namespace ObveRia
{
    public partial class App : Application
    {
        /// <summary>
        /// Order matters: InitializeComponent loads the XAML resources before LoadTheme clears and
        /// refills the merged dictionaries, and app is stored before LoadTheme passes it to
        /// Material.Init.
        /// </summary>
        public App()
        {
            InitializeComponent();
            app = this;
            // The app theme is pinned to Light, so the OS dark-mode setting is not followed; the
            // light or dark look is chosen by LoadTheme from the IsDarkMode preference.
            Application.Current.UserAppTheme = OSAppTheme.Light;
            // Set early from Preferences, then assigned again further down once any value still
            // held in the app settings has been moved into Preferences.
            HttpGlobalFunction._ACCESS_TOKEN = Preferences.Get("access_token", "");
            HttpGlobalFunction._myOrigin = Preferences.Get("customer_url", "");

            NotificationCenter.Current.NotificationTapped += LoadPageFromNotification;
            // True only on Android when IsPlayServicesAvailable is false; on iOS it is always
            // false.
            _UseCustomOpenStreetMap = Device.RuntimePlatform == Device.Android && !IsPlayServicesAvailable;

            // Only the exact stored value "Myanmar" selects the "my" culture and sets
            // LanguageStatus to 1; any other value, including an empty one, falls back to "en" and
            // leaves LanguageStatus unchanged.
            if (GlobalFunctions.PreferencesGetLanguage() == "Myanmar")
            {
                CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("my");
                LanguageStatus = 1;
            }
            else
            {
                CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en");
            }
            AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo;

            _ = DeviceDisplay.MainDisplayInfo;

            // These experimental flags are set before any MainPage is created, so pages built
            // below can use CarouselView, IndicatorView, RadioButton and brushes.
            Device.SetFlags(new string[] { "CarouselView_Experimental", "IndicatorView_Experimental", "RadioButton_Experimental", "Brush_Experimental" });
            XF.Material.Forms.Material.Init(this);

            // The danger, success and warning configurations share fonts, white background, grey
            // message text, corner radius 8 and all-caps buttons; they differ only in the
            // TitleTextColor and TintColor pair.
            alertDialogDangerConfig = new MaterialAlertDialogConfiguration
            {
                TitleFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("RobotoCondensed_Bold"),
                MessageFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("RobotoRegular"),
                ButtonFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("Roboto-Medium"),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                TitleTextColor = Color.FromHex("#F96094"),
                MessageTextColor = Color.FromHex("#8B8B8B"),
                TintColor = Color.FromHex("#F96094"),
                CornerRadius = 8,
                ButtonAllCaps = true
            };
            alertDialogSuccessConfig = new MaterialAlertDialogConfiguration
            {
                TitleFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("RobotoCondensed_Bold"),
                MessageFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("RobotoRegular"),
                ButtonFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("Roboto-Medium"),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                TitleTextColor = Color.FromHex("#35E4AE"),
                MessageTextColor = Color.FromHex("#8B8B8B"),
                TintColor = Color.FromHex("#35E4AE"),
                CornerRadius = 8,
                ButtonAllCaps = true
            };
            alertDialogWarningConfig = new MaterialAlertDialogConfiguration
            {
                TitleFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("RobotoCondensed_Bold"),
                MessageFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("RobotoRegular"),
                ButtonFontFamily = XF.Material.Forms.Material.GetResource<OnPlatform<string>>("Roboto-Medium"),
                BackgroundColor = Color.FromHex("#FFFFFF"),
                TitleTextColor = Color.FromHex("#FFBD71"),
                MessageTextColor = Color.FromHex("#8B8B8B"),
                TintColor = Color.FromHex("#FFBD71"),
                CornerRadius = 8,
                ButtonAllCaps = true
            };

            LoadTheme();

            // TextResources takes its culture from the platform ILocalize service, not from the
            // saved language preference that set AppResources above.
            TextResources.Culture = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();


            try
            {
                // The update check is queued on the main thread and not awaited, so
                // _IsUpDateAvailable keeps its previous value until the check finishes, and a
                // check that throws leaves it unchanged.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        _IsUpDateAvailable = !(await CrossLatestVersion.Current.IsUsingLatestVersion());
                    }
                    catch { }
                });
                // Crash reports are set to be sent without asking the user each time.
                Crashes.NotifyUserConfirmation(UserConfirmation.AlwaysSend);
            }
            catch { }

            // Only the first three characters of the version are parsed, e.g. "14.5" gives "14."
            // and reads as 14, so the flag is set; "12.4" reads as 12 and leaves it false.
            if (Device.RuntimePlatform == Device.iOS && Convert.ToDouble(Convert.ToString(DeviceInfo.Version).Substring(0, 3)) >= 13)
            {
                _IsSupportXF_Ios = true;
            }

            // Uses the same three-character parse as the iOS check above, on every platform.
            OSVersion = Convert.ToDouble(Convert.ToString(DeviceInfo.Version).Substring(0, 3));
            string accessToken = Preferences.Get("access_token", "");
            string customer_url = Preferences.Get("customer_url", "");
            string page_size = Preferences.Get("page_size", "");

            // A token missing from Preferences is read from the app setting, copied into
            // Preferences, and the app setting is then blanked so it is moved only once;
            // customer_url follows the same steps, while page_size is copied but its app setting
            // is kept.
            if (string.IsNullOrEmpty(accessToken))
            {
                accessToken = GlobalFunctions.ReadAppSetting("access_token");
                Preferences.Set("access_token", accessToken);
                GlobalFunctions.WriteAppSetting("access_token", "");
            }
            if (string.IsNullOrEmpty(customer_url))
            {
                customer_url = GlobalFunctions.ReadAppSetting("customer_url");
                Preferences.Set("customer_url", customer_url);
                GlobalFunctions.WriteAppSetting("customer_url", "");
            }
            if (string.IsNullOrEmpty(page_size))
            {
                page_size = GlobalFunctions.ReadAppSetting("page_size");
                Preferences.Set("page_size", page_size);
            }

            HttpGlobalFunction._ACCESS_TOKEN = accessToken;
            HttpGlobalFunction._myOrigin = customer_url;
            // Each flag is true only when the preference holds exactly "1"; a missing key defaults
            // to "" and gives false.
            _UseGPSCheckIn = Preferences.Get("_UseGPSCheckIn", "") == "1" ? true : false;
            _UseCheckInPhoto = Preferences.Get("_UseCheckInPhoto", "") == "1" ? true : false;
            _UseOTCheckInPhoto = Preferences.Get("_UseOTCheckInPhoto", "") == "1" ? true : false;
            _UseOTGPSCheckIn = Preferences.Get("_UseOTGPSCheckIn", "") == "1" ? true : false;

            // All three values must be non-empty to skip the language and splash pages; an empty
            // page_size alone sends the user back through them.
            if (accessToken.Length > 0 && customer_url.Length > 0 && page_size.Length > 0)
            {
                MainPage = new LoadingPage();
            }
            else
            {
                // IsFirstLaunchEver is true only on the first run after install, so language
                // selection appears once and later starts without stored credentials go to
                // SplashPage.
                if (VersionTracking.IsFirstLaunchEver)
                {
                    MainPage = new SelectLanguage();
                }
                else
                {
                    MainPage = new SplashPage();
                }
            }
        }

        /// <summary>
        /// The payload must deserialize to exactly four strings and its first entry must equal
        /// AlarmListPage's full type name; an empty payload, another count or another page name is
        /// ignored. The other three entries are read but do not change where navigation goes.
        /// </summary>
        private void LoadPageFromNotification(NotificationTappedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(e.Data))
                return;

            List<string> datas = ObjectSerializer.DeserializeObject<List<string>>(e.Data);
            if (datas.Count != 4) //pageName, gotoroute, gotorouteid, recordid
                return;

            string pagename = datas[0];
            string gotoroute = datas[1];
            string gotorouteid = datas[2];
            string recordid = datas[3];

            if (pagename != typeof(Pages.Alarm.AlarmListPage).FullName)
                return;

            // The alarm list opens in the shell; a tap while another main page is shown is ignored.
            _ = Shell.Current?.Navigation.PushAsync(new AlarmListPage());
        }

        /// <summary>
        /// Being async void, callers cannot await it or see its errors. It marks the login as
        /// successful, requests page 1 with up to 1000 alarms, and stores them as JSON in
        /// NotificationList, or "" when the list is empty. The finally block always runs, so
        /// AppShell replaces the main page and VersionUpdate is called even when the request or
        /// parsing throws.
        /// </summary>
        public static async void GoToRoot()
        {
            try
            {
                Preferences.Set("isLoginSuccess", true);

                //load notificationAlarm
                JObject data = new JObject();
                data.Add("pageNumber", 1);
                data.Add("pageSize", 1000);
                Dictionary<string, string> headerList = new Dictionary<string, string>();
                headerList.Add("currentMenu", "Alarm");
                // The currentMenu header names the Alarm menu; the code treats the literal string
                // "false" as a failed call and then keeps the previously stored NotificationList.
                string response = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "GetAlarmList", data, true, headerList);
                if (response != "false")
                {
                    JObject jsonObject = JObject.Parse(response);
                    List<AlarmModel> _alarms = JsonConvert.DeserializeObject<List<AlarmModel>>(jsonObject["data"].ToString());
                    if (_alarms.Count() > 0)
                    {
                        Preferences.Set("NotificationList", JsonConvert.SerializeObject(_alarms));
                    }
                    else
                    {
                        Preferences.Set("NotificationList", "");
                    }
                }

            }
            catch
            {

            }
            finally
            {
                _needTokenExpireCheck = false;

                Application.Current.MainPage = new AppShell();
                GlobalFunctions.VersionUpdate();
            }
        }

        /// <summary>
        /// Any exception while replacing the page is swallowed, leaving the current page in place.
        /// </summary>
        public static void GoToLogin()
        {
            try
            {
                CurrentApp.MainPage = new SplashPage();
            }
            catch { }
        }

        /// <summary>
        /// The action runs only when a connection is reported; otherwise the localized alert is
        /// shown and the action is never run, so callers cannot assume it executed.
        /// </summary>
        public static async Task ExecuteIfConnected(Func<Task> actionToExecuteIfConnected)
        {
            if (IsConnected)
            {
                await actionToExecuteIfConnected();
            }
            else
            {
                await ShowNetworkConnectionAlert();
            }
        }

        /// <summary>
        /// Awaiting DisplayAlert means ExecuteIfConnected completes only after the user dismisses
        /// the alert.
        /// </summary>
        private static async Task ShowNetworkConnectionAlert()
        {
            await CurrentApp.MainPage.DisplayAlert(
             title: TextResources.NetworkConnection_Alert_Title,
             message: TextResources.NetworkConnection_Alert_Message,
             cancel: TextResources.NetworkConnection_Alert_Confirm
             );
        }

        /// <summary>
        /// Read from Plugin.Connectivity on every access, not cached.
        /// </summary>
        public static bool IsConnected => CrossConnectivity.Current.IsConnected;


        /// <summary>
        /// Every merged dictionary is cleared before the theme is added, so only the chosen theme
        /// dictionary remains; Material.Init then runs again with the stored app instance. If
        /// MergedDictionaries is null, only isDarkMode changes.
        /// </summary>
        public static void LoadTheme()
        {
            isDarkMode = Preferences.Get("IsDarkMode", false);

            ICollection<ResourceDictionary> mergedDictionaries = Current.Resources.MergedDictionaries;
            if (mergedDictionaries != null)
            {
                mergedDictionaries.Clear();
                if (isDarkMode)
                {
                    mergedDictionaries.Add(new DarkTheme());
                }
                else
                {
                    mergedDictionaries.Add(new LightTheme());
                }

                XF.Material.Forms.Material.Init(app);
            }
        }

        /// <summary>
        /// App Center analytics and crash reporting are started on each app start, with a key given
        /// only for iOS.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            AppCenter.Start("ios={APPCENTER_IOS_SECRET};",
                typeof(Analytics), typeof(Crashes));
        }

        /// <summary>
        /// The token check runs only after GoToRoot has stored isLoginSuccess as true, and it is
        /// not awaited, so OnResume returns before the check ends.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (Preferences.Get("isLoginSuccess", false))
            {
                CheckTokenExpireAsync(false);
            }
        }

    }
}
