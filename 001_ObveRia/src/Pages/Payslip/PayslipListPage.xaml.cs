/*
 * Shows the payslip list bound to a PayslipViewModel, loads payslips and a notification badge
 * count each time the page appears, and opens a payslip viewer modally when an item is tapped.
 * Active payslips first ask for confirmation with localized strings looked up in the current
 * culture, while inactive ones open straight away. A bool flag drops extra taps while the dialog
 * or navigation is awaited, and the header icons are disabled during their Shell navigation.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using ObveRia.ViewModels.PayslipViewModel;
using System.Reflection;
using System.Resources;
using ObveRia.Models.Local;
using Plugin.Multilingual;
using Newtonsoft.Json;

namespace ObveRia.Pages.Payslip
{
    public partial class PayslipListPage : ContentPage
    {
        /// <summary>
        /// Filled from App._NOTI_DATA["data"]; its count is what the badge label shows.
        /// </summary>
        List<Notifications> objNotification = new List<Notifications>();

        PayslipViewModel PayslipViewModel;


        private const string RESOURCEID = "ObveRia.Resources.AppResources";

        //Purpose: Safty guard to prevent multiple subsequent invocation on the ItemTappedPayslipList .
        private bool disableMultiClickStop = false;
        #region "Global variables"
        /// <summary>
        /// Looks up strings from the resource set named by ResourceId in the assembly that holds
        /// Helpers.TranslateExtension, always in culture ci.
        /// </summary>
        ResourceManager resmgr = new ResourceManager(ResourceId,
              typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the page is created, so the dialog text follows the culture current at
        /// that moment.
        /// </summary>
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        #endregion

        public PayslipListPage()
        {
            InitializeComponent();

            // The page keeps the view model in a field so OnAppearing can run its load command.
            BindingContext = PayslipViewModel = new PayslipViewModel();
        }

        void OnAppearing(object sender, EventArgs e)
        {
            // Runs on the main thread because it changes the notiCount label.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    PayslipViewModel.LoadpayslipsCommand.Execute(null);

                    // If the data holds three entries, the badge shows "3"; with none, the badge
                    // is hidden.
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
                catch(Exception ex)
                {

                }
            });
        }

        private async void ItemTappedPayslipList(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A tap that arrives while an earlier one is still awaiting its dialog or
                // navigation is ignored.
                if (disableMultiClickStop)
                {
                    return;
                }
                disableMultiClickStop = true;

                var payslipModel = (PayslipModel)e.Item;
                if(payslipModel.IsActive == true)
				{
                    string notiTitle = "Payslip";
                    string notiMsg = resmgr.GetString("Received Payslip", ci);
                    string notiYes = resmgr.GetString("Yes", ci);
                    string notiNo = resmgr.GetString("No", ci);

                    // When LanguageStatus is 1, the date goes in front of the localized message;
                    // otherwise it follows the message and " payslip?" is appended.
                    if(App.LanguageStatus == 1)
					{
                        notiMsg = payslipModel.DateFormat + notiMsg;
                    }else
					{
                        notiMsg = notiMsg + " " + payslipModel.DateFormat + " payslip?";
                    }
                    var action = await this.DisplayAlert(notiTitle, notiMsg, notiYes, notiNo);
                    if (action == true)
                    {
                        await Navigation.PushModalAsync(new PayslipViewerPage(payslipModel));
                    }
                }
				else
				{
                    await Navigation.PushModalAsync(new PayslipViewerPage(payslipModel));
                }
                // The flag is cleared only after the dialog and any navigation finish, and this
                // also happens when the user answers No.
                disableMultiClickStop = false;
            }
            catch (Exception ex)
            {
                // The flag is also cleared on failure, so the list does not stay unresponsive to
                // taps.
                disableMultiClickStop = false;
            }
        }

        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The icon is disabled until the route change completes, and it is re-enabled on
                // both the success path and the failure path.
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

        async void Changepass_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Pushed on the navigation stack, not as a modal page like the payslip viewer.
                await Navigation.PushAsync(new ChangePayslipPassword.ChangePayslipPasswordPage());
            }
            catch
            {

            }
        }


    }
}
