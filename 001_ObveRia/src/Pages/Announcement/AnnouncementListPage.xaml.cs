/*
 * Code-behind for a page that lists announcements and filters them by date. Each time the page
 * appears, it reads notification data from App._NOTI_DATA to set the badge count. It then passes
 * the current date filter to the view model as a JObject and runs the view model's load command.
 * The date filter button opens a popup and listens through MessagingCenter for a "SelectedDate"
 * message, reloading the list when the value differs from the last one applied. Icon taps navigate
 * by Shell route, and tapping an item pushes its detail page.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.ViewModels.AnnouncementViewModel;
using ObveRia.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Announcement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementListPage : ContentPage
    {
        private const string RESOURCEID = "ObveRia.Resources.AppResources";
        private AnnouncementViewModel AnnouncementViewModel;
        /// <summary>
        /// Current filter value, sent to the view model under the "SelectedDate" key and also used
        /// as the resource key for the filter label's text.
        /// </summary>
        private string SelectedDate = "By This Month";
        /// <summary>
        /// Last filter value already applied, compared with SelectedDate so that a message carrying
        /// the same value does not reload the list.
        /// </summary>
        private string selected_date = "";
        private List<Notifications> objNotification = new List<Notifications>();
        public AnnouncementListPage()
        {
            InitializeComponent();
            this.BindingContext = AnnouncementViewModel = new AnnouncementViewModel();
        }
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            LoadAnnouncementList();
        }
        public void LoadAnnouncementList()
        {

            // Runs on the main thread because it updates the badge label. Any exception, including
            // one from reading or deserializing the notification data, is caught here, and the
            // list load is then skipped.
            Device.BeginInvokeOnMainThread(async () => {
                try
                {
                    if (App._NOTI_DATA["data"].Count() > 0)
                    {
                        // The badge shows the number of deserialized notifications, so three
                        // entries under "data" display "3".
                        objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                        notiCount.Text = Convert.ToString(objNotification.Count);
                        notiCount.IsVisible = true;
                    }
                    else
                    {
                        notiCount.IsVisible = false;

                    }
                    JObject obj = new JObject();
                    obj.Add("SelectedDate", SelectedDate);
                    AnnouncementViewModel.Selected_Date = obj;
                    AnnouncementViewModel.LoadItemsCommand.Execute(null);
                }
                catch(Exception ex)
                {

                }
                
            });
            
            
        }
        async void DateFilter(System.Object sender, System.EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            
            await PopupNavigation.Instance.PushAsync(new AnnouncementFilterPopupPage());
            // This subscription is registered after the popup has been pushed. The message
            // argument is stored as the filter value and translated for the label using the
            // current culture.
            MessagingCenter.Subscribe<AnnouncementFilterPopupPage, string>(this, "SelectedDate", (objSender, arg) =>
            {
                SelectedDate = arg;
                announcement_filter.Text = resmgr.GetString(arg, ci);
                if(selected_date != SelectedDate)
                {
                    LoadAnnouncementList();
                    selected_date = SelectedDate;
                }
            });
            selected_date = SelectedDate;
        }
        async void Person_Navigation_Tapped(System.Object sender, System.EventArgs e)
        {
                try
                {
                    // Disabling the icon blocks repeated taps while navigation is awaited. It is
                    // re-enabled whether navigation succeeds or throws.
                    personImg.IsEnabled = false;
                    await Shell.Current.GoToAsync("employeeinformation");
                    personImg.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    personImg.IsEnabled = true;
                }
        }
        async void Noti_Tabbed(System.Object sender, System.EventArgs e)
        {
                try
                {
                    // Same tap guard as the person icon, here for the notification route.
                    notiImg.IsEnabled = false;
                    await Shell.Current.GoToAsync("notification");
                    notiImg.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    notiImg.IsEnabled = true;
                }
        }
        async void AnnouncementDetail(System.Object sender, ItemTappedEventArgs e)
        {
            // The tapped item must be an Announcement; any other item type makes this cast throw.
            ObveRia.Models.Local.Announcement announcement = (ObveRia.Models.Local.Announcement)e.Item;
            await Navigation.PushAsync(new AnnouncementDetail(announcement));
        }
    }
}
