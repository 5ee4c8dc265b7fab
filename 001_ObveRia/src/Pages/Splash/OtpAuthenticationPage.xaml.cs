/*
 * Runs a two-factor one-time-code screen. When the page is built it asks the shared API to send a
 * code and shows the returned prefix in the Prefix label. The user types digits, and Verify posts
 * the prefix and digits back. A successful check stores the returned unique key and sends the app
 * either to a required password change or to the root page; a failure shows the server's message
 * in an alert chosen by platform. Resend repeats the send request and starts a 60-second countdown
 * that keeps the resend control disabled until it ends, and each send overwrites the Prefix label
 * that Verify later reads.
 */
using ObveRia.Controls;
using ObveRia.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Essentials;
using Plugin.Multilingual;
using System.Text.RegularExpressions;
using Acr.UserDialogs;

namespace ObveRia.Pages.Splash
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtpAuthenticationPage : ContentPage
    {
        const string ResourceId = "ObveRia.Resources.AppResources";
        string titleMessage;
        string message;
        /// <summary>
        /// Countdown value in seconds, owned by CountTime; it is reset to 60 on each resend and
        /// lowered by one on every timer tick.
        /// </summary>
        int remainingSeconds = 60;
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Captured once when the page is created; every alert title and message on this page is
        /// looked up in this culture.
        /// </summary>
        System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;                // Culture of device
        /// <summary>
        /// When true, the back button is hidden and the flag is passed on to
        /// RequireChangePasswordPage.
        /// </summary>
        bool IsAutoLogin;


        public OtpAuthenticationPage(bool isAutoLogin = false)
        {
            InitializeComponent();

            IsAutoLogin = isAutoLogin;
            // The arrow icon is only chosen when the back button stays visible, matching light or
            // dark mode.
            if (IsAutoLogin) { BackButtonStk.IsVisible = false; }
            else {
                if (App.isDarkMode)
                    LeftArrow.Source = "leftarrow_white";
                else
                    LeftArrow.Source = "leftarrow";
            }

     
            // Not awaited (async void), so the constructor returns before the code is sent and the
            // prefix appears when the response arrives.
            SendTwoFactoryOTP();
        }


        private async void Verify_Clicked(object sender, System.EventArgs e)
        {
            try
            {

                // Disabled first so repeated taps can't send parallel checks; every path that does
                // not navigate away turns it back on, including the catch.
                Verify.IsEnabled = false;

                if (string.IsNullOrEmpty(OTP.Text))
                {
                    titleMessage = resmgr.GetString("Verification", ci);
 
                    message = resmgr.GetString("VerificationCode", ci);
                    // The same alert choice is used throughout: Acr.UserDialogs when
                    // App._IsSupportXF_Ios is set, otherwise the page's own DisplayAlert.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else
                    {
                        await this.DisplayAlert(titleMessage, message, "OK");
                    }
                    Verify.IsEnabled = true;
                      
                }
                else
                {

                    Dictionary<string, string> parameter = new Dictionary<string, string>();
                    parameter.Add("myOrigin", Preferences.Get("customer_url", ""));


      
                    // The server expects prefix and digits joined by a dash, so prefix "X" and
                    // digits "4821" are sent as "X-4821".
                    string otpcode = this.Prefix.Text + "-" + OTP.Text;
                    int checkType = 2;

                    JObject pm = new JObject();
                    pm.Add("checkType", checkType);
                    pm.Add("Auth_OTP", otpcode);
                    pm.Add("browserInfo", Convert.ToString(DeviceInfo.Model));

                    string result = await HttpGlobalFunction.HttpPostSharedApi("api", "publicrequest", "ChecktwoFactorOTP",
                                                                             pm, true, parameter);


                    // An empty or null response only re-enables Verify, without any alert.
                    if (!string.IsNullOrEmpty(result))
                    {

                        JObject res = JObject.Parse(result);
                        string Message = (string)res["data"]["Message"];
                        string status = (string)res["data"]["status"];
                        string Uniquekey = (string)res["data"]["Uniquekey"];

                        // Only the exact string "1" counts as success; any other or missing status
                        // shows the server's Message.
                        if (status == "1")
                        {
                            // Saved in Preferences before the main page is replaced or the app
                            // returns to root.
                            Preferences.Set("uniqueKey", Uniquekey);   
                            if (App._RequirePasswordChange) Application.Current.MainPage = new RequireChangePasswordPage(IsAutoLogin);
                            else {
                                // Not awaited, so GoToRoot runs without waiting for the stored
                                // value to be written.
                                SecureStorage.SetAsync("tmpResetPassword", "");
                                ObveRia.App.GoToRoot();
                            }
                            
                        }
                        else {
                            titleMessage = resmgr.GetString("Verification", ci);
                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(Message, titleMessage, "OK");
                            }
                            else
                            {
                                await this.DisplayAlert(titleMessage, Message, "OK");
                            }
                            Verify.IsEnabled = true;

                        }

                    }
                    else
                    {
                        Verify.IsEnabled = true;
                    }
                    

                }


            }
            catch (Exception)
            {
                // Any failure, such as unparsable JSON or a response without a data object,
                // silently re-enables Verify.
                Verify.IsEnabled = true;
            }
        }


        private async void ResendTwoFactorOTP(object sender, System.EventArgs e)
        {
            try
            {
                // Greyed and disabled here; only the end of CountTime's timer restores the colour
                // and enables it again.
                this.Resend.TextColor = Color.Gray;
                Resend.IsEnabled = false;
                // The countdown starts before the request, so the button stays locked for the full
                // minute even if the request fails.
                CountTime();


                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("myOrigin", Preferences.Get("customer_url", ""));

                string result = await HttpGlobalFunction.HttpGetShareApi("api", "publicrequest", "SendTwoFactorOTP",

                                                                         true, parameter);

                if (!string.IsNullOrEmpty(result))
                {

                    JObject res = JObject.Parse(result);
                    string Message = (string)res["data"]["Message"];
                    string status = (string)res["data"]["status"];
                    string prefix_char = (string)res["data"]["prefix_char"];

                    // On success only the prefix changes; digits already typed in OTP are left as
                    // they are.
                    if (status == "1") {
                        this.Prefix.Text = prefix_char;
                    }
                    else
                    {
                        titleMessage = resmgr.GetString("Verification", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(Message, titleMessage, "OK");
                        }
                        else
                        {
                            await this.DisplayAlert(titleMessage, Message, "OK");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        
        /// <summary>
        /// Same request and response handling as ResendTwoFactorOTP but without the countdown;
        /// called once from the constructor.
        /// </summary>
        private async void SendTwoFactoryOTP()
        {
            try
            {

                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("myOrigin", Preferences.Get("customer_url", ""));

                string result = await HttpGlobalFunction.HttpGetShareApi("api", "publicrequest", "SendTwoFactorOTP",

                                                                         true, parameter);

                if (!string.IsNullOrEmpty(result))
                {

                    JObject res = JObject.Parse(result);
                    string Message = (string)res["data"]["Message"];
                    string status = (string)res["data"]["status"];
                    string prefix_char = (string)res["data"]["prefix_char"];

                    if (status == "1")
                    {
                        this.Prefix.Text = prefix_char;
                    }
                    else
                    {
                        titleMessage = resmgr.GetString("Verification", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(Message, titleMessage, "OK");
                        }
                        else
                        {
                            await this.DisplayAlert(titleMessage, Message, "OK");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private async void BackButton(object sender, System.EventArgs e)
        {
            try
            {
                // Errors from popping, for example when the page was not pushed modally, are
                // swallowed.
                await this.Navigation.PopModalAsync();
            }
            catch (Exception)
            {
            }
        }

        private void OTP_Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Strips every non-digit, so a paste of "12a3" becomes "123"; setting Text raises
                // TextChanged again, and the digits-only value then matches and stops. A null new
                // value throws and is caught.
                if (!Regex.IsMatch(e.NewTextValue, @"^[0-9]+$", RegexOptions.CultureInvariant))
                    (sender as Entry).Text = Regex.Replace(e.NewTextValue, "[^0-9]", string.Empty);
            }
            catch (Exception)
            {
            }
        }

 
        private void CountTime()
        {
            try
            {
                remainingSeconds = 60;
                // The callback runs every second until it returns false. Because Resend stays
                // disabled until the timer stops, a new timer can't be started while one is
                // running.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    remainingSeconds -= 1;
                    // Traced from 60: the first tick shows "0:59", the tick that reaches 0 shows
                    // "0:00", and the next tick, at -1, clears the label and stops, so the lock
                    // lasts about 61 seconds.
                    if (remainingSeconds > -1)
                    {
                        this.seconds.Text = string.Format("{0}:{1:00}", remainingSeconds / 60, remainingSeconds % 60);

                        return true;
                    }
                    else
                    {
                        this.seconds.Text = "";
                        // Restores the resend colour that was replaced with grey when the
                        // countdown began.
                        this.Resend.TextColor = Color.FromHex("#00B8E9");
                        Resend.IsEnabled = true;
                        return false;
                    }

                });
            }
            catch (Exception)
            {
            }
        }

    }
}
