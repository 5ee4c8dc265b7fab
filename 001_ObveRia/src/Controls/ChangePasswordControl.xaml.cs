/*
 * A reusable password-change view with three entries for the current, new and confirm passwords.
 * Their text-change handlers keep two error labels and the change button's enabled state in step.
 * The button handler posts the current and new passwords to the mobile API and reports the outcome
 * through SaveButtonClicked, so the host decides what to show. Two bindable properties let the
 * host set the button caption and whether the current-password row is visible; changing that flag
 * also fills the entry from secure storage. Eye buttons toggle masking on each entry, and a policy
 * button opens a popup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using ObveRia.Pages.EmployeeProfile;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Resources;
using ObveRia.Models.Local;

namespace ObveRia.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordControl : ContentView
    {
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Strings are loaded from the assembly containing TranslateExtension, using the culture
        /// captured in ci when the control is created, so a later culture change is not picked up
        /// by this instance.
        /// </summary>
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Raised on every completed request and on every exception from change_password, carrying
        /// the success flag, a localized title and the message to display.
        /// </summary>
        public event EventHandler<SaveClickedEventArgs> SaveButtonClicked;
        /// <summary>
        /// Defaults to an empty string; the changed callback copies each new value into
        /// btnChange.Text.
        /// </summary>
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create("ButtonText", typeof(string), typeof(ChangePasswordControl), "", BindingMode.TwoWay, null, ButtonTextPropertyChanged, null, null);
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }
        /// <summary>
        /// Defaults to true. Bindable callbacks run only when the value actually changes, so
        /// leaving it at true never triggers the secure-storage fill below.
        /// </summary>
        public static readonly BindableProperty CurrentPasswordStkIsVisibleProperty = BindableProperty.Create(nameof(CurrentPasswordStkIsVisible), typeof(bool), typeof(ChangePasswordControl), true, BindingMode.TwoWay, null, CurrentPasswordStkIsVisiblePropertyChanged, null, null);
        public bool CurrentPasswordStkIsVisible
        {
            get { return (bool)GetValue(CurrentPasswordStkIsVisibleProperty); }
            set { SetValue(CurrentPasswordStkIsVisibleProperty, value); }
        }
        bool isRequireChangePasswordPage;
        /// <summary>
        /// A plain CLR property, not bindable, so setting it raises no change notification.
        /// </summary>
        public bool IsRequireChangePasswordPage
        {
            get
            {
                return isRequireChangePasswordPage;
            }
            set
            {
                isRequireChangePasswordPage = value;
            }
        }

        string message = "";
        string titleMessage = "";
        PasswordPolicy PasswordPolicyInfo = new PasswordPolicy();
        public ChangePasswordControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A null newValue makes ToString throw; the catch swallows it and the button text stays
        /// unchanged.
        /// </summary>
        static void ButtonTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                ((ChangePasswordControl)bindable).btnChange.Text = newValue.ToString();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Row and label follow the flag together. The entry is then filled with the value stored
        /// under "tmpResetPassword" whether the flag turned on or off, and .Result blocks the
        /// calling thread until SecureStorage returns.
        /// </summary>
        static void CurrentPasswordStkIsVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                ((ChangePasswordControl)bindable).currentPasswordStk.IsVisible = ((bool)newValue) ? true : false;
                ((ChangePasswordControl)bindable).currentPasswordLbl.IsVisible = ((bool)newValue) ? true : false;
                ((ChangePasswordControl)bindable).currentpassword.Text = SecureStorage.GetAsync("tmpResetPassword").Result;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Both errors are cleared and then recomputed. The button is switched off only by an error
        /// and switched on only when all three fields are non-empty, neither error shows and the
        /// new password has at least 8 characters; otherwise it keeps its previous state. Example:
        /// current "Secret123" and new "Secret123" show the same-password error and disable the
        /// button even if confirm matches.
        /// </summary>
        private void newpass_textchange(object sender, TextChangedEventArgs e)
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
            if (currentpassword.Text != "" && newpassword.Text != "" && confirmpassword.Text != "" && !samepasswordError.IsVisible && !passnotmatchErr.IsVisible)
            {
                if (newpassword.Text.Length >= 8)
                {
                    btnChange.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Same checks as newpass_textchange, except the enabling test also requires
        /// newpassword.Text to be non-null before its length is read.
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
            if (currentpassword.Text != "" && newpassword.Text != null && newpassword.Text != "" && confirmpassword.Text != "" && !samepasswordError.IsVisible && !passnotmatchErr.IsVisible)
            {
                if (newpassword.Text.Length >= 8)
                {
                    btnChange.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Only the mismatch error is recomputed here; samepasswordError keeps whatever the other
        /// two handlers last set. There is no empty check, so with new "abc" and confirm "" the
        /// mismatch error shows, which the other handlers would skip.
        /// </summary>
        private void confirmpass_textchange(object sender, TextChangedEventArgs e)
        {
            passnotmatchErr.IsVisible = false;
            if (newpassword.Text != confirmpassword.Text)
            {
                
                passnotmatchErr.IsVisible = true;
                btnChange.IsEnabled = false;
            }
            if (currentpassword.Text != "" && newpassword.Text != "" && confirmpassword.Text != "" && !samepasswordError.IsVisible && !passnotmatchErr.IsVisible)
            {
                if (newpassword.Text.Length >= 8)
                {
                    btnChange.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Defaults to the success message and only overwrites it on a known failure code, so title
        /// and message are always set before the event fires.
        /// </summary>
        async void change_password(object sender, EventArgs e)
        {
            try
            {               
                titleMessage = resmgr.GetString("ChangePassword", ci);              
                message = resmgr.GetString("PasswordSuccessfully", ci);
                // Disabled before the await so a second tap cannot send a duplicate request. A later
                // text change, or a request that throws, enables it again.
                btnChange.IsEnabled = false;
                bool result = false;
                JObject request = new JObject();
                
                Dictionary<string, string> headerList = new Dictionary<string, string>();
                request.Add("CurrentPassword", currentpassword.Text);
                request.Add("NewPassword", newpassword.Text);
                                
               
                // The response is compared as an exact string, so a reply such as "\"1\"" or "1 "
                // falls through to the incorrect-password branch.
                string response = await HttpGlobalFunction.HttpPostMobileApi("EmployeeProfile", "ChangeEmployeePassword", request, true, headerList);
                
                // After success the button stays disabled until the user edits a field again.
                if(response == "1")
                {
                    result = true;                    
                }
                else if(response == "2")
                {
                    // Code "2" maps to the password-policy message and "3" to the current/new
                    // password message. Any other reply, including an empty one, is reported as an
                    // incorrect current password.
                    message = resmgr.GetString("PasswordPolicy", ci);
                }
                else if (response == "3")
                {
                    message = resmgr.GetString("CurrentNewPassword", ci);
                }
                else
                {
                    message = resmgr.GetString("IncorrectPassword", ci);
                }
                
                
                // The host always gets the outcome on a completed request, including failures. If
                // the request throws, the button is enabled again and the error is raised below.
                SaveButtonClicked?.Invoke(sender, new SaveClickedEventArgs
                {
                    IsSuccessful = result, 
                    TitleMessage = titleMessage,
                    Message = message
                });
            }
            catch (Exception ex)
            {
                // Unlike the completed path, the raw exception text is passed as the message.
                // titleMessage may still hold the previous attempt's value if the resource lookup
                // itself threw.
                btnChange.IsEnabled = true;
                SaveButtonClicked?.Invoke(sender, new SaveClickedEventArgs
                {
                    IsSuccessful = false,
                    TitleMessage = titleMessage,
                    Message = ex.Message
                });
            }
        }
        /// <summary>
        /// Shows "eye" while the text is visible and "eyecross" while it is masked; the two
        /// handlers below follow the same pattern for their own entry.
        /// </summary>
        void ShowCurrentPassword(object sender, EventArgs e)
        {
            if (currentpassword.IsPassword == true)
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
        /// <summary>
        /// Toggles masking of the new-password entry and swaps its icon.
        /// </summary>
        void ShowNewPassword(object sender, EventArgs e)
        {
            if (newpassword.IsPassword == true)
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
        /// <summary>
        /// Toggles masking of the confirm entry and swaps its icon.
        /// </summary>
        void ShowComfirmPassword(object sender, EventArgs e)
        {
            if (confirmpassword.IsPassword == true)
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
        /// <summary>
        /// Pushes the policy popup onto the Rg.Plugins.Popup stack, passing false; the await covers
        /// only the push, not the popup being closed.
        /// </summary>
        async void PasswordPolicy(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new PasswordPolicyPopUp(false));
        }
    }
}
