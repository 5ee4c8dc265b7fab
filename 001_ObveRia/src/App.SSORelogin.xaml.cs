/*
 * Signs a saved employee in again through Microsoft single sign-on, with no input from the caller.
 * It reads the employee code and customer URL from Preferences and builds a state string holding
 * both plus a random number. It opens the server's SSO URL through WebAuthenticator and reads
 * code, state and session_state from the callback. When the returned state matches, it posts the
 * code with device details to api/sso/GetOpenIDToken. A reply of "true" sets MainPage by the App
 * fields _UseTwoFactor and _RequirePasswordChange; any other reply shows SplashPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ObveRia.Pages;
using ObveRia.Pages.Splash;
using ObveRia.Util;
using XF.Material.Forms.UI.Dialogs.Configurations;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit;
using ObveRia.Services;
using Xamarin.CommunityToolkit.Extensions;


namespace ObveRia
{
    public partial class App : Application
    {
        /// <summary>
        /// Returns with MainPage unchanged when no SSOEmployeeCode is saved, when the state does
        /// not match, or when an exception ends a step.
        /// </summary>
        public async Task SSOReloginAsync()
        {
            try
            {
                string userCode = Preferences.Get("SSOEmployeeCode", "");
                if (!string.IsNullOrEmpty(userCode))
                {
                    // Random.Next excludes its upper bound, so this is an eight-digit number from
                    // 10000000 to 99999998; it lets the callback be matched to this request alone.
                    int randomState = new Random().Next(10000000, 99999999);
                    try
                    {
                        // The same lowered, trimmed value goes into the state string and into
                        // CustomerURL of the token request.
                        var _myOrigin = Preferences.Get("customer_url", "").ToLower().Trim();
                        var c_serverUrl = Preferences.Get("CSharpServerURL", "");
                        // An empty CSharpServerURL falls back to GlobalFunctions.BaseURL. The
                        // result is joined to "api/..." with no separator, so it must end with
                        // "/".
                        if (c_serverUrl == "")
                        {
                            c_serverUrl = GlobalFunctions.BaseURL;
                        }
                        var url = c_serverUrl + "api/sso/ssourl/Microsoft/";
                        // Example: origin "abc", code " E01 " and random 12345678 give
                        // "abc_Mobile_E01_12345678"; the code is trimmed here but sent untrimmed
                        // as EmployeeCode.
                        string storeState = _myOrigin + "_Mobile_" + userCode.Trim() + "_" + randomState.ToString();
                        var myUrl = url + storeState;
                        var result = await WebAuthenticator.AuthenticateAsync(
                       new Uri(myUrl),
                       new Uri("obveriaapp://"));
                        string auth_code = "";
                        string api_state = "";
                        string api_session_state = "";
                        // Keys other than these three are skipped; a missing key leaves its value
                        // empty.
                        foreach (var r in result.Properties)
                        {
                            var key = r.Key;
                            if (key.Equals("code")) auth_code = r.Value;
                            else if (key.Equals("state")) api_state = r.Value;
                            else if (key.Equals("session_state")) api_session_state = r.Value;
                        }

                        // A state that differs from the one sent ends the method quietly, with no
                        // token request.
                        if (api_state == storeState)
                        {
                            try
                            {
                                string code = auth_code;
                                string ssoType = "Microsoft";
                                string deviceID = "";

                                // A first read of the identifier, on every platform, taken only
                                // when CheckAndroidPermission(3) returns true.
                                if (DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance).CheckAndroidPermission(3) == true)
                                {
                                    deviceID = DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance).GetIdentifier();
                                }
                                else
                                {
                                    deviceID = "";
                                }

                                if (Device.RuntimePlatform == "Android")
                                {
                                    // On Android this loop, with no delay, reads the identifier until it
                                    // is neither empty nor "--"; a refused phone-state permission ends
                                    // it with an empty identifier.
                                    while (deviceID == "" || deviceID == "--")
                                    {
                                        if (DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance).CheckAndroidPermission(3) == true)
                                        {
                                            deviceID = DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance).GetIdentifier();
                                        }
                                        else
                                        {
                                            deviceID = "";
                                            break;
                                        }
                                    }
                                }

                                // Request headers: LastActivity is DateTime.Now in the current
                                // culture's text format, and the token and key come from
                                // Preferences ("" when absent).
                                Dictionary<string, string> headerList = new Dictionary<string, string>();

                                headerList.Add("DeviceID", deviceID);
                                headerList.Add("DeviceToken", Preferences.Get("NotiToken", ""));
                                headerList.Add("LastActivity", System.Convert.ToString(DateTime.Now));
                                headerList.Add("AppVersion", System.Convert.ToString(VersionTracking.CurrentVersion));
                                headerList.Add("OsVersion", System.Convert.ToString(DeviceInfo.Version));
                                headerList.Add("PhoneModel", System.Convert.ToString(DeviceInfo.Model));
                                headerList.Add("Uniquekey", Preferences.Get("uniqueKey", ""));
                                // Request body: the one-time code and session_state from the
                                // callback, with the customer URL and employee code that built the
                                // state.
                                JObject param = new JObject();
                                param.Add("SSOType", ssoType);
                                param.Add("Code", code);
                                param.Add("CustomerURL", _myOrigin);
                                param.Add("EmployeeCode", userCode);
                                param.Add("SessionState", api_session_state);
                                string api = "api/sso/GetOpenIDToken";
                                var redirect = await HttpGlobalFunction.PostAuthAsync(param, headerList, api);

                                // Only the exact text "true" counts as success.
                                if (redirect == "true")
                                {
                                    // Two-factor is checked first, then a required password
                                    // change, and only then does the app open AppShell.
                                    if (_UseTwoFactor == true)
                                    {
                                        App.Current.MainPage = new OtpAuthenticationPage(true);
                                    }
                                    else
                                    {
                                        if (_RequirePasswordChange)
                                        {
                                            App.Current.MainPage = new RequireChangePasswordPage(true);
                                        }
                                        else
                                        {
                                            // Before AppShell, tmpResetPassword in SecureStorage
                                            // is set to empty and GlobalFunctions.VersionUpdate
                                            // runs.
                                            await SecureStorage.SetAsync("tmpResetPassword", "");
                                            GlobalFunctions.VersionUpdate();

                                            App.Current.MainPage = new AppShell();
                                        }
                                        
                                    }
                                    
                                }
                                else
                                {
                                    App.Current.MainPage = new SplashPage();
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the browser sign-in or URL building are only written to the
                        // console; MainPage stays as it was.
                        System.Console.WriteLine(ex.Message);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
