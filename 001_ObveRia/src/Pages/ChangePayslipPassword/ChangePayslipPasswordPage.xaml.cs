/*
 * Handles a form for changing the payslip password: text-changed handlers on the three entries
 * re-check matching, sameness and length rules, show two error labels and enable the change button
 * only when every rule holds. change_password sends the current and new password to the mobile
 * API, turns the returned code into a localized message, shows it, and on success clears
 * App.RequirePayslipPasswordChange and pushes the more-menu page. Other handlers navigate through
 * Shell routes, toggle masking on each entry and open a password-policy popup. All messages come
 * from resmgr looked up with the culture held in ci.
 */
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;

namespace ObveRia.Pages.ChangePayslipPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePayslipPasswordPage : ContentPage
    {
        /// <summary>
        /// Base name of the resource set that resmgr reads its localized strings from.
        /// </summary>
        private const string ResourceId = "ObveRia.Resources.AppResources";

        private bool isRequireChangePasswordPage;

        /// <summary>
        /// Defaults to true and binds two-way; its change callback shows or hides the
        /// current-password stack and its label together.
        /// </summary>
        public static readonly BindableProperty CurrentPasswordStkIsVisibleProperty = BindableProperty.Create(nameof(CurrentPasswordStkIsVisible), typeof(bool), typeof(ChangePayslipPasswordPage), true, BindingMode.TwoWay, null, CurrentPasswordStkIsVisiblePropertyChanged);

        public bool CurrentPasswordStkIsVisible
        {
            get { return (bool)GetValue(CurrentPasswordStkIsVisibleProperty); }
            set { SetValue(CurrentPasswordStkIsVisibleProperty, value); }
        }

        public bool IsRequireChangePasswordPage
        {
            get { return isRequireChangePasswordPage; }
            set { isRequireChangePasswordPage = value; }
        }

        /// <summary>
        /// Declared dynamic, so the GetString calls in change_password are bound at run time.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the page is built, so a culture change made later is not seen by lookups
        /// on this page.
        /// </summary>
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        string message = "";
        string titleMessage = "";
        PasswordPolicy PasswordPolicyInfo = new PasswordPolicy();
        List<Notifications> objNotification = new List<Notifications>();
        public ChangePayslipPasswordPage()
        {
            InitializeComponent();
        }
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Disabling the image while GoToAsync is awaited keeps a second tap from starting
                // another navigation; the catch re-enables it if navigation throws.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                personImg.IsEnabled = true;
            }
        }

        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
            {
                notiImg.IsEnabled = true;
            }
        }

        /// <summary>
        /// Casts the bindable to this page and copies the new value's text onto the change button;
        /// any exception, such as a null new value, is swallowed.
        /// </summary>
        private static void ButtonTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = (ChangePayslipPasswordPage)bindable;
                control.btnChange.Text = newValue.ToString();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Both controls take the same bool, so the current-password label never shows without its
        /// input; a failed cast is swallowed.
        /// </summary>
        private static void CurrentPasswordStkIsVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var control = (ChangePayslipPasswordPage)bindable;
                control.currentPasswordStk.IsVisible = (bool)newValue;
                control.currentPasswordLbl.IsVisible = (bool)newValue;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Both errors are hidden first and then rebuilt from the three fields, so an error clears
        /// as soon as its cause is gone.
        /// </summary>
        private void newpass_textchange(object sender, TextChangedEventArgs e)
        {
            samepasswordError.IsVisible = false;
            passnotmatchErr.IsVisible = false;

            // A mismatch is flagged only once confirm has text; for example, new "Secret123" with
            // confirm "Secret12" shows passnotmatchErr and disables the button.
            if (confirmpassword.Text != "" && newpassword.Text != confirmpassword.Text)
            {
                passnotmatchErr.IsVisible = true;
                btnChange.IsEnabled = false;
            }
            // If the new and current texts are equal, the same-password error shows, for example
            // both "Abcdefg1".
            if (newpassword.Text != "" || currentpassword.Text != "")
            {
                if (newpassword.Text == currentpassword.Text)
                {
                    samepasswordError.IsVisible = true;
                    btnChange.IsEnabled = false;
                }
            }
            // This is the only place the handler enables the button: all fields filled, no error
            // showing, and a new password of at least 8 characters ("Abcdefg1" passes, "Abcdef1"
            // does not).
            if (currentpassword.Text != "" && newpassword.Text != "" && confirmpassword.Text != "" && !samepasswordError.IsVisible && !passnotmatchErr.IsVisible && newpassword.Text.Length >= 8)
            {
                btnChange.IsEnabled = true;
            }
        }


        /// <summary>
        /// Same rules as newpass_textchange: both errors are hidden, then re-derived from all
        /// three fields.
        /// </summary>
        private void valide_currentpass(object sender, TextChangedEventArgs e)
        {
            samepasswordError.IsVisible = false;
            passnotmatchErr.IsVisible = false;

            if (confirmpassword.Text != "" && newpassword.Text != confirmpassword.Text)
            {
                passnotmatchErr.IsVisible = true;
                btnChange.IsEnabled = false;
            }
            if (newpassword.Text != "" || currentpassword.Text != "")
            {
                if (newpassword.Text == currentpassword.Text)
                {
                    samepasswordError.IsVisible = true;
                    btnChange.IsEnabled = false;
                }
            }
            // Unlike the other two handlers, this checks newpassword.Text for null before reading
            // its Length.
            if (currentpassword.Text != "" && newpassword.Text != null && newpassword.Text != "" && confirmpassword.Text != "" && !samepasswordError.IsVisible && !passnotmatchErr.IsVisible && newpassword.Text.Length >= 8)
            {
                btnChange.IsEnabled = true;
            }
        }

        /// <summary>
        /// Re-derives only the mismatch error; samepasswordError keeps the state last set by the
        /// other two handlers.
        /// </summary>
        private void confirmpass_textchange(object sender, TextChangedEventArgs e)
        {
            passnotmatchErr.IsVisible = false;
            // There is no empty-text guard here, so clearing confirm while new has text shows the
            // mismatch error.
            if (newpassword.Text != confirmpassword.Text)
            {
                passnotmatchErr.IsVisible = true;
                btnChange.IsEnabled = false;
            }
            if (currentpassword.Text != "" && newpassword.Text != "" && confirmpassword.Text != "" && !samepasswordError.IsVisible && !passnotmatchErr.IsVisible && newpassword.Text.Length >= 8)
            {
                btnChange.IsEnabled = true;
            }
        }

        private async void change_password(object sender, EventArgs e)
        {
            try
            {
                titleMessage = resmgr.GetString("ChangePassword", ci);
                message = resmgr.GetString("PayslipPasswordSuccessfully", ci);
                // Disabling the button first blocks a second submit while the request is awaited.
                btnChange.IsEnabled = false;
                bool result = false;
                Dictionary<string, string> _dicMobileApiWriteLogData = new Dictionary<string, string>();
                JObject Param = new JObject();
                Param.Add("CurrentPassword", currentpassword.Text);
                Param.Add("NewPassword", newpassword.Text);
                // The response is handled as a plain string code rather than parsed JSON.
                var data = await HttpGlobalFunction.HttpPostMobileApi("EmployeeProfile", "ChangePayslipPassword", Param, true, _dicMobileApiWriteLogData);
                // "1" is success, "2" the policy message, "3" the current-equals-new message; any
                // other value, including null, shows IncorrectPassword.
                if (data == "1")
                {
                    result = true;
                    // Clearing this app-wide flag records that the required payslip password
                    // change has been done.
                    App.RequirePayslipPasswordChange = false;
                }
                else if (data == "2")
                {
                    message = resmgr.GetString("PasswordPolicy", ci);
                }
                else if (data == "3")
                {
                    message = resmgr.GetString("CurrentNewPassword", ci);
                }
                else
                {
                    message = resmgr.GetString("IncorrectPassword", ci);
                }
                // The alert is awaited, so the menu page is pushed only after the user dismisses
                // it.
                await DisplayAlert(titleMessage, message, "OK");
                if (result)
                {
                    // Uses the page's Navigation stack rather than a Shell route.
                    await Navigation.PushAsync(new MoreMenu.frmMoreMenu());
                }

            }
            catch (Exception)
            {
            }
            finally {
                // Runs after every outcome and re-enables the button whatever state the validation
                // handlers last set.
                btnChange.IsEnabled = true;
            }
        }

        /// <summary>
        /// Masked entries show "eyecross"; tapping unmasks the text and switches the icon to "eye",
        /// and a second tap reverses both.
        /// </summary>
        private void ShowCurrentPassword(object sender, EventArgs e)
        {
            if (currentpassword.IsPassword)
            {
                currentPasswordImg.Source = "eye";
                currentpassword.IsPassword = false;
            }
            else
            {
                currentPasswordImg.Source = "eyecross";
                currentpassword.IsPassword = true;
            }
        }

        private void ShowNewPassword(object sender, EventArgs e)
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

        private void ShowComfirmPassword(object sender, EventArgs e)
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

        private async void PasswordPolicy(object sender, EventArgs e)
        {
            // Pushes the policy popup onto the Rg.Plugins popup stack with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Pages.EmployeeProfile.PasswordPolicyPopUp(false), true);
        }
    }
}
