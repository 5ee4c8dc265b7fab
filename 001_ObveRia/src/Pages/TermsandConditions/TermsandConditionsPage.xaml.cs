/*
 * Shows the terms and conditions in a web view each time the page appears, after sizing the title
 * from the stored language setting. Two header icons navigate by Shell route.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObveRia.Util;

namespace ObveRia.Pages.TermsandConditions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsandConditionsPage : ContentPage
    {
        public TermsandConditionsPage()
        {
            InitializeComponent();
        }
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                string checkmLanguage = GlobalFunctions.PreferencesGetLanguage();

                // Only the exact values "Myanmar" and "English" change the title size; any other
                // value leaves the current size unchanged.
                if (checkmLanguage == "Myanmar")
                {
                    title.FontSize = 15;
                }
                else if (checkmLanguage == "English")
                {
                    title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                }
                base.OnAppearing();
                LoadTermsAndConditions();
            }
            catch (Exception ex)
            {
                // Errors only go to the console, so a failure in the language lookup also skips
                // loading the page body.
                Console.WriteLine(ex.Message);
            }
        }
        public void LoadTermsAndConditions()
        {
            try
            {
                // The source is set again on every appearance of the page.
                termsandcondtions_body_webview.Source = "https://app.timesheet.example/#/login/terms-and-condition";
            }
            catch (Exception)
            {

            }
        }
        async void Person_Navigation_Tapped(object sender, System.EventArgs e)
        {
            // The icon stays disabled until navigation finishes, so repeated taps cannot start a
            // second navigation.
            personImg.IsEnabled = false;
            await Shell.Current.GoToAsync("employeeinformation");
            personImg.IsEnabled = true;
        }
        async void Noti_Tabbed(object sender, System.EventArgs e)
        {
            notiImg.IsEnabled = false;
            await Shell.Current.GoToAsync("notification");
            notiImg.IsEnabled = true;
        }
    }
}
