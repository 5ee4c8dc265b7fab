/*
 * Shows a help list whose tapped entries open a modal slide page for that entry, plus header
 * images that navigate by Shell route to employee information and notifications. The constructor
 * binds a new view model and runs its load command right away. The appearing handler reads
 * notification data from the app-wide store to show or hide a count badge.
 */
using System;
using ObveRia.ViewModels.HelpViewModel;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmHelp : ContentPage
    {
        HelpViewModel HelpViewModel;
        /// <summary>
        /// Holds the notifications parsed in OnAppearing and starts empty.
        /// </summary>
        List<Notifications> objNotification = new List<Notifications>();
        public frmHelp()
        {
            InitializeComponent();
            BindingContext = HelpViewModel = new HelpViewModel();
            HelpViewModel.LoadItemsCommand.Execute(null);
        }
        void OnAppearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Any exception while reading or parsing the shared data is swallowed by the
                    // empty catch, so the badge keeps its previous state.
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
                catch (Exception)
                {

                }

            });
        }
        private async void Person_Navigation_Tapped(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Disabling the image while navigation is awaited stops a second tap from
                // navigating twice, and the catch re-enables it if navigation throws.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                personImg.IsEnabled = true;
               
            }
        }
        private async void Noti_Tabbed(System.Object sender, System.EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;

            }
            catch(Exception)
            {
                notiImg.IsEnabled = true;
             
            }
        }
		async void HelpMenuTapped(object sender, ItemTappedEventArgs e)
		{
            try
			{
                // The cast expects each list item to be a HelpMenu, and its name chooses the slide
                // page's content.
                var item = (HelpMenu)e.Item;
                 await Navigation.PushModalAsync(new frmHelpSlide(item.HelpMenuName));
            }
            catch(Exception)
            {
                
            }
		}
    }
}
