/*
 * Shows a two-entry language list, and when an entry is tapped it sets the app culture, stores the
 * choice under the "selectedLang" preference, sets App.LanguageStatus (1 for Myanmar, 0 otherwise)
 * and opens the splash page modally.
 */
using System;
using ObveRia.Pages.MoreMenu;
using System.Collections.ObjectModel;
using Plugin.Multilingual;
using System.Globalization;
using Xamarin.Essentials;
using ObveRia.Pages.Splash;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.PreferedLanguage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectLanguage : ContentPage
    {
        ObservableCollection<LanguageType> LanguageList = new ObservableCollection<LanguageType>();

        public SelectLanguage()
        {
            InitializeComponent();

            LanguageList.Add(new LanguageType { LName = "Myanmar", icon = "myanmar", isSelected = false });
                   LanguageList.Add(new LanguageType { LName = "English", icon = "english", isSelected = false });
            LanguageMenu.ItemsSource = LanguageList;
        }

        async void Language_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                LanguageType item = (LanguageType)e.Item;
                int lagSt = App.LanguageStatus;
                // Any entry whose name is not exactly "Myanmar", including English, takes the else
                // branch and gets culture "en" with status 0.
                if (item.LName == "Myanmar")
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("my");
                    Preferences.Set("selectedLang", "Myanmar");
                    App.LanguageStatus = 1;
                }
                else
                {
                    CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
                    Preferences.Set("selectedLang", "English");
                    App.LanguageStatus = 0;
                }
                // The splash page is pushed only after the culture, preference and status are
                // updated, so it is created with the new values already set.
                await Navigation.PushModalAsync(new SplashPage());
            }
            catch (Exception ex)
            {
                
            }
        }

    }

   
}
