/*
 * Runs the forgot-password verification step: the page takes a phone value, employee code, OTP
 * prefix and check value, and starts listening for an SMS code that arrives through a
 * MessagingCenter subscription. Resend posts a ResendOTP request and starts a 60-second countdown
 * that keeps the Resend control disabled. The two password fields enable Verify only when they
 * match and are at least 8 characters long. Verify posts the new password with the prefixed OTP to
 * SaveNewPasswordAndOTP and, on status "1", opens the splash page. The view model's PreFix is
 * shared state: the constructor sets it, a successful resend replaces it, and Verify reads it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ForgotPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerificationPage : ContentPage
    {
        /// <summary>
        /// Set while the back navigation is in progress so repeated taps return early instead of
        /// starting a second PopModalAsync.
        /// </summary>
        private bool clickStatus = false;
        /// <summary>
        /// Countdown value shared with the timer callback in CountTime; it is reset to 60 each time
        /// the countdown starts.
        /// </summary>
        private int remainingSeconds = 60;
        /// <summary>
        /// Also the page's BindingContext; holds PreFix, which Verify_Clicked prepends to the typed
        /// code, and OTP, which the SMS subscription fills in.
        /// </summary>
        private ViewModels.VerificationViewModel.VerificationViewModel verificationViewModel;
        /// <summary>
        /// Passed through unchanged as "check_value" in both the ResendOTP and
        /// SaveNewPasswordAndOTP bodies.
        /// </summary>
        private int check_value = 0;
        private string Phone = "";
        private string employeeCode = "";
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Looks up localized strings from the assembly that contains TranslateExtension; because
        /// it is declared dynamic, the GetString calls are bound at run time.
        /// </summary>
        private dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once, when the page instance is created, so lookups use the culture that was
        /// current at that moment.
        /// </summary>
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string LoadingMessage = string.Empty;
        /// <summary>
        /// InitializeComponent must run first, because the steps that follow use the named XAML
        /// controls. Any exception here is swallowed, which can leave the page only partly set up.
        /// </summary>
        public VerificationPage(string phone, string empCode, string preFix, int checkvalue)
        {
            try
            {
                InitializeComponent();

                this.BindingContext = verificationViewModel = new ViewModels.VerificationViewModel.VerificationViewModel();
                this.Phone = phone;
                this.employeeCode = empCode;
                this.check_value = checkvalue;
                this.verificationViewModel.PreFix = preFix;

                // The SMS listener is started before the otp_code subscription below is
                // registered.
                ObveRia.Services.SmsServices.ListenToSmsRetriever();

                this.SubscribeToOtpReceiving();

                // Chooses the white arrow image on a dark theme so the back arrow stays visible.
                if (App.isDarkMode)
                {
                    LeftArrow.Source = "leftarrow_white";
                }
                else
                {
                    LeftArrow.Source = "leftarrow";
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Does not call InitializeComponent or create the view model, so the XAML controls and
        /// PreFix are never set up; only the four-argument constructor prepares the page for use.
        /// </summary>
        public VerificationPage() { }

        /// <summary>
        /// Shows a loading indicator while the modal pops. clickStatus is cleared only after the
        /// pop completes, and the catch hides the indicator without clearing it.
        /// </summary>
        private async void BackButton(object sender, EventArgs args)
        {
            try
            {
                if (this.clickStatus == true)
                {
                    return;
                }
                this.clickStatus = true;
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.None);
                await Navigation.PopModalAsync();
                UserDialogs.Instance.HideLoading();
                this.clickStatus = false;
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Toggles whether the new password is masked. When the text is masked, the click reveals
        /// it and shows the "eye" image; the next click masks it again with "eyecross".
        /// </summary>
        private void ShowNewPassword(System.Object sender, EventArgs e)
        {
            try
            {
                if (newpassword.IsPassword)
                {
                    newPasswordImg.Source = "eye";
                    newpassword.IsPassword = false;
                }
                else
                {
                    newPasswordImg.Source = "eyecross";
                    newpassword.IsPassword = true;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same toggle as ShowNewPassword, applied to the confirm field and its image.
        /// </summary>
        private void ShowComfirmPassword(System.Object sender, EventArgs e)
        {
            try
            {
                if (confirmpassword.IsPassword)
                {
                    comfirmPasswordImg.Source = "eye";
                    confirmpassword.IsPassword = false;
                }
                else
                {
                    comfirmPasswordImg.Source = "eyecross";
                    confirmpassword.IsPassword = true;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The Resend control is disabled before the countdown starts. The countdown's timer is the
        /// only thing that enables it again, which also stops two timers from running at once. The
        /// button stays locked for the full countdown whatever the server returns.
        /// </summary>
        private async void ResendOTP(System.Object sender, EventArgs e)
        {
            try
            {
                this.Resend.TextColor = Color.Gray;
                this.Resend.IsEnabled = false;
                this.CountTime();
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("myOrigin", Preferences.Get("customer_url", ""));

                JObject jsonData = new JObject();
                jsonData.Add("EP_value", this.Phone);
                jsonData.Add("EmployeeCode", this.employeeCode);
                jsonData.Add("check_value", this.check_value);

                // Starts the SMS listener again so the code from the new message can be picked up.
                ObveRia.Services.SmsServices.ListenToSmsRetriever();

                var responseString = await HttpGlobalFunction.HttpPostSharedApi("api", "publicrequest", "ResendOTP", jsonData, false, headers);


                // An empty response shows nothing. A body without a "data" object throws when it
                // is indexed, and that exception is swallowed.
                if (!string.IsNullOrEmpty(responseString))
                {
                    JObject response = JObject.Parse(responseString);
                    string Message = (string)response["data"]["Message"];
                    string status = (string)response["data"]["status"];
                    var PrefixResult = (string)response["data"]["prefix_char"];

                    // Only status "1" counts as success. The new prefix goes both to App.OtpPrefix
                    // and to the view model, so the next Verify sends the new prefix.
                    if (status == "1")
                    {
                        App.OtpPrefix = PrefixResult;
                        this.verificationViewModel.PreFix = PrefixResult;
                    }
                    else
                    {
                        // The alert type is chosen in a fixed order: _IsSupportXF_Ios first, then
                        // _IsSupportXF or the iOS platform for a Material dialog, and otherwise
                        // the page's own DisplayAlert.
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(Message, "Alert", "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(Message,
                                                        "Alert",
                                                        "Ok",
                                                        App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert("Alert", Message, "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Decrements the count before displaying it, once per second. From 60, the first tick
        /// shows "0:59" (59/60 = 0, 59%60 = 59) and the sixtieth tick shows "0:00". On the
        /// sixty-first tick the count is -1, so the label is cleared, Resend is enabled again and
        /// the callback returns false to stop the timer.
        /// </summary>
        private void CountTime()
        {
            try
            {
                this.remainingSeconds = 60;

                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    this.remainingSeconds--;

                    if (this.remainingSeconds > -1)
                    {
                        seconds.Text = string.Format("{0}:{1:00}", this.remainingSeconds / 60, this.remainingSeconds % 60);
                    }
                    else
                    {
                        seconds.Text = "";
                        Resend.TextColor = Color.FromHex("#00B8E9");
                        Resend.IsEnabled = true;
                        return false;
                    }

                    return true; // True = Repeat again, False = Stop the timer
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes every non-digit, so pasting "12a3" leaves "123". Setting Text raises this
        /// handler again with the cleaned value, which then passes the check. A null NewTextValue
        /// makes Regex throw, and the catch ignores that.
        /// </summary>
        private void OTP_Entry_TextChanged(Object sender, TextChangedEventArgs e)
        {
            try
            {
                //Not Allow Special Character, Input Only Number
                if (!Regex.IsMatch(e.NewTextValue, @"^[0-9]+$", RegexOptions.CultureInvariant))
                {
                    (sender as Entry).Text = Regex.Replace(e.NewTextValue, @"[^0-9]", "");
                }
            }

            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Only messages sent on "otp_code" with a VerificationPage as sender type reach this
        /// handler; the received string replaces the view model's OTP.
        /// </summary>
        private void SubscribeToOtpReceiving()
        {
            try
            {
                MessagingCenter.Subscribe<VerificationPage, string>(this, "otp_code", (sender, arg) =>
                {
                    verificationViewModel.OTP = arg;
                });
            }
            catch (Exception ex)
            {
            }
        }

        private async void PasswordPolicy(System.Object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new ObveRia.Pages.EmployeeProfile.PasswordPolicyPopUp(true));
        }

        /// <summary>
        /// Verify is enabled only when both fields are equal and the text is at least 8 characters.
        /// For example, "abcdefgh" in both enables it, "abc" in both keeps it disabled without the
        /// mismatch label, and different values show the label. If both fields are null they
        /// compare equal, and the Length call then throws, which the catch swallows.
        /// </summary>
        private void newpass_textchange(object sender, TextChangedEventArgs e)
        {
            try
            {
                passnotmatchErr.IsVisible = false;
                if (this.newpassword.Text != this.confirmpassword.Text)
                {
                    this.passnotmatchErr.IsVisible = true;
                    this.Verify.IsEnabled = false;
                }
                else if (this.newpassword.Text.Length >= 8)
                {
                    this.Verify.IsEnabled = true;
                }
                else
                {
                    this.Verify.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Applies the same rule as newpass_textchange, so the state is re-checked whichever field
        /// changes.
        /// </summary>
        private void confirmpass_textchange(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.passnotmatchErr.IsVisible = false;
                if (this.newpassword.Text != this.confirmpassword.Text)
                {
                    this.passnotmatchErr.IsVisible = true;
                    this.Verify.IsEnabled = false;
                }
                else if (this.confirmpassword.Text.Length >= 8)
                {
                    this.Verify.IsEnabled = true;
                }
                else
                {
                    this.Verify.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Verify is disabled while the request runs. It is enabled again on every path that does
        /// not throw, including the empty-form alert; the match and length rule is applied again
        /// only on the next password text change.
        /// </summary>
        private async void Verify_Clicked(System.Object sender, EventArgs e)
        {
            try
            {
                this.Verify.IsEnabled = false;

                if (string.IsNullOrEmpty(this.OTP.Text)
                    || string.IsNullOrEmpty(this.newpassword.Text)
                    || string.IsNullOrEmpty(this.confirmpassword.Text))
                {
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync("Please Fill the Form", "Alert", "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("Please Fill the Form",
                                                    "Alert",
                                                    "Ok",
                                                    App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Please Fill the Form", "OK");
                    }
                }
                else
                {
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("myOrigin", Preferences.Get("customer_url", ""));

                    // The server receives the code as prefix, hyphen, digits; prefix "AB" with OTP
                    // "1234" is sent as "AB-1234".
                    string strCode = this.verificationViewModel.PreFix + "-" + this.OTP.Text;
                    JObject jsonData = new JObject();
                    jsonData.Add("EP_value", this.Phone);
                    jsonData.Add("check_value", this.check_value);
                    // The employee code is sent here as "loginEmployeeCode", whereas ResendOTP
                    // sends it as "EmployeeCode".
                    jsonData.Add("loginEmployeeCode", this.employeeCode);
                    jsonData.Add("new_password", this.newpassword.Text);
                    jsonData.Add("otpcode", strCode);

                    var responseString = await HttpGlobalFunction.HttpPostSharedApi("api", "publicrequest", "SaveNewPasswordAndOTP", jsonData, false, headers);

                    if (!string.IsNullOrEmpty(responseString))
                    {
                        JObject response = JObject.Parse(responseString);
                        string Message = (string)response["data"]["Message"];
                        string status = (string)response["data"]["status"];

                        if (status == "1")
                        {
                            // On success, the server's Message is replaced by the localized
                            // ForgotPasswordSuccess text, and the alert uses the success dialog
                            // configuration instead of the warning one.
                            Message = resmgr.GetString("ForgotPasswordSuccess", ci);
                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(Message, "Alert", "OK");
                            }
                            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(Message,
                                                            "Alert",
                                                            "Ok",
                                                            App.alertDialogSuccessConfig);
                            }
                            else
                            {
                                await DisplayAlert("Alert", Message, "OK");
                            }

                            // After the success alert is dismissed, the splash page is pushed
                            // modally on top of this page.
                            await Navigation.PushModalAsync(new ObveRia.Pages.Splash.SplashPage());
                        }
                        else
                        {
                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(Message, "Alert", "OK");
                            }
                            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(Message,
                                                            "Alert",
                                                            "Ok",
                                                            App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert("Alert", Message, "OK");
                            }
                        }
                    }
                }
                this.Verify.IsEnabled = true;
            }
            catch (Exception ex)
            {
                this.Verify.IsEnabled = true;
                string errorMessage = "Password reset failed. Please try again.";
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(errorMessage, "Alert", "OK");
                }
                else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(errorMessage,
                                                "Alert",
                                                "Ok",
                                                App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert("Alert", errorMessage, "OK");
                }
            }
        }
    }
}
