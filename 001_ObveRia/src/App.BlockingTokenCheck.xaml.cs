/*
 * Checks the saved session against the server at app start or resume, and routes the app's main
 * page from the result. It collects device details into request headers and posts them to the
 * token check endpoint, blocking on the result. A 401 reply leads to a silent re-login with the
 * remembered credentials. A JSON reply loads the employee settings into the App's shared fields
 * and preferences. Any rejection or exception sends the user to the splash page.
 */
using ObveRia.Util;
using ObveRia.Pages.Splash;
using System;
using System.Collections.Generic;
using System.Data;
using Xamarin.Forms;
using Xamarin.Forms.RootCheck;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;

namespace ObveRia
{
    public partial class App : Application
    {
        #region public and private declarations

        /// <summary>
        /// Sets Application.Current.MainPage on every failure path. On success it sets the loading
        /// page only when isOnStart is true, and otherwise leaves the current page in place. An
        /// empty but non-null server reply changes no page at all.
        /// </summary>
        private void CheckTokenExpire(bool isOnStart = false)
        {
            // Any exception thrown below, including a failed JSON field read or a malformed server
            // URL, ends in the outer catch, which shows the splash page.
            try
            {
                string _DeviceID = "";
                var _headers = new Dictionary<string, string>();

                // Getting device id from OS
                if (DependencyService.Get<Services.IDeviceInfo>().CheckAndroidPermission(3))
                {
                    // The identifier is read only when CheckAndroidPermission(3) returns true;
                    // otherwise an empty DeviceID header is sent.
                    _DeviceID = DependencyService.Get<Services.IDeviceInfo>().GetIdentifier();
                }
                else
                {
                    _DeviceID = "";
                }

                if (Device.RuntimePlatform == "Android")
                {
                    // On Android, keeps re-reading the identifier while it is empty or "--". It
                    // leaves the loop with an empty id as soon as the permission check fails.
                    while (_DeviceID == "" || _DeviceID == "--")
                    {
                        if (DependencyService.Get<Services.IDeviceInfo>().CheckAndroidPermission(3))
                        {
                            _DeviceID = DependencyService.Get<Services.IDeviceInfo>().GetIdentifier();
                        }
                        else
                        {
                            _DeviceID = "";
                            break;
                        }
                    }
                }

                _headers.Add("DeviceID", _DeviceID);
                // The token check takes the notification token from the "NotiToken" preference,
                // while the re-login headers below use the _NOTI_TOKEN field.
                _headers.Add("DeviceToken", Preferences.Get("NotiToken", ""));
                _headers.Add("LastActivity", Convert.ToString(DateTime.Now));
                _headers.Add("AppVersion", Convert.ToString(VersionTracking.CurrentVersion));  // Pass Current App Version into Headers
                _headers.Add("OsVersion", Convert.ToString(DeviceInfo.Version)); // Pass OS Version into Headers
                _headers.Add("PhoneModel", Convert.ToString(DeviceInfo.Model)); // Pass PhoneModel into Headers
                _headers.Add("Uniquekey", Preferences.Get("uniqueKey", ""));
                //Check is Device rooted
                try
                {
                    // If the root check throws, the IsRooted header is simply left out and the
                    // request still goes ahead.
                    _headers.Add("IsRooted", Convert.ToString(RootCheck.Current.IsDeviceRooted()));
                }
                catch (Exception)
                {

                }

                // The reply is compared as plain text. "401" triggers re-login, "false" falls to
                // the splash page, and any other non-empty text is parsed as JSON.
                string _Result = HttpGlobalFunction.HttpPostMobileApi("AuthenticationTest", "AuthenticateToken", null, true, _headers).Result;
                // generate new token and refresh token
                if (_Result == "401")
                {
                    // Check Remember me exist or not 
                    if (Preferences.Get("RemembermeSwitch", "") == "True")
                    {
                        //Pass remember account credential login
                        string _initial = Preferences.Get("txtUserID", "");
                        // Re-login runs only when the "RemembermeSwitch" preference is the string
                        // "True", and uses the stored user id, username and email.
                        string _UserName = Preferences.Get("txtUsername", "");
                        string _Password = String.Empty;
                        string _refToken = String.Empty;
                        // Check refToken exist or not 
                        try
                        {
                            // A SecureStorage read failure is swallowed, leaving _refToken empty,
                            // so the code falls back to the stored password.
                            _refToken = SecureStorage.GetAsync("refToken").Result;
                        }
                        catch (Exception)
                        {

                        }

                        // Load Password From Refresh Token or password
                        // If no refresh token stored
                        if (String.IsNullOrEmpty(_refToken))
                        {
                            // First-time path: the stored password is read, its "txtPassword" slot
                            // is cleared, and the trimmed value is written under "refToken". Later
                            // runs then take the else branch. The SetAsync tasks are not awaited.
                            _Password = SecureStorage.GetAsync("txtPassword").Result;

                            // remove password from save data
                            SecureStorage.SetAsync("txtPassword", String.Empty);
                            SecureStorage.SetAsync("refToken", _Password.Trim());
                        }
                        else
                        {
                            // When a refresh token exists, it is sent in the Password field in
                            // place of a password.
                            _Password = _refToken;
                        }

                        string _LoginEmail = Preferences.Get("txtEmail", "");

                        //Pass Request Json
                        JObject _LoginVariableJObject = new JObject();

                        _LoginVariableJObject.Add("UserName", _UserName);
                        // The password or refresh token is encrypted through Encrypt_CBC_256 with
                        // a fixed key and IV before it goes into the login JSON.
                        _LoginVariableJObject.Add("Password", GlobalFunctions.Encrypt_CBC_256(_Password, "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER"));
                        _LoginVariableJObject.Add("grant_type", "password");
                        _LoginVariableJObject.Add("initial", _initial);
                        _LoginVariableJObject.Add("LoginEmail", _LoginEmail);
                        _LoginVariableJObject.Add("CustomerURL", Preferences.Get("customer_url", ""));
                        _LoginVariableJObject.Add("SignIn", Preferences.Get("SignIn", ""));
                        _LoginVariableJObject.Add("Uniquekey", Preferences.Get("uniqueKey", ""));

                        //Request Header
                        _headers = new Dictionary<string, string>();
                        _headers.Add("DeviceID", _DeviceID);
                        _headers.Add("DeviceToken", _NOTI_TOKEN);
                        _headers.Add("myOrigin", Preferences.Get("customer_url", ""));

                        //Pass Device Informatino to Server
                        _headers.Add("LastActivity", Convert.ToString(DateTime.Now));
                        _headers.Add("AppVersion", Convert.ToString(VersionTracking.CurrentVersion));  // Pass Current App Version into Headers
                        _headers.Add("OsVersion", Convert.ToString(DeviceInfo.Version)); // Pass OS Version into Headers
                        _headers.Add("PhoneModel", Convert.ToString(DeviceInfo.Model)); // Pass PhoneModel into Headers
                        _headers.Add("TimeFormat", TimeFormat);
                        _headers.Add("LanguageStatus", LanguageStatus.ToString());

                        //Check is Device rooted
                        try
                        {
                            _headers.Add("IsRooted", Convert.ToString(RootCheck.Current.IsDeviceRooted()));
                        }
                        catch (Exception)
                        {

                        }

                        // The shared origin is set and the shared access token is cleared before
                        // PostAuthAsync, so the login call goes out without the old token.
                        HttpGlobalFunction._myOrigin = Preferences.Get("customer_url", "");
                        HttpGlobalFunction._ACCESS_TOKEN = "";
                        //Login Process
                        if (HttpGlobalFunction.PostAuthAsync(_LoginVariableJObject, _headers, null).Result == "true")
                        {
                            // These flags are read as they stand after the login call returns
                            // "true". Two-factor takes precedence over the password-change page.
                            if (_UseTwoFactor == true)
                            {
                                Application.Current.MainPage = new OtpAuthenticationPage(true);
                            }
                            else if (_RequirePasswordChange == true)
                            {
                                Application.Current.MainPage = new RequireChangePasswordPage(true);
                            }
                            else
                            {
                                strLoginUsername = _UserName;

                                if (isOnStart)
                                {
                                    // Assigns the App's own MainPage property, only on start; on
                                    // resume the user stays where they were.
                                    MainPage = new Views.LoadingPage();
                                }
                            }
                        }
                        else
                        {
                            // Other wise turn to Splash page this app is designed from login page 
                            Application.Current.MainPage = new Pages.Splash.SplashPage();
                        }
                    }
                    else
                    {
                        // Other wise turn to Splash page this app is designed from login page 
                        Application.Current.MainPage = new Pages.Splash.SplashPage();
                    }
                }
                else if (_Result != "false")
                {
                    //Process Refresh Token's Result.
                    if (String.IsNullOrEmpty(_Result) == false)
                    {
                        // The reply is expected to hold a "data" object; a missing field throws
                        // and ends at the outer catch.
                        dynamic _Test = JsonConvert.DeserializeObject(_Result);
                        dynamic EmployeeName = _Test["data"].EmployeeName;

                        // Two-factor is required when AuthOTP_status equals "0".
                        _UseTwoFactor = _Test["data"].AuthOTP_status == "0";
                        _RequirePasswordChange = _Test["data"].RequirePasswordChange;

                        // An EmployeeName of "false" marks the session as invalid.
                        if (EmployeeName.ToString() == "false")
                        {
                            // Other wise turn to Splash page this app is designed from login page 
                            Application.Current.MainPage = new Pages.Splash.SplashPage();
                        }
                        else
                        {
                            if (_UseTwoFactor == true)
                            {
                                Application.Current.MainPage = new OtpAuthenticationPage(true);
                            }
                            else if (_RequirePasswordChange == true)
                            {
                                Application.Current.MainPage = new RequireChangePasswordPage(true);
                            }
                            else
                            {
                                // The fields below are copied into the App's shared settings,
                                // which the rest of the app reads. The photo, GPS and
                                // restricted-update flags become true only for the string "1".
                                isRule = _Test["data"].Rule;

                                substituteLeave = _Test["data"].IsAllowSubstituteLeave;

                                isCustomAttRequest = _Test["data"].CustomTimeAttRequest.ToString();
                                _UseCheckInPhoto = _Test["data"].UseCheckInPhoto == "1";
                                _UseOTCheckInPhoto = _Test["data"].UseOTCheckInPhoto == "1";
                                _UseOTGPSCheckIn = _Test["data"].UseOTGPSCheckIn == "1";
                                _UseGPSCheckIn = _Test["data"].UseGPSCheckIn == "1";
                                _RestrictedRequesterUpdate = _Test["data"].RestrictedRequesterUpdate == "1";
                                LoginEnrollNumber = _Test["data"].EnrollNumber;
                                logInEmployeeID = _Test["data"].logInEmployeeID;
                                TimeFormat = _Test["data"].TimeFormat;
                                string _SignIn = _Test["data"].SignIn;
                                _OtApproveType = _Test["data"].OTApproveWithApproveType;
                                _UseBluetooth = _Test["data"].UseBluetoothCheckIn;
                                UpdateMessage = _Test["data"].Message;
                                UpdateAllowRelievingOT = _Test["data"].AllowRelievingOT;
                                UpdateRestrictedSelectShift = _Test["data"].RestrictedSelectShift;
                                UpdateReasonMandatory = _Test["data"].ReasonMandatory;
                                UpdateUsePayslipPassword = _Test["data"].UsePayslipPassword;
                                RequirePayslipPasswordChange = _Test["data"].RequirePayslipPasswordChange;
                                DOB = _Test["data"].DOB;
                                _ShowDOBYear = _Test["data"].ShowDOBYear == "1";

                                #region Save into local storage
                                // Saved login data is patched only when some already exists, so
                                // these five fields persist for later launches. With nothing
                                // stored, no login_data is created here.
                                string _login_data = GlobalFunctions.PreferencesGetLoginData();

                                if (!string.IsNullOrEmpty(_login_data))
                                {
                                    dynamic json = JsonConvert.DeserializeObject<dynamic>(_login_data);
                                    json.Message = UpdateMessage;
                                    json.AllowRelievingOT = UpdateAllowRelievingOT;
                                    json.RestrictedSelectShift = UpdateRestrictedSelectShift;
                                    json.ReasonMandatory = UpdateReasonMandatory;
                                    json.UsePayslipPassword = UpdateUsePayslipPassword;
                                    Preferences.Set("login_data", JsonConvert.SerializeObject(json));
                                }
                                #endregion Save into local storage

                                Preferences.Set("SignIn", _SignIn);
                                // Normalises the format: "HH:mm" stays as it is, and any other
                                // value, such as "h:mm", becomes "hh:mm a".
                                TimeFormat = TimeFormat == "HH:mm" ? "HH:mm" : "hh:mm a";
                                LanguageStatus = _Test["data"].LanguageStatus;
                                // A LanguageStatus of 0 selects the "en" culture; any other value
                                // selects "my".
                                if (LanguageStatus == 0)
                                {
                                    Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en");
                                }
                                else
                                {
                                    Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("my");
                                }

                                string _encoededURL = _Test["data"].ServerURL.ToString();

                                // An empty ServerURL keeps the previously stored server URLs.
                                if (_encoededURL.Length > 0)
                                {
                                    // The value is Base64 text that decodes as UTF-8 to two URLs
                                    // joined by '@'. For example, decoded "a@b" stores "a" as
                                    // VBServerURL and "b" as CSharpServerURL. Text without '@'
                                    // throws at index 1 and ends on the splash page.
                                    byte[] data = System.Convert.FromBase64String(_encoededURL);
                                    _encoededURL = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);

                                    string _VBServerURL = "";
                                    string _CSharpServerURL = "";

                                    _VBServerURL = _encoededURL.Split('@')[0];
                                    _CSharpServerURL = _encoededURL.Split('@')[1];

                                    Preferences.Set("VBServerURL", _VBServerURL);
                                    Preferences.Set("CSharpServerURL", _CSharpServerURL);
                                }

                                // The username is set only after all settings are loaded, then
                                // VersionUpdate runs with them in place.
                                strLoginUsername = EmployeeName.ToString();
                                GlobalFunctions.VersionUpdate();

                                if (isOnStart)
                                {
                                    MainPage = new Views.LoadingPage();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Other wise turn to Splash page this app is designed from login page 
                    Application.Current.MainPage = new Pages.Splash.SplashPage();
                }
            }
            catch (Exception)
            {
                // Other wise turn to Splash page this app is designed from login page 
                Application.Current.MainPage = new Pages.Splash.SplashPage();
            }
        }
        #endregion
    }
}
