/*
 * A Xamarin.Forms page where a user asks for a password recovery code by phone number or email.
 * Each time the page appears, it asks the view model whether contact is possible and may close
 * itself. A tap on recover trims the entry and validates it as a phone number or an email, then
 * posts it with the login employee code to the ConfirmEmail request. On status "1" it opens the
 * verification page; otherwise it shows the returned message. The isbusy and clickStatus flags
 * drop repeated taps, and the validators report back only through the shared isValidate field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Resources;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.ForgotPassword {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Xamarin.Forms.Xaml.Diagnostics;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class forgotpasswordpage : global::Xamarin.Forms.ContentPage {
        
        public string EmployeeId { get; set; }

        /// <summary>
        /// Keeps the login employee code for the request and picks the back-arrow image that
        /// matches dark mode.
        /// </summary>
        public forgotpasswordpage(string loginEmployeeCode) {
            this.InitializeComponent();
			this.BindingContext = ForgotPassViewModel = new ViewModels.ForgotPasswordViewModel.ForgotPasswordViewModel();
            loginempcode = loginEmployeeCode;
            if (App.isDarkMode) {
                LeftArrow.Source = "leftarrow_white";
            }
            else {
                LeftArrow.Source = "leftarrow";
            }
        }

        JObject forgotpassword_json;
        string loginempcode;
        /// <summary>
        /// Cleared at the start of each tap and set to true only by a validator whose pattern
        /// matched.
        /// </summary>
        bool isValidate = false;
        /// <summary>
        /// 1 means email and 2 means phone; it is sent as check_value and passed on to the
        /// verification page.
        /// </summary>
        int contactStatus = 0;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        bool clickStatus = false;
        ObveRia.ViewModels.ForgotPasswordViewModel.ForgotPasswordViewModel ForgotPassViewModel;
        string titleMessage = "Alert";
        /// <summary>
        /// Dialog configuration given to MaterialDialog alerts.
        /// </summary>
        dynamic T = App.alertDialogWarningConfig;
        bool isbusy = false;
        public string _empName = "";
        /// <summary>
        /// This and ci are used only to fetch the localized "Loading" text in BackButton.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;

        async void recover_password_Tapped(object sender, EventArgs args)
        {
            // A second tap while a request is still running returns at once.
            if (isbusy == true)
                return;

            try
            {
                isbusy = true;
                isValidate = false;
                // Trim runs only when the text is not null or blank.
                string EP_value = emailValue.Text;
                if (!string.IsNullOrWhiteSpace(EP_value))
                    EP_value = EP_value.Trim();
                if (string.IsNullOrEmpty(EP_value))
                {
                    // The alert names whatever Contact value the view model currently holds.
                    await DisplayAlert("Alert", "You need to check your "+ForgotPassViewModel.Contact, "OK");
                }
                else
                {
                    if (ForgotPassViewModel.Contact.Equals("Phone"))
                    {
                        PhoneValidation(EP_value);
                        contactStatus = 2;
                    }
                    else if (ForgotPassViewModel.Contact.Equals("Email"))
                    {
                        EmailValidation(EP_value);
                        contactStatus = 1;
                    }
                    else
                    {
                        string tempText = EP_value;
                        bool isCheck = tempText.All(char.IsDigit);
                        if (isCheck)
                        {
                            PhoneValidation(EP_value);
                            contactStatus = 2;
                        }
                        else
                        {
                            EmailValidation(EP_value);
                            contactStatus = 1;
                        }
                    }

                    // The validators are not awaited, but each sets isValidate before its first
                    // await, so a match is already visible here. A failed match leaves its alert
                    // pending and skips the request.
                    if (isValidate)
                    {
                        // Locks the entry while the request runs; it is unlocked again below or in
                        // the catch block.
                        emailValue.IsEnabled = false;
                        // myOrigin comes from the stored customer_url preference and is empty when
                        // that preference is not set.
                        Dictionary<string, string> senddata = new Dictionary<string, string>
                            {
                                { "myOrigin", Xamarin.Essentials.Preferences.Get ("customer_url", "")}
                            };
                        JObject param = new JObject();
                        param.Add("EP_value", EP_value);
                        param.Add("loginEmployeeCode", loginempcode);
                        param.Add("check_value", contactStatus);

                        string result = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "publicrequest", "ConfirmEmail", param, false, senddata);
                        
                        if (!string.IsNullOrEmpty(result))
                        {
                            // Throws if the body is not JSON or lacks a "data" object; the catch
                            // then clears isbusy, unlocks the entry and shows a message.
                            JObject checklogin = JObject.Parse(result);
                            _ = (string)checklogin["data"]["Message"];
                            var status = (string)checklogin["data"]["status"];
                            var prefix_char = (string)checklogin["data"]["prefix_char"];
                            // The returned prefix is stored app-wide and also passed to the
                            // verification page.
                            App.OtpPrefix = prefix_char;
                            if (status == "1")
                            {
                                await Navigation.PushModalAsync(new VerificationPage(EP_value, loginempcode, prefix_char, contactStatus));
                            }
                            else
                            {
                                string message = (string)checklogin["data"]["Message"];
                                // Alert style depends on platform flags: Acr dialogs when
                                // _IsSupportXF_Ios is set, MaterialDialog with the shared
                                // configuration for _IsSupportXF or iOS, and the built-in
                                // DisplayAlert otherwise.
                                if (App._IsSupportXF_Ios)
                                {
                                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                }
                                else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: T);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                        }
                        else
                        {
                            // An empty response gets the same three-way alert choice with a
                            // generic message.
                            if (App._IsSupportXF_Ios)
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Something Wrong!", titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                await MaterialDialog.Instance.AlertAsync(message: "Something Wrong!", title: titleMessage, acknowledgementText: "Ok", configuration: T);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, "Something Wrong!", "OK");
                            }

                        }
                        emailValue.IsEnabled = true;
                    }
                }
                // Reached on every path that does not throw, including an empty entry and a failed
                // validation.
                isbusy = false;
                EP_value = null;
            }
            catch (Exception)
            {
                isbusy = false;
                emailValue.IsEnabled = true;
                await DisplayAlert(titleMessage, "Something Wrong!", "OK");
            }
        }

        private async void BackButton (object sender, EventArgs args)
        {
			try
			{
                // Ignores taps while the splash page is being pushed.
                if (clickStatus)
                    return;
                clickStatus = true;
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.None);
                // Goes back by pushing the splash page as a new modal rather than popping this
                // page.
                await Navigation.PushModalAsync(new Splash.SplashPage());
                UserDialogs.Instance.HideLoading();
                clickStatus = false;
			}catch(Exception)
			{
                UserDialogs.Instance.HideLoading();
			}
        }

        /// <summary>
        /// Hides the logo while the entry has focus.
        /// </summary>
        private void emailValue_Focused(object sender, FocusEventArgs e)
        {
            emaillogo.VerticalOptions = LayoutOptions.StartAndExpand;
            emaillogo.IsVisible = false;
        }

        /// <summary>
        /// Shows the logo again, centered, with a top margin of 30.
        /// </summary>
        private void emailValue_Unfocused(object sender, FocusEventArgs e)
        {
            emaillogo.IsVisible = true;
            emaillogo.VerticalOptions = LayoutOptions.Center;
            emaillogo.Margin = new Thickness(0, 30, 0, 0);
        }

        /// <summary>
        /// Runs without being awaited from the Appearing handler. When the view model sets
        /// messageBoxStatus, it shows the view model's message and then pops this modal page.
        /// </summary>
        private async void CheckContact()
        {
            await ForgotPassViewModel.CheckEmailandSms();
            if (ForgotPassViewModel.messageBoxStatus)
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(ForgotPassViewModel.Message, "ForgotPassword");
                await Navigation.PopModalAsync();
            }
        }

        public async void EmailValidation(string email)
        {
            // Matched case-insensitively. \A and
            // \Z anchor the whole string.
            string emailpattern = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
            // IgnoreCase lets the lowercase character classes in the pattern also match uppercase
            // letters.
            if (!System.Text.RegularExpressions.Regex.IsMatch(email, emailpattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
            {
                await DisplayAlert("Alert", "Invalid Email Address!Please try again.", "OK");
            }
            else
            {
                isValidate = true;
            }
        }
        public async void PhoneValidation(string phone)
        {
            // Requires "09" followed by 7 to 9 digits, so 9 to 11 characters in all: "091234567"
            // passes and "0912" fails.
            string phonepattern = @"^09\d{7,9}$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(phone, phonepattern))
            {
                await DisplayAlert("Alert", "Your Phone is not a valid!\ne.g. 09xxxxxxxxx", "OK");
            }
            else
            {
                isValidate = true;
            }
        }

        /// <summary>
        /// Runs each time the page appears, not only the first time.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            CheckContact();
        }
    }
}
