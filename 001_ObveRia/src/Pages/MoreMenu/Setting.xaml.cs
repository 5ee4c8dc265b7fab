/*
 * Shows a settings page whose switches and paired check boxes edit static flags on App and save
 * each choice to Preferences. The constructor copies the current flags into the controls. Some of
 * those assignments fire the check-box handlers, which then run their usual save logic. The two
 * check-box pairs, map provider and camera mode, act like radio buttons: checking one box disables
 * it, unchecks its partner and stores the choice. The list items open language and reminder pages,
 * and the two images open other Shell routes.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Reflection;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Setting : ContentPage
    {

        /// <summary>
        /// Assigned once in the constructor before BindingContext is set, because this
        /// auto-property raises no change notification.
        /// </summary>
        public IList<SettingModel> Settings { get; private set; }

        const string RESOURCEID = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Typed as dynamic, so each GetString call on it is resolved at run time.
        /// </summary>
        private dynamic resmgr = new ResourceManager(RESOURCEID, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
       
        /// <summary>
        /// Read when the page is built, so the resource lookups below use the culture that was
        /// current at that moment.
        /// </summary>
        private dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Only the OSM handler sets this to true, so the GMS alert appears only after that handler
        /// has run during the page's lifetime; OnDisappearing clears it again.
        /// </summary>
        bool showAlert = true;
        public Setting()
        {
            InitializeComponent();

            // Keeps the constructor's own check-box assignments below from showing the GMS alert.
            showAlert = false;
            // The map-provider choice is shown only on Android.
            MapStk.IsVisible = Device.RuntimePlatform == "Android";

            // The photo switch is shown and given its stored value only when the feature flag
            // App._UseCheckInPhoto is on.
            if (App._UseCheckInPhoto)
            {
                
                MobileCheckInOutPhotoStk.IsVisible = true;
                UseMobileCheckInOutPhoto.IsToggled = App._UseMobileCheckInOutPhoto;

            }
            else
            {
                MobileCheckInOutPhotoStk.IsVisible = false;
            }

            if (App._UseOTCheckInPhoto)
            {
                MobileOTCheckInOutPhotoStk.IsVisible = true;
                UseMobileOTCheckInOutPhoto.IsToggled = App._UseMobileOTCheckInOutPhoto;
            }
            else
            {
                MobileOTCheckInOutPhotoStk.IsVisible = false;
            }

            UseXamarinGPS.IsToggled = App._UseXamarinGPS;

            // Checking one box here fires its changed handler, which unchecks the other box and
            // writes the same value back to Preferences.
            if (App._UseCustomOpenStreetMap)
            {
                UseOSMCheckbox.IsChecked = true;
            }
            else
            {
                UseGMSCheckBox.IsChecked = true;
            }
            if (App.isUseInAppCamera)
            {
                checkInAppCamera.IsChecked = true;
            }
            else
            {
                checkDefault.IsChecked = true;
            }
            // Names come from localized resources, and OnListViewItemTapped matches on these texts
            // to pick a page.
            Settings = new List<SettingModel>
            {
                new SettingModel{ Name=resmgr.GetString("language", ci) ,ImageUrl= "language_small.png"},
                new SettingModel{ Name=resmgr.GetString("Reminder", ci) ,ImageUrl= "remindericon.png"},
               
            };
            // Set last so the bindings see the filled Settings list.
            BindingContext = this;
        }

        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Blocks repeated taps while the navigation is still pending.
                personImg.IsEnabled = false;
               
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;

            }
            catch (Exception ex)
            {
                // Re-enables the image after a failed navigation so it does not stay disabled.
                personImg.IsEnabled = true;
            }
           
        }

        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // Disabled for the same reason as personImg, and re-enabled on both success and
                // failure.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;

            }
            catch (Exception ex)
            {
                notiImg.IsEnabled = true;
            }
            
        }

        private async void OnListViewItemTapped(object sender, ItemTappedEventArgs e)
        {
            var tappedItem = e.Item as SettingModel; //get tapped item
            // Only the two literal names listed open a page, so a resource translation with any
            // other text opens nothing.
            if (tappedItem.Name == "Language" || tappedItem.Name == "ဘာသာစကား")
            {
                await Navigation.PushAsync(new LanguagePage());

            }
            if (tappedItem.Name == "Reminder" || tappedItem.Name == "သတိပေးချက်")
            {
                await Navigation.PushAsync(new Alarm.AlarmListPage());
            }
            ((ListView)sender).SelectedItem = null;
        }

        private void UseMobileCheckInOutPhoto_Toggled(object sender, ToggledEventArgs e)
        {
            // Takes the new value from the switch, applies it to the App flag at once and saves it
            // so it persists.
            App._UseMobileCheckInOutPhoto = UseMobileCheckInOutPhoto.IsToggled;
            Preferences.Set("UseMobileCheckInOutPhoto", App._UseMobileCheckInOutPhoto);
           
        }

        private void UseXamarinGPS_Toggled(object sender, ToggledEventArgs e)
        {
            App._UseXamarinGPS = UseXamarinGPS.IsToggled;
            // The key must match the one used wherever this preference is read.
            Preferences.Set("UseXamainGPS", App._UseXamarinGPS);
        }

        private async void UseGMSCheckBox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                // IsChecked is nullable, and .Value throws on null; the empty catch then swallows
                // that exception.
                if (UseGMSCheckBox.IsChecked.Value == true)
                {
                    var title = "GMS";
                    string message = resmgr.GetString("GmsMessage", ci);
                    if (showAlert == true)
                    {
                        // Chooses the dialog library from the App platform flags and falls back to
                        // the page's own DisplayAlert.
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, title, "OK");
                        }
                         else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios) )
                        {
                            await MaterialDialog.Instance.AlertAsync(message: message, title: title, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(title: title, message: message, cancel: "OK");
                        }
                    }
                    
                    // Disabling the checked box stops the user from unchecking it directly; it is
                    // cleared only by checking OSM, whose handler unchecks it.
                    UseGMSCheckBox.IsEnabled = false;
                    // Unchecking OSM fires its handler, which re-enables the OSM box and sets
                    // showAlert.
                    UseOSMCheckbox.IsChecked = false;
                    App._UseCustomOpenStreetMap = false;
                    Preferences.Set("UseOSM", false);
                    


                }
                else
                {
                    // Runs when the other handler unchecks this box, so it can be chosen again.
                    UseGMSCheckBox.IsEnabled = true;
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void UseOSMCheckbox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                // Set before the branch, so any change to the OSM box, including being unchecked,
                // turns on future GMS alerts.
                showAlert = true;
                if (UseOSMCheckbox.IsChecked.Value == true)
                {
                    UseOSMCheckbox.IsEnabled = false;
                    UseGMSCheckBox.IsChecked = false;
                    App._UseCustomOpenStreetMap = true;
                    Preferences.Set("UseOSM", true);
                   
                }
                else
                {
                    UseOSMCheckbox.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void GMS_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap only checks the box; the changed handler does the rest, and checking an
            // already checked box changes nothing.
            UseGMSCheckBox.IsChecked = true;
        }

        private void OSM_TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            UseOSMCheckbox.IsChecked = true;
        }

        private void checkInAppCamera_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                if (checkInAppCamera.IsChecked.Value == true)
                {
                    // Same radio-style pairing as the map boxes, but with no alert; the choice is
                    // stored under UseInAppCamera.
                    checkInAppCamera.IsEnabled = false;
                    checkDefault.IsChecked = false;
                    App.isUseInAppCamera = true;
                    Preferences.Set("UseInAppCamera", true);
                }
                else
                {
                    checkInAppCamera.IsEnabled = true;
                }
            }
            catch
            {

            }
        }

        private void checkDefault_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                if (checkDefault.IsChecked.Value == true)
                {
                    checkDefault.IsEnabled = false;
                    checkInAppCamera.IsChecked = false;
                    App.isUseInAppCamera = false;
                    Preferences.Set("UseInAppCamera", false);
                }
                else
                {
                    checkDefault.IsEnabled = true;
                }
            }
            catch
            {

            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Leaving the page silences the GMS alert until the OSM handler runs again.
            showAlert = false;
        }

        private void UseOTMobileCheckInOutPhoto_Toggled(object sender, ToggledEventArgs e)
        {
            // Works like the regular photo switch but with its own App flag and preference key.
            App._UseMobileOTCheckInOutPhoto = UseMobileOTCheckInOutPhoto.IsToggled;
            Preferences.Set("UseMobileOTCheckInOutPhoto", App._UseMobileOTCheckInOutPhoto);
        }
    }
}
