/*
 * Checks the stored session against the server and picks the page the app shows next. It builds
 * device headers, posts them to AuthenticateToken, and branches on the reply. A "401" starts a
 * silent re-login, either through SSO or with stored credentials. A "false" reply or any thrown
 * exception falls back to SplashPage. Any other non-empty reply is parsed as JSON, and its data
 * object refreshes many App fields and Preferences entries. The method is async void, so callers
 * cannot await it, and every outcome is shown by replacing MainPage, with LoadingPage reached only
 * when isOnStart is true.
 */
using ObveRia.Pages.Splash;
using ObveRia.Services;
using ObveRia.Util;
using ObveRia.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LocalNotification;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia
{
    public partial class App : Application
    {
        private async void CheckTokenExpireAsync(bool isOnStart = false)
        {
            try
            {
                String _DEVICE_ID = "";
                // The identifier is read only when this permission check passes; otherwise an
                // empty DeviceID is sent.
                if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3))
                {
                    _DEVICE_ID = DependencyService.Get<IDeviceInfo>().GetIdentifier();
                }
                else
                {
                    _DEVICE_ID = "";
                }


                if (Device.RuntimePlatform == Device.Android)
                {
                    // On Android, GetIdentifier is polled until it returns something other than
                    // empty or "--". If the permission check fails during the loop, the ID is
                    // reset to empty and polling stops, so the request still goes out with an
                    // empty DeviceID. Other platforms keep the result of the first read.
                    while (_DEVICE_ID == "" || _DEVICE_ID == "--")
                    {
                        if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3))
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

                // A missing NotiToken or uniqueKey preference is sent as an empty header value
                // rather than being left out.
                var _HEADERS_ = new Dictionary<string, string>{
                            { "DeviceID", _DEVICE_ID },
                            { "DeviceToken",  Preferences.Get("NotiToken", "")},
                            { "LastActivity", Convert.ToString(DateTime.Now) },
                            { "AppVersion", Convert.ToString(VersionTracking.CurrentVersion) },
                            { "OsVersion", Convert.ToString(DeviceInfo.Version) },
                            { "PhoneModel", Convert.ToString(DeviceInfo.Model) },
                            { "Uniquekey", Preferences.Get("uniqueKey", "") },
                        };

                try
                {
                    // IsRooted is added only when the root check returns; if it throws, the header
                    // is simply absent.
                    _HEADERS_.Add("IsRooted", Convert.ToString(Xamarin.Forms.RootCheck.RootCheck.Current.IsDeviceRooted()));

                }
                catch (Exception)
                {
                    //to avoid crash for NotImplementException from RootCheck
                }
                // The reply string drives the branches below: exactly "401", exactly "false", or a
                // JSON body.
                var _RESULT_ = await HttpGlobalFunction.HttpPostMobileApi("AuthenticationTest", "AuthenticateToken", null, true, _HEADERS_);

                if (_RESULT_ == "401")
                {
                    var _AUTHEN_TYPE_ = Xamarin.Essentials.Preferences.Get("SignIn", "");
                    var _KEEP_LOGIN_ = Xamarin.Essentials.Preferences.Get("RemembermeSwitch", "");

                    // SignIn value "4" selects the SSO path; every other sign-in type goes to
                    // re-login with stored credentials.
                    if (_AUTHEN_TYPE_ == "4")
                    {
                        // ----- sso re login -----
                        await SSOReloginAsync();
                    }
                    else
                    {
                        if (_KEEP_LOGIN_ == "True" || _AUTHEN_TYPE_ != "4") // only proceed silence relogin for keepLogged on or AD credential
                        {
                            var txtUserID = Xamarin.Essentials.Preferences.Get("txtUserID", "");
                            var txtUsername = Xamarin.Essentials.Preferences.Get("txtUsername", "");
                            var txtPassword = "";
                            try
                            {
                                txtPassword = await SecureStorage.GetAsync("refToken");
                            }
                            catch (Exception)
                            {
                                //to avoid crash for NotImplementException from SecureStorage
                            }
                            // The code falls back to the older txtPassword entry, reading it
                            // synchronously and overwriting it with an empty string. A trimmed
                            // copy is saved as refToken so later runs take the first branch. If
                            // that entry is also missing, Trim throws and the outer catch shows
                            // SplashPage.
                            if (String.IsNullOrEmpty(txtPassword))
                            {
                                //if refToken ( newly plain encrypted password ) is empty, take refToken from temp_txtPassword
                                txtPassword = SecureStorage.GetAsync("txtPassword").Result;
                                SecureStorage.SetAsync("txtPassword", String.Empty);
                                await SecureStorage.SetAsync("refToken", txtPassword.Trim());
                            }
                            var Email = Preferences.Get("txtEmail", "");
                            // The password is passed through Encrypt_CBC_256 with fixed key and IV
                            // arguments. The user ID goes in the "initial" field, and uniqueKey
                            // travels in the body here rather than as a header.
                            var logInDatas = new JObject
                                {
                                    { "UserName", txtUsername },
                                    { "Password", GlobalFunctions.Encrypt_CBC_256(txtPassword, "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER") },
                                    { "grant_type", "password" },
                                    { "initial", txtUserID },
                                    { "Email", Email },
                                    { "CustomerURL", Preferences.Get("customer_url", "")},
                                    { "SignIn", Preferences.Get("SignIn", "")},
                                    { "Uniquekey", Preferences.Get("uniqueKey", "")},                  // for new login api
                                };

                            // These headers differ from the token-check set: DeviceToken comes
                            // from _NOTI_TOKEN instead of Preferences, and myOrigin, TimeFormat
                            // and LanguageStatus are added.
                            var headers = new Dictionary<string, string>{
                                { "DeviceID", _DEVICE_ID },
                                { "DeviceToken", _NOTI_TOKEN},
                                { "myOrigin", Preferences.Get("customer_url", "")},
                                { "LastActivity", Convert.ToString(DateTime.Now) },
                                { "AppVersion", Convert.ToString(VersionTracking.CurrentVersion) },
                                { "OsVersion", Convert.ToString(DeviceInfo.Version) },
                                { "PhoneModel", Convert.ToString(DeviceInfo.Model) },
                                { "TimeFormat", TimeFormat },
                                { "LanguageStatus", LanguageStatus.ToString() },
                            };
                            try
                            {
                                headers.Add("IsRooted", Convert.ToString(Xamarin.Forms.RootCheck.RootCheck.Current.IsDeviceRooted()));
                            }
                            catch (Exception)
                            {
                                //to avoid crash for NotImplementException from RootCheck
                            }
                            // The origin is set and the rejected access token is cleared on
                            // HttpGlobalFunction before a new token is requested from api/token.
                            ObveRia.Util.HttpGlobalFunction._myOrigin = Preferences.Get("customer_url", "");
                            ObveRia.Util.HttpGlobalFunction._ACCESS_TOKEN = "";
                            var _END_POINT_ = "api/token";
                            var _RESULT1_ = await HttpGlobalFunction.PostAuthAsync(logInDatas, headers, _END_POINT_);
                            // Only the exact string "true" counts as success. The two-factor and
                            // password-change flags are read as they stand after the call, and the
                            // OTP page takes precedence over the password-change page.
                            if (_RESULT1_ == "true")
                            {
                                if (_UseTwoFactor)
                                {
                                    Current.MainPage = new Pages.Splash.OtpAuthenticationPage(true);
                                }
                                else if (_RequirePasswordChange)
                                {
                                    Current.MainPage = new Pages.Splash.RequireChangePasswordPage(true);
                                }
                                else
                                {
                                    // On plain success only the username is recorded. The page
                                    // changes only on start; otherwise the current page stays.
                                    strLoginUsername = txtUsername;

                                    if (isOnStart)
                                    {
                                        MainPage = new LoadingPage();
                                    }
                                }
                            }
                            else
                                Current.MainPage = new SplashPage();
                        }
                        else
                        {
                            // Without keep-login on this path, the user is sent back to
                            // SplashPage.
                            Current.MainPage = new SplashPage();
                        }
                    }
                }
                else if (_RESULT_ != "false")
                {
                    // An empty reply leaves every field and the current page unchanged.
                    if (!String.IsNullOrEmpty(_RESULT_))
                    {
                        dynamic getLoginInfo = JsonConvert.DeserializeObject(_RESULT_);
                        var employeeName = getLoginInfo["data"].EmployeeName;
                        // An AuthOTP_status of "0" marks two-factor as required; any other value
                        // clears the flag.
                        _UseTwoFactor = (getLoginInfo["data"].AuthOTP_status == "0") ? true : false;
                        _RequirePasswordChange = getLoginInfo["data"].RequirePasswordChange;

                        // The checks run in a fixed order: a name of "false" sends the user to
                        // SplashPage, then OTP, then password change. Each one returns before the
                        // fields below are assigned, so those fields keep their earlier values.
                        if (employeeName.ToString() == "false")
                        {
                            Current.MainPage = new SplashPage();
                            return;
                        }
                        if (_UseTwoFactor)
                        {
                            Current.MainPage = new Pages.Splash.OtpAuthenticationPage(true);
                            return;
                        }
                        if (_RequirePasswordChange)
                        {
                            Current.MainPage = new Pages.Splash.RequireChangePasswordPage(true);
                            return;
                        }

                        isRule = getLoginInfo["data"].Rule;
                        substituteLeave = getLoginInfo["data"].IsAllowSubstituteLeave;
                        isCustomAttRequest = getLoginInfo["data"].CustomTimeAttRequest.ToString();
                        // Only the string "1" turns these flags on; "0" or any other value turns
                        // them off.
                        _UseCheckInPhoto = (getLoginInfo["data"].UseCheckInPhoto == "1") ? true : false;
                        _UseOTCheckInPhoto = (getLoginInfo["data"].UseOTCheckInPhoto == "1") ? true : false;
                        _UseOTGPSCheckIn = (getLoginInfo["data"].UseOTGPSCheckIn == "1") ? true : false;
                        _UseGPSCheckIn = (getLoginInfo["data"].UseGPSCheckIn == "1") ? true : false;
                        _RestrictedRequesterUpdate = (getLoginInfo["data"].RestrictedRequesterUpdate == "1") ? true : false;
                        LoginEnrollNumber = getLoginInfo["data"].EnrollNumber;
                        logInEmployeeID = getLoginInfo["data"].logInEmployeeID;
                        TimeFormat = getLoginInfo["data"].TimeFormat;
                        string result = getLoginInfo["data"].SignIn;
                        _OtApproveType = getLoginInfo["data"].OTApproveWithApproveType;
                        _UseBluetooth = getLoginInfo["data"].UseBluetoothCheckIn;
                        UpdateMessage = getLoginInfo["data"].Message;
                        UpdateAllowRelievingOT = getLoginInfo["data"].AllowRelievingOT;
                        UpdateRestrictedSelectShift = getLoginInfo["data"].RestrictedSelectShift;
                        UpdateReasonMandatory = getLoginInfo["data"].ReasonMandatory;
                        UpdateUsePayslipPassword = getLoginInfo["data"].UsePayslipPassword;
                        DOB = getLoginInfo["data"].DOB;
                        _ShowDOBYear = (getLoginInfo["data"].ShowDOBYear == "1") ? true : false;
                        // If login_data is stored, its five refreshed fields are overwritten and
                        // the JSON is saved back, leaving the other stored fields as they were.
                        String loginData = GlobalFunctions.PreferencesGetLoginData();
                        if (!String.IsNullOrEmpty(loginData))
                        {
                            var jsonVariable = JsonConvert.DeserializeObject<dynamic>(loginData);

                            jsonVariable.Message = UpdateMessage;
                            jsonVariable.AllowRelievingOT = UpdateAllowRelievingOT;
                            jsonVariable.RestrictedSelectShift = UpdateRestrictedSelectShift;
                            jsonVariable.ReasonMandatory = UpdateReasonMandatory;
                            jsonVariable.UsePayslipPassword = UpdateUsePayslipPassword;

                            Preferences.Set("login_data", JsonConvert.SerializeObject(jsonVariable));
                        }

                        Preferences.Set("SignIn", result); // don't fix don't change, use in UploadImage
                        // Any value other than exactly "HH:mm" becomes the 12-hour format. For
                        // example, "hh:mm" or null ends up as "hh:mm a".
                        if (TimeFormat == "HH:mm")
                        {
                            TimeFormat = "HH:mm";
                        }
                        else
                        {
                            TimeFormat = "hh:mm a";
                        }

                        LanguageStatus = getLoginInfo["data"].LanguageStatus; //0-English, 1-Burmese
                        if (LanguageStatus == 0)
                        {
                            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                        }
                        else
                        {
                            Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("my");
                        }



                        // ServerURL arrives base64-encoded. After decoding, the text before the
                        // first '@' becomes VBServerURL and the text after it becomes
                        // CSharpServerURL; for example, "a@b" stores "a" and "b". A decoded value
                        // without '@' makes the [1] index throw, which ends on SplashPage.
                        string ServerURL = getLoginInfo["data"].ServerURL.ToString();
                        if (ServerURL.ToString().Length > 0)
                        {
                            var base64EncodedBytes = System.Convert.FromBase64String(ServerURL);
                            ServerURL = System.Text.Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);

                            string VBServerURL = "";
                            string CSharpServerURL = "";
                            VBServerURL = ServerURL.ToString().Split('@')[0];
                            CSharpServerURL = ServerURL.ToString().Split('@')[1];

                            Preferences.Set("VBServerURL", VBServerURL);
                            Preferences.Set("CSharpServerURL", CSharpServerURL);
                        }
                        strLoginUsername = employeeName.ToString();
                        // ExpireDays is stored before VersionUpdate runs. The move to LoadingPage
                        // happens only when the check was started with isOnStart.
                        _PasswordExpireDays = getLoginInfo["data"].ExpireDays;

                        GlobalFunctions.VersionUpdate();

                        if (isOnStart)
                        {
                            MainPage = new LoadingPage();
                        }
                    }
                }
                else
                {
                    // A "false" reply means the token is not accepted and no re-login is
                    // attempted.
                    Application.Current.MainPage = new SplashPage();
                }
            }
            catch (Exception)
            {
                // Any exception sends the user to SplashPage, including a malformed JSON body, a
                // missing data field, bad base64 or a failed login call.
                Application.Current.MainPage = new SplashPage();
            }
        }
    }
}
