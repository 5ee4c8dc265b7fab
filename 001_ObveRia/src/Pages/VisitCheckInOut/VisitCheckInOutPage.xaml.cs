/*
 * Hosts a daily task view for visit check-in and check-out. Header taps navigate through Shell
 * routes or open a filter popup. While the page is visible, the view is subscribed to filter and
 * location messages. Each appearance either reloads the view or, after a camera check-in, only
 * clears that flag. OnDisappearing removes the same pair of subscriptions.
 */
using ObveRia.Util;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitCheckInOutPage : ContentPage
    {
        public VisitCheckInOutPage()
        {
            InitializeComponent();
            // The filter is reset once, when the page is built, not on each appearance.
            dailyTaskView.ResetFilter();
        }
        async private void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The image is disabled while navigation is awaited, so repeated taps cannot push
                // the route twice. The catch re-enables it if navigation throws.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync($"employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                personImg.IsEnabled = true;
            }
        }

        async private void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // The same tap guard as the person image, applied to the notification route.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync($"notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
            {
                notiImg.IsEnabled = true;
            }
        }

        private void OnAppearing(object sender, EventArgs e)
        {
            // After a camera check-in, the font setup and the view reload are skipped. The flag is
            // then cleared, so the next appearance reloads normally.
            if (!dailyTaskView.IsCheckInOutWithCamera)
            {
                var language = GlobalFunctions.PreferencesGetLanguage();

                // Set Size 
                if (language == "Myanmar")
                {
                    title.FontSize = 15;
                }
                else if (language == "English")
                {
                    // Any other language value leaves the title font size unchanged.
                    title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                }

                dailyTaskView.OnAppearing();
            }
            else
            {
                dailyTaskView.IsCheckInOutWithCamera = false;
            }

            // These subscriptions are added on every appearance and removed in OnDisappearing,
            // which keeps them paired.
            dailyTaskView.FilterSubscribe();
            dailyTaskView.LocationObtainedSubscribe();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            dailyTaskView.FilterUnSubscribe();
            dailyTaskView.LocationObtainedUnSubscribe();
        }

        async private void Filter_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception from pushing the popup is swallowed, so the page stays as it is.
                await PopupNavigation.Instance.PushAsync(new DailyTaskFilterPopUpPage(nameof(VisitCheckInOutPage)), true);
            }
            catch (Exception)
            {

            }
        }
    }
}
