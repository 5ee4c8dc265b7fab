/*
 * Shows Myanmar and English as choices, marks the one saved in preferences as selected, and lets
 * the user switch between them. A tap sets the culture, saves the preference and updates
 * App.LanguageStatus, then posts the new status to the server. Only after the post succeeds does
 * it refresh the resources and return to the root page; if anything throws, it restores all three
 * values. The header icons open shell routes and are disabled while navigation runs.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using Plugin.Multilingual;
using ObveRia.Resources;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using ObveRia.Util;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguagePage : ContentPage
    {
        /// <summary>
        /// Filled once in the constructor with exactly two entries, where isSelected marks the
        /// saved language.
        /// </summary>
        ObservableCollection<LanguageType> LanguageList = new ObservableCollection<LanguageType>();

        public LanguagePage()
        {
            InitializeComponent();
            // Any saved value other than "Myanmar", including none at all, marks English as
            // selected.
            if (GlobalFunctions.PreferencesGetLanguage() == "Myanmar") 
            {
                LanguageList.Add(new LanguageType { LName = "Myanmar" , icon="myanmar",isSelected=true });
                LanguageList.Add(new LanguageType { LName = "English", icon = "english",isSelected = false });

            }
            else 
            {
                LanguageList.Add(new LanguageType { LName = "Myanmar", icon = "myanmar", isSelected = false });
                LanguageList.Add(new LanguageType { LName = "English", icon = "english", isSelected = true });
            }
            LanguageMenu.ItemsSource = LanguageList;
        }

        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Disabling the icon while navigation is awaited stops repeated taps from stacking
                // pages; the catch re-enables it so it never stays dead.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception) 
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
            catch (Exception) 
            {
                notiImg.IsEnabled = true;
            }
        }

        async void LanguageMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The status, culture and stored preference are captured before any change so the
            // catch can put all three back.
            int status = App.LanguageStatus;
            var previousCulture = CrossMultilingual.Current.CurrentCultureInfo;
            var previousLang = Preferences.Get("selectedLang", null);
            try
            {
                // A tapped item that isn't a LanguageType gives null here, and reading LName then
                // throws into the catch.
                var languageType = e.Item as LanguageType;
                if (languageType.LName == "Myanmar")
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("my"); // set Language
                    Preferences.Set("selectedLang", "Myanmar");
                    App.LanguageStatus = 1;
                }
                else
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en"); // set Language
                    Preferences.Set("selectedLang", "English");
                    App.LanguageStatus = 0;
                }

                // Tapping the active language, e.g. Myanmar when status was already 1, gives 1 ==
                // 1 and returns without posting.
                if (status == App.LanguageStatus) 
                {
                    return;
                }

                var json = new JObject();
                // The server receives 1 for Myanmar and 0 for English.
                json.Add("LanguageStatus", App.LanguageStatus);
                await HttpGlobalFunction.HttpPostSharedApi("api", "EmployeeAdditionalInformation", "ChangeLanguageStatus", json, true, null);
                // AppResources.Culture is set only after the post is awaited, so a thrown post
                // skips this line and the return to root, and the catch restores the previous
                // language on the device.
                AppResources.Culture = CrossMultilingual.Current.CurrentCultureInfo; // update the UI
                App.GoToRoot();
            }
            catch (Exception) 
            {
                CrossMultilingual.Current.CurrentCultureInfo = previousCulture;
                Preferences.Set("selectedLang", previousLang);
                App.LanguageStatus = status;
                // The alert is awaited only after the rollback, so the old state is back before
                // the user sees the message.
                await DisplayAlert("", "Unable to change language. Please try again.", "OK");
            }
        }

        void ContentPage_Appearing(object sender, EventArgs e)
        {
        }
    }
}
