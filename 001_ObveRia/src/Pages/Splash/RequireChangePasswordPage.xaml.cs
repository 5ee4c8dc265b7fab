/*
 * Shows a change-password screen whose back arrow and current-password field depend on how it was
 * opened. When the embedded control reports a save, the page shows the result and, on success,
 * wipes the stored session and menu data and restarts at the splash page, so the user must sign in
 * again.
 */
using PCLStorage;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Subjects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.Mime.MediaTypeNames;
using Application = Xamarin.Forms.Application;
using Stream = System.IO.Stream;

using ObveRia.Models.Local;

using Xamarin.Forms.Maps;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Helpers;
using Xamarin.Forms.Internals;
using ObveRia.Util;
using Rg.Plugins.Popup.Extensions;
using Plugin.Connectivity;
using ImageCircle.Forms.Plugin.Abstractions;


namespace ObveRia.Pages.Splash
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequireChangePasswordPage : ContentPage
    {
        /// <summary>
        /// With isAutoLogin true, the back arrow is hidden, so only a successful save leaves the
        /// page, and the current password is asked for.
        /// </summary>
        public RequireChangePasswordPage(bool isAutoLogin = false)
        {
            InitializeComponent();

            if (isAutoLogin)
            {
                LeftArrow.IsVisible = false;
                ChangePasswordControl.CurrentPasswordStkIsVisible = true;
            }
            else
            {
                ChangePasswordControl.CurrentPasswordStkIsVisible = false; 
            }
        }

        private async void BackButton(object sender, EventArgs e)
        {
            try
            {
                // Any exception from popping is swallowed, so a failed pop leaves the page in
                // place without notice.
                await Navigation.PopModalAsync();

            }
            catch (Exception)
            {

            }

        }

        private async void ChangePasswordControl_SaveButtonClicked(object sender, Controls.SaveClickedEventArgs e)
        {
            try
            {
                // The alert is awaited first, so the session is cleared only after the user
                // dismisses it.
                await DisplayAlert(e.TitleMessage, e.Message, "OK");

                if (e.IsSuccessful)
                {
                    // Both the in-memory token and the persisted one are cleared, so later
                    // requests and the next launch find no session.
                    HttpGlobalFunction._ACCESS_TOKEN = "";
                    Preferences.Set("access_token", "");
                    Preferences.Set("login_data", "");

                    
                    App.APPLICATION_MENU = new List<ApplicationMenu>();
                    Preferences.Set("login_photo", "");
                    Preferences.Set("menu_list", "");
                 
                    App.strLoginUsername = "";
                    
                    await SecureStorage.SetAsync("tmpResetPassword", "");

                    // Replacing MainPage discards the whole navigation stack, including this
                    // modal.
                    Application.Current.MainPage = new SplashPage();
                }
            }
            catch (Exception)
            {

            }
        }
    }


}
