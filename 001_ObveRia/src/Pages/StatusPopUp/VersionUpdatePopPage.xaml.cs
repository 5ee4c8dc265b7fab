/*
 * Popup page that asks the user to update the app and, when they accept, opens the app's store
 * listing. The cancel, OK and background-tap handlers each clear App.UpdateStatus when their
 * normal path completes. On appearing, it reads the stored login JSON and shows expiredmessage
 * with that JSON's Message text, or defaultmessage when there is none.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Newtonsoft.Json;
using ObveRia.Util;
using Plugin.LatestVersion;
using Xamarin.Essentials;

namespace ObveRia.Pages.StatusPopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VersionUpdatePopPage : PopupPage
    {
        public VersionUpdatePopPage()
        {
            InitializeComponent();
        }

        async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                App.UpdateStatus = false;
            }
            catch (Exception)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            }
        }

        async void BtnOK_Clicked(object sender, EventArgs e)
        {
            try
            {
                // iOS opens a fixed store address through Launcher; other platforms use the
                // LatestVersion plugin to open the store.
                if (Device.RuntimePlatform == "iOS")
                    await Launcher.OpenAsync(new Uri("https://apps.apple.com/us/app/example-app/id0000000000"));
                else
                    await CrossLatestVersion.Current.OpenAppInStore();
            }
            catch (Exception)
            {

            }
            finally
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                App.UpdateStatus = false;
            }
        }

        void PopupPage_BackgroundClicked(object sender, EventArgs e)
        {
            // Only clears the flag; this handler does not call PopAsync itself.
            App.UpdateStatus = false;
        }

        void PopupPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                string expiredDateStr = string.Empty;
                string userDetails = GlobalFunctions.PreferencesGetLoginData();
                if(!string.IsNullOrEmpty(userDetails))
                {
                    // Malformed JSON throws and is swallowed below, so whatever visibility the
                    // page already has stays unchanged.
                    dynamic result = JsonConvert.DeserializeObject<dynamic>(userDetails);
                    expiredDateStr = result.Message;
                }

                // For example, Message "2024-01-31" shows expiredmessage with that text; a null or
                // missing Message shows defaultmessage.
                if(!string.IsNullOrEmpty(expiredDateStr))
                {
                    expiredmessage.IsVisible = true;
                    defaultmessage.IsVisible = false;
                    expireddate.Text = expiredDateStr;
                }
                else
                {
                    expiredmessage.IsVisible = false;
                    defaultmessage.IsVisible = true;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
