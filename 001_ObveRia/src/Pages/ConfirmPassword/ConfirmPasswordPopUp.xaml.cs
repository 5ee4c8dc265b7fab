/*
 * Shows a popup that, depending on its mode, either sends the user on to change the payslip
 * password or asks for the current payslip password. In the second mode it checks the password
 * with the mobile API and then opens the payslip list or the change-password page. The integer
 * passed to the constructor picks the mode: the Appearing handler uses it to show or hide the
 * entry and change-password sections, and OkClicked branches on it again. Titles and messages are
 * localized strings read with the culture captured when the page is created. Every route pushes or
 * navigates to the next page first and only then pops this popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using Plugin.Multilingual;
using ObveRia.Resources;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace ObveRia.Pages.ConfirmPassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPasswordPopUp : PopupPage
    {
        /// <summary>
        /// Set once by the constructor; 1 means change-password mode, and any other value means
        /// password-entry mode.
        /// </summary>
        int pageType;
        const string ResourceId = "ObveRia.Resources.AppResources";
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Captured when the page is built, so a language change made while this popup is open does
        /// not affect its alerts.
        /// </summary>
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

        public ConfirmPasswordPopUp(int pagetype)
        {
            InitializeComponent();
            pageType = pagetype;
        }

        /// <summary>
        /// Runs whenever the popup appears and shows only the section that fits the mode; any
        /// exception is swallowed, leaving the XAML defaults.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                if (pageType == 1)
                {
                    lblFillPassword.IsVisible = false;
                    stackEntry.IsVisible = false;
                    stackChangePassword.IsVisible = true;
                }
                else
                {
                    lblFillPassword.IsVisible = true;
                    stackEntry.IsVisible = true;
                    stackChangePassword.IsVisible = false;
                }
            } catch
            {

            }
        }

        private async void CancelClicked(object sender, EventArgs e)
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private async void OkClicked(object sender, EventArgs e)
        {
            try
            {
                string SourceError, ErrorMessage;

                SourceError = resmgr.GetString("Payslip Password", ci);
                ErrorMessage = resmgr.GetString("Wrong PayslipPassword", ci);

                // Mode 1 skips validation and goes straight to the change-password page.
                if (pageType==1)
                {
                    await Navigation.PushAsync(new ChangePayslipPassword.ChangePayslipPasswordPage());
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                }
                else
                {
                    // A null or empty entry only raises an alert; no request is sent.
                    if (string.IsNullOrEmpty(PasswordEntry.Text))
                    {
                        ErrorMessage = resmgr.GetString("Please fill the password", ci);
                        await DisplayAlert(SourceError, ErrorMessage, "OK");
                    }
                    else
                    {
                        var userDetail = new Dictionary<string, string>{};
                        var formContent = new JObject {
                {"Password",PasswordEntry.Text},
            };
                        string Response = await HttpGlobalFunction.HttpPostMobileApi("EmployeeProfile", "ValidatePayslipPassword", formContent,true,userDetail);

                        // A literal "false" or an empty response ends the handler with no message
                        // shown to the user.
                        if (Response != "false" && !string.IsNullOrEmpty(Response))
                        {

                            dynamic resultVersionName = JsonConvert.DeserializeObject(Response);

                            // Both flags are read from the parsed JSON through dynamic access and
                            // compared with the text "true".
                            if (resultVersionName.validatePassword == "true")
                            {
                                // Even after a correct password, the server can require a change
                                // before the payslips are shown.
                                if (resultVersionName.RequirePayslipPasswordChange== "true")
                                {
                                    await Navigation.PushAsync(new ChangePayslipPassword.ChangePayslipPasswordPage());
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                }
                                else
                                {
                                    await Shell.Current.GoToAsync("paysliplist");
                                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                                }
                            }
                            else
                            {

                                ErrorMessage = resmgr.GetString("Wrong PayslipPassword", ci);
                                await DisplayAlert(SourceError, ErrorMessage, "OK");
                            }

                        }
                    }

                }


            }
            catch
            {

            }
        }

        /// <summary>
        /// Toggles masking so the icon reads "eye" while the text is visible and "eyecross" while
        /// it is hidden.
        /// </summary>
        private void ShowCurrentPassword(object sender, EventArgs e)
        {
            if (PasswordEntry.IsPassword)
            {
                currentPasswordImg.Source = "eye";
                PasswordEntry.IsPassword = false;
            }
            else
            {
                currentPasswordImg.Source = "eyecross";
                PasswordEntry.IsPassword = true;
            }
        }
    }
}
