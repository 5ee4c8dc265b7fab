/*
 * Chooses the app's first real page when this loading screen appears, by checking the saved
 * session with the server. The appearing handler gathers device details and posts them to the
 * token check, then branches on the reply. A "401" reply starts a re-login, either through the
 * browser sign-on flow in SSOReloginAsync or by replaying remembered credentials. A JSON reply has
 * its settings copied into static App fields and Preferences. Every path, including exceptions,
 * ends by replacing Application.Current.MainPage, with SplashPage as the fallback; App fields,
 * Preferences and SecureStorage are the state shared with the rest of the app.
 */
using Acr.UserDialogs;
using ObveRia.Pages.Splash;
using ObveRia.Controls;
using ObveRia.Pages;
using ObveRia.Pages.Payslip;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.RootCheck;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.Resources;
using XF.Material.Forms.Resources.Typography;

namespace ObveRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        /// <summary>
        /// The theme is loaded as soon as the XAML is built, which is before the Appearing handler
        /// can run and navigate away.
        /// </summary>
        public LoadingPage()
        {
            InitializeComponent();
            App.LoadTheme();
        }

        /// <summary>
        /// Being async void, this handler has no caller to receive an exception, so the whole body
        /// is wrapped and any failure falls back to SplashPage.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                // The device ID starts empty and stays empty when the permission check with
                // argument 3 fails; an empty ID is still sent to the server.
                string _DEVICE_ID = "";
                var myDictionary = new Dictionary<string, string>();

                if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3) == true)
                {
                    _DEVICE_ID = DependencyService.Get<IDeviceInfo>().GetIdentifier();
                }
                else
                {
                    _DEVICE_ID = "";
                }

                // On Android the ID is re-read while it is empty or "--", and the loop exits with
                // an empty ID as soon as the permission check fails.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    while (_DEVICE_ID == "" || _DEVICE_ID == "--")
                    {
                        if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3) == true)
                        {
                            _DEVICE_ID = DependencyService.Get<IDeviceInfo>().GetIdentifier();
                        }
                        else
                        {
                            _DEVICE_ID = "";
                            break;
                        }
                    }
                }

                // These headers describe the device for the token check. Missing preferences
                // become empty strings, and LastActivity uses the local clock in its default
                // string form.
                myDictionary.Add("DeviceID", _DEVICE_ID);
                myDictionary.Add("DeviceToken", Preferences.Get("NotiToken", ""));
                myDictionary.Add("LastActivity", Convert.ToString(DateTime.Now));
                myDictionary.Add("AppVersion", Convert.ToString(VersionTracking.CurrentVersion));
                myDictionary.Add("OsVersion", Convert.ToString(DeviceInfo.Version));
                myDictionary.Add("PhoneModel", Convert.ToString(DeviceInfo.Model));
                myDictionary.Add("Uniquekey", Preferences.Get("uniqueKey", ""));

                // If the root check throws, the error is swallowed and the IsRooted key is left
                // out rather than aborting the whole check.
                try
                {
                    myDictionary.Add("IsRooted", Convert.ToString(RootCheck.Current.IsDeviceRooted()));
                }
                catch (Exception)
                {
                }

                // The reply picks the branch. "401" means the stored token was rejected and a
                // re-login is tried. "false" goes to SplashPage. Any other non-empty text is
                // parsed as JSON holding a data object with the user's settings.
                var checkTokenResult = await HttpGlobalFunction.HttpPostMobileApi("AuthenticationTest", "AuthenticateToken", null, true, myDictionary);
                if (checkTokenResult == "401")
                {
                    var Sign_In = Preferences.Get("SignIn", "");
                    var Remember = Preferences.Get("RemembermeSwitch", "");
                    // A saved SignIn of "4" selects the single sign-on re-login. Otherwise
                    // remembered credentials are replayed only when the Remember switch was saved
                    // as "True".
                    if (Sign_In == "4")
                    {
                        await SSOReloginAsync();
                    }
                    else
                    {
                        if (Remember == "True" && Sign_In != "4")
                        {
                            string txtUserID = Preferences.Get("txtUserID", "");
                            string txtUsername = Preferences.Get("txtUsername", "");
                            string txtPassword = "";
                            try
                            {
                                // The saved secret is read from refToken first; a SecureStorage
                                // failure is swallowed and leaves it empty, which triggers the
                                // fallback below.
                                txtPassword = await SecureStorage.GetAsync("refToken");
                            }
                            catch (Exception)
                            {
                            }

                            // This is the fallback for a secret kept under the older txtPassword
                            // key. The value is read, that key is overwritten with an empty
                            // string, and the trimmed value moves to refToken so later launches
                            // find it there. If the older key is absent too, GetAsync yields null,
                            // Trim throws, and the outer catch shows SplashPage.
                            if (String.IsNullOrEmpty(txtPassword))
                            {
                                txtPassword = SecureStorage.GetAsync("txtPassword").Result;
                                await SecureStorage.SetAsync("txtPassword", String.Empty);
                                await SecureStorage.SetAsync("refToken", txtPassword.Trim());
                            }

                            var txtEmail = Preferences.Get("txtEmail", "");
                            // The login body carries the password encrypted by
                            // GlobalFunctions.Encrypt_CBC_256 with the key and IV arguments given
                            // here. It also holds grant_type "password" and the saved user ID,
                            // username, email, customer URL, sign-in type and unique key.
                            JObject jsonLoginObj = new JObject();
                            jsonLoginObj.Add("UserName", txtUsername);
                            jsonLoginObj.Add("Password", GlobalFunctions.Encrypt_CBC_256(txtPassword, "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER"));
                            jsonLoginObj.Add("grant_type", "password");
                            jsonLoginObj.Add("initial", txtUserID);
                            jsonLoginObj.Add("Email", txtEmail);
                            jsonLoginObj.Add("CustomerURL", Preferences.Get("customer_url", ""));
                            jsonLoginObj.Add("SignIn", Preferences.Get("SignIn", ""));
                            jsonLoginObj.Add("Uniquekey", Preferences.Get("uniqueKey", ""));

                            // The headers are rebuilt for the token request. Unlike the first
                            // check, the token comes from App._NOTI_TOKEN, myOrigin, TimeFormat
                            // and LanguageStatus are added, and Uniquekey travels in the JSON body
                            // instead.
                            myDictionary = new Dictionary<string, string>();
                            myDictionary.Add("DeviceID", _DEVICE_ID);
                            myDictionary.Add("DeviceToken", App._NOTI_TOKEN);
                            myDictionary.Add("myOrigin", Preferences.Get("customer_url", ""));
                            myDictionary.Add("LastActivity", Convert.ToString(DateTime.Now));
                            myDictionary.Add("AppVersion", Convert.ToString(VersionTracking.CurrentVersion));
                            myDictionary.Add("OsVersion", Convert.ToString(DeviceInfo.Version));
                            myDictionary.Add("PhoneModel", Convert.ToString(DeviceInfo.Model));
                            myDictionary.Add("TimeFormat", App.TimeFormat);
                            myDictionary.Add("LanguageStatus", App.LanguageStatus.ToString());

                            try
                            {
                                myDictionary.Add("IsRooted", Convert.ToString(RootCheck.Current.IsDeviceRooted()));
                            }
                            catch (Exception)
                            {
                            }

                            // These are static fields on HttpGlobalFunction rather than arguments
                            // to the call, so they are set before PostAuthAsync is awaited.
                            HttpGlobalFunction._myOrigin = Preferences.Get("customer_url", "");
                            HttpGlobalFunction._ACCESS_TOKEN = "";
                            string url = "api/token";
                            var PostResult = await HttpGlobalFunction.PostAuthAsync(jsonLoginObj, myDictionary, url);

                            // Only the exact text "true" counts as success. The two-factor and
                            // password-change flags are read after the post and take priority, in
                            // that order, over opening AppShell.
                            if (PostResult == "true")
                            {
                                if (App._UseTwoFactor)
                                {
                                    Application.Current.MainPage = new OtpAuthenticationPage(true);
                                }
                                else if (App._RequirePasswordChange)
                                {
                                    Application.Current.MainPage = new RequireChangePasswordPage(true);
                                }
                                else
                                {
                                    // Here strLoginUsername gets the saved username, whereas the
                                    // token-check path uses the EmployeeName returned by the
                                    // server.
                                    App.strLoginUsername = txtUsername;
                                    Application.Current.MainPage = new AppShell();
                                }
                            }
                            else
                            {
                                Application.Current.MainPage = new SplashPage();
                            }
                        }
                        else
                        {
                            // Without a remembered login, a rejected token leads straight to
                            // SplashPage.
                            Application.Current.MainPage = new SplashPage();
                        }
                    }
                }
                else if (checkTokenResult != "false")
                {
                    // An empty reply is treated like a failure and shows SplashPage.
                    if (!String.IsNullOrEmpty(checkTokenResult))
                    {
                        // The reply is parsed as a dynamic JObject; if it has no data object, the
                        // member reads below throw and the outer catch shows SplashPage.
                        dynamic dynData = JsonConvert.DeserializeObject(checkTokenResult);
                        var employeeName = dynData["data"].EmployeeName;

                        // Two-factor is required when AuthOTP_status equals "0"; a status of "1",
                        // for example, leaves _UseTwoFactor false.
                        App._UseTwoFactor = dynData["data"].AuthOTP_status == "0" ? true : false;
                        App._RequirePasswordChange = dynData["data"].RequirePasswordChange;

                        // An EmployeeName of the text "false" marks the session as unusable. The
                        // settings below are copied only when neither two-factor nor a password
                        // change is pending.
                        if (employeeName.ToString() == "false")
                        {
                            Application.Current.MainPage = new SplashPage();
                        }
                        else if (App._UseTwoFactor)
                        {
                            Application.Current.MainPage = new OtpAuthenticationPage(true);
                        }
                        else if (App._RequirePasswordChange)
                        {
                            Application.Current.MainPage = new RequireChangePasswordPage(true);
                        }
                        else
                        {
                            // Flags sent as "1" become true, and any other value, including a
                            // missing one, becomes false; the remaining fields are copied as the
                            // server sent them.
                            App.isRule = dynData["data"].Rule;
                            App.substituteLeave = dynData["data"].IsAllowSubstituteLeave;
                            App.isCustomAttRequest = dynData["data"].CustomTimeAttRequest.ToString();
                            App._UseCheckInPhoto = dynData["data"].UseCheckInPhoto == "1" ? true : false;
                            App._UseOTCheckInPhoto = dynData["data"].UseOTCheckInPhoto == "1" ? true : false;
                            App._UseOTGPSCheckIn = dynData["data"].UseOTGPSCheckIn == "1" ? true : false;
                            App._UseGPSCheckIn = dynData["data"].UseGPSCheckIn == "1" ? true : false;
                            App._RestrictedRequesterUpdate = dynData["data"].RestrictedRequesterUpdate == "1" ? true : false;
                            App.LoginEnrollNumber = dynData["data"].EnrollNumber;
                            App.logInEmployeeID = dynData["data"].logInEmployeeID;
                            App.TimeFormat = dynData["data"].TimeFormat;
                            string _data_SignIn = dynData["data"].SignIn;
                            App._OtApproveType = dynData["data"].OTApproveWithApproveType;
                            App._UseBluetooth = dynData["data"].UseBluetoothCheckIn;
                            App.UpdateMessage = dynData["data"].Message;
                            App.UpdateAllowRelievingOT = dynData["data"].AllowRelievingOT;
                            App.UpdateRestrictedSelectShift = dynData["data"].RestrictedSelectShift;
                            App.UpdateReasonMandatory = dynData["data"].ReasonMandatory;
                            App.UpdateUsePayslipPassword = dynData["data"].UsePayslipPassword;
                            App.DOB = dynData["data"].DOB;
                            App._ShowDOBYear = dynData["data"].ShowDOBYear == "1" ? true : false;

                            // The stored login_data JSON keeps its other fields. Only these five
                            // values are overwritten with the fresh server copies before it is
                            // saved back under login_data.
                            string loginData = GlobalFunctions.PreferencesGetLoginData();
                            if (!String.IsNullOrEmpty(loginData))
                            {
                                var resty = JsonConvert.DeserializeObject<dynamic>(loginData);
                                resty.Message = App.UpdateMessage;
                                resty.AllowRelievingOT = App.UpdateAllowRelievingOT;
                                resty.RestrictedSelectShift = App.UpdateRestrictedSelectShift;
                                resty.ReasonMandatory = App.UpdateReasonMandatory;
                                resty.UsePayslipPassword = App.UpdateUsePayslipPassword;
                                Preferences.Set("login_data", JsonConvert.SerializeObject(resty));
                            }

                            // The sign-in type from the server is saved, so the next rejected
                            // token on launch picks the matching re-login path.
                            Preferences.Set("SignIn", _data_SignIn);
                            // Any format other than exactly "HH:mm", including a missing one, is
                            // normalised to the 12-hour "hh:mm a".
                            if (App.TimeFormat == "HH:mm")
                            {
                                App.TimeFormat = "HH:mm";
                            }
                            else
                            {
                                App.TimeFormat = "hh:mm a";
                            }

                            App.LanguageStatus = dynData["data"].LanguageStatus;

                            // A LanguageStatus of 0 selects the "en" culture; every other value
                            // selects the "my" culture.
                            if (App.LanguageStatus == 0)
                            {
                                CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en");
                            }
                            else
                            {
                                CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("my");
                            }

                            string _ServerURL = "";
                            _ServerURL = dynData["data"].ServerURL.ToString();

                            // ServerURL is Base64 of UTF-8 text holding two URLs joined by '@'.
                            // For a decoded "a@b", "a" is saved as VBServerURL and "b" as
                            // CSharpServerURL, which SSOReloginAsync later reads as its API base.
                            // Text without '@' makes index 1 throw, and the outer catch shows
                            // SplashPage.
                            if (_ServerURL.Length > 0)
                            {
                                String base64Decoded = _ServerURL;
                                byte[] data2 = Convert.FromBase64String(base64Decoded);
                                base64Decoded = Encoding.UTF8.GetString(data2, 0, data2.Length);

                                string svTxt = "";
                                string apiTxt = "";
                                svTxt = base64Decoded.Split('@')[0];
                                apiTxt = base64Decoded.Split('@')[1];

                                Preferences.Set("VBServerURL", svTxt);
                                Preferences.Set("CSharpServerURL", apiTxt);
                            }

                            App._PasswordExpireDays = dynData["data"].ExpireDays;

                            App.strLoginUsername = employeeName.ToString();

                            // GlobalFunctions.VersionUpdate runs only after every setting above is
                            // in place, just before AppShell becomes the main page.
                            GlobalFunctions.VersionUpdate();
                            Application.Current.MainPage = new AppShell();
                        }
                    }
                    else
                    {
                        Application.Current.MainPage = new SplashPage();
                    }
                }
                else
                {
                    // A reply of "false" from the token check goes straight to SplashPage.
                    Application.Current.MainPage = new SplashPage();
                }
            }
            catch
            {
                // Any exception above lands here and shows SplashPage, such as a reply missing its
                // data object or a ServerURL without '@'.
                Application.Current.MainPage = new SplashPage();
            }
        }

        /// <summary>
        /// Re-authenticates through a browser sign-on flow for users whose saved SignIn is "4". It
        /// opens the server's SSO URL carrying a state string, checks the returned state, then
        /// trades the returned code for a token through PostAuthAsync. Every outcome sets MainPage:
        /// the OTP page, the password-change page or AppShell on success, and SplashPage on a
        /// missing code, a state mismatch, a failed post or an exception.
        /// </summary>
        public async Task SSOReloginAsync()
        {
            try
            {
                // Without a saved SSOEmployeeCode there is nothing to build the state from, so
                // SplashPage is shown.
                var userCode = Preferences.Get("SSOEmployeeCode", "");
                if (!String.IsNullOrEmpty(userCode))
                {
                    // Random.Next excludes its upper bound, so the suffix is an eight-digit number
                    // from 10000000 to 99999998.
                    var ver = new Random().Next(10000000, 99999999);
                    try
                    {
                        string _myOrigin = Preferences.Get("customer_url", "").ToLower().Trim();
                        // The API base is the CSharpServerURL saved by the token check, falling
                        // back to GlobalFunctions.BaseURL when none was stored.
                        string _api_baseURL = Preferences.Get("CSharpServerURL", "");
                        if (_api_baseURL == "")
                        {
                            _api_baseURL = GlobalFunctions.BaseURL;
                        }

                        var authUrl = _api_baseURL + "api/sso/ssourl/Microsoft/";
                        // The state joins the lower-cased origin, "_Mobile_", the trimmed code and
                        // the random number. For origin "abc", code "E01" and 12345678 it is
                        // "abc_Mobile_E01_12345678". It is appended to the auth URL and later
                        // compared with the returned state.
                        var storeState = _myOrigin + "_Mobile_" + userCode.Trim() + '_' + ver.ToString();

                        var authResult = await WebAuthenticator.AuthenticateAsync(
                            new Uri(authUrl + storeState),
                            new Uri("obveriaapp://"));

                        var refreshToken = "";
                        var state = "";
                        var sessionState = "";

                        // The callback values are picked out by key: code becomes refreshToken,
                        // and state and session_state are kept too. Other keys are ignored, and
                        // absent ones stay empty.
                        foreach (var item in authResult.Properties)
                        {
                            var key = item.Key;

                            if (key.Equals("code"))
                                refreshToken = item.Value;
                            else if (key.Equals("state"))
                                state = item.Value;
                            else if (key.Equals("session_state"))
                                sessionState = item.Value;
                        }

                        // Only a state equal to the one sent proceeds; a mismatched or missing
                        // state shows SplashPage.
                        if (state == storeState)
                        {
                            try
                            {
                                var code = refreshToken;
                                var codeType = "Microsoft";

                                // The device ID is gathered the same way as in the appearing
                                // handler, including the Android retry loop that stops once the
                                // permission check fails.
                                string deviceid = "";
                                var myDictionary = new Dictionary<string, string>();
                                if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3) == true)
                                {
                                    deviceid = DependencyService.Get<IDeviceInfo>().GetIdentifier();
                                }
                                else
                                {
                                    deviceid = "";
                                }

                                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                                {
                                    while (deviceid == "" || deviceid == "--")
                                    {
                                        if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3) == true)
                                        {
                                            deviceid = DependencyService.Get<IDeviceInfo>().GetIdentifier();
                                        }
                                        else
                                        {
                                            deviceid = "";
                                            break;
                                        }
                                    }
                                }

                                myDictionary.Add("DeviceID", deviceid);
                                myDictionary.Add("DeviceToken", Preferences.Get("NotiToken", ""));
                                myDictionary.Add("LastActivity", Convert.ToString(DateTime.Now));
                                myDictionary.Add("AppVersion", Convert.ToString(VersionTracking.CurrentVersion));
                                myDictionary.Add("OsVersion", Convert.ToString(DeviceInfo.Version));
                                myDictionary.Add("PhoneModel", Convert.ToString(DeviceInfo.Model));
                                myDictionary.Add("Uniquekey", Preferences.Get("uniqueKey", ""));

                                // The SSO body names the provider type and passes the returned
                                // code and session state, with the customer origin and employee
                                // code. It is posted to api/sso/GetOpenIDToken together with the
                                // device headers.
                                JObject jsonLoginObj = new JObject();
                                jsonLoginObj.Add("SSOType", codeType);
                                jsonLoginObj.Add("Code", code);
                                jsonLoginObj.Add("CustomerURL", _myOrigin);
                                jsonLoginObj.Add("EmployeeCode", userCode);
                                jsonLoginObj.Add("SessionState", sessionState);

                                string url = "api/sso/GetOpenIDToken";
                                string postResult = await HttpGlobalFunction.PostAuthAsync(jsonLoginObj, myDictionary, url);
                                // As in the password path, only "true" counts as success, and the
                                // two-factor and password-change flags take precedence over
                                // AppShell.
                                if (postResult == "true")
                                {
                                    if (App._UseTwoFactor)
                                    {
                                        Application.Current.MainPage = new OtpAuthenticationPage(true);
                                    }
                                    else if (App._RequirePasswordChange)
                                    {
                                        Application.Current.MainPage = new RequireChangePasswordPage(true);
                                    }
                                    else
                                    {
                                        // On a full sign-in, the tmpResetPassword entry in
                                        // SecureStorage is overwritten with an empty string before
                                        // the version update and the switch to AppShell.
                                        await SecureStorage.SetAsync("tmpResetPassword", "");
                                        GlobalFunctions.VersionUpdate();
                                        Application.Current.MainPage = new AppShell();
                                    }
                                }
                                else
                                {
                                    Application.Current.MainPage = new SplashPage();
                                }
                            }
                            catch
                            {
                                Application.Current.MainPage = new SplashPage();
                            }
                        }
                        else
                        { Application.Current.MainPage = new SplashPage(); }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the browser flow, such as a cancelled sign-in, are
                        // written to the console before falling back to SplashPage.
                        Console.WriteLine(ex.Message);
                        Application.Current.MainPage = new SplashPage();
                    }
                }
                else
                {
                    Application.Current.MainPage = new SplashPage();
                }
            }
            catch
            {
                Application.Current.MainPage = new SplashPage();
            }
        }
    }
}
