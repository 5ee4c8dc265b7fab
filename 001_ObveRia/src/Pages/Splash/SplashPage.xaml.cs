/*
 * Handles the login page's three entry points: password sign-in, forgot password, and single
 * sign-on through a pop-up. Each one first checks for a company code and shows the same alert if
 * it is missing. Password sign-in guards against re-entry with ViewModel.IsBusy and disables the
 * button until the attempt ends. The single sign-on path subscribes to a message from the pop-up,
 * and SSOSignIn then writes the company code, employee code and sign-in mode to Preferences before
 * awaiting the app's SSO re-login.
 */
using System;
using ObveRia.Helpers;
using ObveRia.Pages.ForgotPassword;
using ObveRia.ViewModels.Splash;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Splash
{
    /// <summary>
    /// The login page: company code, user id (or name or e-mail) and password, "remember me",
    /// the single sign-on entry and the forgot-password link. After a sign-in it goes on as the
    /// re-login does: the OTP page, else the change-password page, else App.GoToRoot().
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : SplashPageXaml
    {
        public SplashPage()
        {
            InitializeComponent();
            BindingContext = new SplashViewModel();
        }

        async void Login_Clicked(object sender, EventArgs e)
        {
            // The IsBusy check stops a second tap from starting another sign-in while the first is
            // still awaited.
            if (ViewModel.IsBusy)
                return;
            // Customer code and user ID must hold non-whitespace text, but the password only has
            // to be non-empty, so a password made only of spaces passes this check.
            if (string.IsNullOrWhiteSpace(ViewModel.CustomerCode) || string.IsNullOrWhiteSpace(ViewModel.UserID) || string.IsNullOrEmpty(ViewModel.Password))
            {
                await DisplayAlert(TranslateExtension.GetValueFromDic("Alert", "Alert"), TranslateExtension.mustfill, "OK");
                return;
            }
            try
            {
                ViewModel.IsBusy = true;
                btnLogin.IsEnabled = false;
                // SignInAsync returns the string "true" on success; any other string is shown to
                // the user as the alert message.
                var result = await ViewModel.SignInAsync();
                if (result == "true")
                {
                    // Two-factor takes precedence: if both flags are set, only the OTP page is
                    // pushed.
                    if (App._UseTwoFactor)
                    {
                        await Navigation.PushModalAsync(new OtpAuthenticationPage());
                    }
                    else if (App._RequirePasswordChange)
                    {
                        await Navigation.PushModalAsync(new RequireChangePasswordPage());
                    }
                    else
                    {
                        // tmpResetPassword is cleared only on the path that goes straight to the
                        // root page.
                        await SecureStorage.SetAsync("tmpResetPassword", "");
                        App.GoToRoot();
                    }
                }
                else
                {
                    await DisplayAlert(TranslateExtension.GetValueFromDic("Alert", "Alert"), result, "OK");
                }
            }
            finally
            {
                // There is no catch, so if SignInAsync throws, this block still resets IsBusy and
                // re-enables the button before the exception leaves the handler.
                ViewModel.IsBusy = false;
                btnLogin.IsEnabled = true;
            }
        }

        async void ForgotPassword_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ViewModel.CustomerCode))
            {
                await DisplayAlert(TranslateExtension.GetValueFromDic("Alert", "Alert"), TranslateExtension.mustfill, "OK");
                return;
            }
            Preferences.Set("customer_url", ViewModel.CustomerCode.Trim());
            // A null user ID becomes an empty string so that Trim cannot throw.
            await Navigation.PushModalAsync(new forgotpasswordpage((ViewModel.UserID ?? "").Trim()));
        }

        async void SSO_Tapped(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ViewModel.CustomerCode))
            {
                await DisplayAlert(TranslateExtension.GetValueFromDic("Alert", "Alert"), TranslateExtension.mustfill, "OK");
                return;
            }
            // Only the page that opened the pop-up takes its answer, once.
            MessagingCenter.Unsubscribe<SOSPopPupPage, string>(this, "employeecode");
            MessagingCenter.Subscribe<SOSPopPupPage, string>(this, "employeecode", (popup, employeeCode) =>
            {
                MessagingCenter.Unsubscribe<SOSPopPupPage, string>(this, "employeecode");
                SSOSignIn(employeeCode);
            });
            await PopupNavigation.Instance.PushAsync(new SOSPopPupPage());
        }

        /// <summary>
        /// The employee code from the SSO pop-up: stored as the SSO sign-in, then signed in
        /// through the browser as the SSO re-login does.
        /// </summary>
        async void SSOSignIn(string employeeCode)
        {
            // Trim is called without a null check, so this relies on SSO_Tapped having already
            // rejected an empty company code.
            Preferences.Set("customer_url", ViewModel.CustomerCode.Trim());
            Preferences.Set("SSOEmployeeCode", employeeCode);
            Preferences.Set("SignIn", "4");
            Preferences.Set("RemembermeSwitch", ViewModel.RememberMe.ToString());
            Preferences.Set("NotiToken", App._NOTI_TOKEN);
            Util.HttpGlobalFunction._myOrigin = ViewModel.CustomerCode.Trim();
            Util.HttpGlobalFunction._ACCESS_TOKEN = "";
            await ((App)Application.Current).SSOReloginAsync();
        }
    }
}
