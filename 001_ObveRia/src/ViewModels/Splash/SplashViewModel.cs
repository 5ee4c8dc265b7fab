/*
 * Backs the sign-in form. Its fields start from the values a previous sign-in left in Preferences.
 * SignInAsync first writes the form back to Preferences and SecureStorage. Only then does it build
 * the token request body and the device headers and pass them to HttpGlobalFunction.PostAuthAsync.
 * Because saving comes first, a sign-in the server rejects still replaces what was stored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ObveRia.Services;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.ViewModels.Splash
{
    /// <summary>
    /// The login page's fields and its sign-in: what it stores is what LoadingPage and App read
    /// back for the silent re-login (txtUserID, txtUsername, txtEmail, customer_url, SignIn,
    /// RemembermeSwitch; SecureStorage refToken and tmpResetPassword).
    /// </summary>
    public class SplashViewModel : BaseViewModel
    {
        string customerCode = Preferences.Get("customer_url", "");
        public string CustomerCode { get { return customerCode; } set { SetProperty(ref customerCode, value); } }

        // The user id, name or e-mail, as the user types it.
        string userID = Preferences.Get("txtUserID", "") != "" ? Preferences.Get("txtUserID", "") : Preferences.Get("txtEmail", "");
        public string UserID { get { return userID; } set { SetProperty(ref userID, value); } }

        /// <summary>
        /// Unlike the other fields, the password is never read back from storage, so the form
        /// always opens with it empty.
        /// </summary>
        string password = "";
        public string Password { get { return password; } set { SetProperty(ref password, value); } }

        /// <summary>
        /// True only when the stored text is exactly "True", as bool.ToString writes it in
        /// SignInAsync; a missing or different value gives false.
        /// </summary>
        bool rememberMe = Preferences.Get("RemembermeSwitch", "") == "True";
        public bool RememberMe { get { return rememberMe; } set { SetProperty(ref rememberMe, value); } }

        /// <summary>
        /// Stores the sign-in and posts it to api/token. Returns PostAuthAsync's answer: "true",
        /// "404", or the server's message.
        /// </summary>
        public async Task<string> SignInAsync()
        {
            var customer = (CustomerCode ?? "").Trim();
            var user = (UserID ?? "").Trim();
            var email = user.Contains("@") ? user : "";
            var initial = email == "" ? user : "";

            // Everything is saved before the request is sent, whatever its outcome, including
            // RememberMe when it is false.
            Preferences.Set("customer_url", customer);
            Preferences.Set("txtUserID", initial);
            Preferences.Set("txtUsername", user);
            Preferences.Set("txtEmail", email);
            Preferences.Set("SignIn", "1");
            Preferences.Set("RemembermeSwitch", RememberMe.ToString());
            Preferences.Set("NotiToken", App._NOTI_TOKEN);
            // The typed password is kept under both keys, and both writes finish before the
            // request goes out.
            await SecureStorage.SetAsync("refToken", Password);
            await SecureStorage.SetAsync("tmpResetPassword", Password);

            var logInDatas = new JObject
            {
                { "UserName", user },
                { "Password", GlobalFunctions.Encrypt_CBC_256(Password, "ENCRYPTION_KEY_PLACEHOLDER", "ENCRYPTION_IV_PLACEHOLDER") },
                { "grant_type", "password" },
                { "initial", initial },
                { "Email", email },
                { "CustomerURL", customer },
                { "SignIn", "1" },
                { "Uniquekey", Preferences.Get("uniqueKey", "") },
            };

            var deviceID = "";
            // Without this permission the DeviceID header is still sent, as an empty string.
            if (DependencyService.Get<IDeviceInfo>().CheckAndroidPermission(3))
            {
                deviceID = DependencyService.Get<IDeviceInfo>().GetIdentifier();
            }
            var headers = new Dictionary<string, string>
            {
                { "DeviceID", deviceID },
                { "DeviceToken", App._NOTI_TOKEN },
                { "myOrigin", customer },
                { "LastActivity", Convert.ToString(DateTime.Now) },
                { "AppVersion", Convert.ToString(VersionTracking.CurrentVersion) },
                { "OsVersion", Convert.ToString(DeviceInfo.Version) },
                { "PhoneModel", Convert.ToString(DeviceInfo.Model) },
                { "TimeFormat", App.TimeFormat },
                { "LanguageStatus", App.LanguageStatus.ToString() },
            };
            // If the root check throws, the exception is ignored and the IsRooted header is left
            // out altogether.
            try
            {
                headers.Add("IsRooted", Convert.ToString(Xamarin.Forms.RootCheck.RootCheck.Current.IsDeviceRooted()));
            }
            catch (Exception)
            {
            }

            HttpGlobalFunction._myOrigin = customer;
            HttpGlobalFunction._ACCESS_TOKEN = "";
            return await HttpGlobalFunction.PostAuthAsync(logInDatas, headers, "api/token");
        }
    }
}
