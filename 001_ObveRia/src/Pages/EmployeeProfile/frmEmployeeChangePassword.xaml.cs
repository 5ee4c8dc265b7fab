/*
 * Code-behind for a page that changes the employee's password and carries a header with a profile
 * shortcut and a notification badge. Each time the page appears it sizes the title for the chosen
 * language and fills the badge from the notification data held on App. The two header taps
 * navigate through Shell routes. After a save, the outcome message is shown, and a successful
 * change clears the stored session and restarts the app at the splash page.
 */
using System;
using System.Collections.Generic;
using ObveRia.Util;
using ObveRia.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using ObveRia.Models.Local;
using ObveRia.Controls;
using Xamarin.Forms;
using System.Linq;
using Xamarin.Forms.Xaml;
using ObveRia.Views;

namespace ObveRia.Pages.EmployeeProfile
{
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEmployeeChangePassword : ContentPage
    {
        Models.Local.PasswordPolicy PasswordPolicyInfo = new Models.Local.PasswordPolicy();
        /// <summary>
        /// Notifications deserialized from App._NOTI_DATA; only their count is shown, in the badge.
        /// </summary>
        private List<Models.Local.Notifications> objNotification = new List<Models.Local.Notifications>();
        
        public frmEmployeeChangePassword()
        {
            InitializeComponent();
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // The work is queued on the main thread because it changes labels.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    string LanguageCode = GlobalFunctions.PreferencesGetLanguage();
                    // Myanmar gets a fixed size of 16 and English the named Medium size; any other
                    // language code leaves the size unchanged.
                    if (LanguageCode == "Myanmar")
                    {
                        title.FontSize = 16;
                    }
                    else if (LanguageCode == "English")
                    {
                        title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    }
                    // An empty "data" array hides the badge; three entries set it to "3".
                    if (App._NOTI_DATA["data"].Count() > 0)
                    {
                        objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                        notiCount.Text = Convert.ToString(objNotification.Count);
                        notiCount.IsVisible = true;
                    }
                    else
                    {
                        notiCount.IsVisible = false;
                    }
                }
                catch (Exception ex) { }
            });
        }

        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The image stays disabled while navigation is awaited so a second tap cannot
                // start the route again; both paths re-enable it.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                personImg.IsEnabled = true;
            }
        }

        async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                notiImg.IsEnabled = true;
            }
        }

        async void ChangePasswordControl_SaveButtonClicked(object sender, SaveClickedEventArgs e)
        {
            try
            {
                // The alert is awaited first, so the user reads the result before the page is
                // replaced.
                await DisplayAlert(e.TitleMessage, e.Message, "OK");
                if (e.IsSuccessful)
                {
                    // The token, login data, photo, menu and username are cleared in memory and in
                    // Preferences, so none of the old session remains.
                    ObveRia.Util.HttpGlobalFunction._ACCESS_TOKEN = "";
                    Preferences.Set("access_token", "");
                    Preferences.Set("login_data", "");
                    App.APPLICATION_MENU = new List<Models.Local.ApplicationMenu>();
                    Preferences.Set("login_photo", "");
                    Preferences.Set("menu_list", "");
                    App.strLoginUsername = "";
                    // Setting MainPage replaces the Shell and its navigation stack, so the app
                    // starts again from the splash page.
                    Application.Current.MainPage = new ObveRia.Pages.Splash.SplashPage();
                }
            }
            catch(Exception ex)
            {

            }
        }
    }
}
