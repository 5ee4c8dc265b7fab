/*
 * Shows a date-filtered list of employee visits that can be narrowed by a name search and opened
 * into a detail page. Each load works the same way: the page writes Selected_Date (and empName for
 * searches) onto the view model, then runs its load. Changing the date or the search text first
 * sets currentRow to 0 and clears VisitListSource, so the new results replace the old ones.
 * Appearing and load-on-demand only run the load again. The handlers share dateselection, the
 * isBusy tap guard and the throttleCts search debounce.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.ViewModels.VisitApproveViewModel;
using ObveRia.Util;
using Plugin.Messaging;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Extensions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Resources;
using Plugin.Connectivity;

namespace ObveRia.Pages.VisitApprove
{
    public partial class frmVisitEmpList : ContentPage
    {
        const string ResourceId = "ObveRia.Resources.AppResources";
        public DateTime dateselection;
        ObveRia.ViewModels.VisitApproveViewModel.VisitApproveViewModel VisitViewModel;
        bool isBusy = false;
        /// <summary>
        /// Reads localized strings from the resource assembly. It is declared dynamic, so GetString
        /// is bound at runtime and takes the current culture in ci.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        List<Notifications> objNotification = new List<Notifications>();
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// Each keystroke puts a fresh source here and cancels the previous one, so only the most
        /// recent search delay is still live.
        /// </summary>
        CancellationTokenSource throttleCts = new CancellationTokenSource();
        public frmVisitEmpList()
        {
            InitializeComponent();
            this.BindingContext = VisitViewModel= new VisitApproveViewModel();
            // The picker and dateselection both start at now, so the first load uses today's date.
            cmrDatePicker.DateSelecting = DateTime.Now;
            dateselection = DateTime.Now;
        }

        private void OnAppearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    string currentLanguage = GlobalFunctions.PreferencesGetLanguage();
                    // Myanmar gets a fixed size of 15 and English gets the Medium named size. Any
                    // other language keeps the title's existing size.
                    if (currentLanguage == "Myanmar")
                    {
                        dutyswapListTitle.FontSize = 15;
                    }
                    else if (currentLanguage == "English")
                    {
                        dutyswapListTitle.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    }
                    // The date has to be set before the command runs, because the load reads
                    // Selected_Date.
                    VisitViewModel.Selected_Date = dateselection;
                    VisitViewModel.LoadVisitListCommand.Execute(null);
                }
                catch (Exception er)
                {
                }
            });
        }

        void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            try
            {
                // Resets paging and empties the list so the new date's rows don't get appended
                // after the old date's rows.
                VisitViewModel.currentRow = 0;
                this.VisitViewModel.VisitListSource.Clear();
                this.dateselection = ((DatePicker)senderdate).Date;
                VisitViewModel.Selected_Date = dateselection;
                VisitViewModel.LoadVisitListCommand.Execute(null);
            }
            catch (Exception er)
            {
            }
        }

        void SearchIconTapped(object sender, EventArgs e)
        {
            try
            {
                stkIcon.IsVisible = false;
                dutyswapListTitle.IsVisible = false;
                filterText.IsVisible = true;
                // Out of 10 star units, the search bar now takes 9.9 and the icon column shrinks
                // to 0.1.
                gridColumnBar.Width = new GridLength(9.9, GridUnitType.Star);
                gridColumnIcon.Width = new GridLength(.1, GridUnitType.Star);
            }
            catch (Exception er)
            {
            }
        }

        async void EmpDetail_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // Stops a double tap from pushing two detail pages. The finally block clears the flag
            // even if navigation throws.
            if (isBusy == true)
                return;
            isBusy = true;
            try
            {
                EmpModel selectedItem = (EmpModel)e.Item;
                if (selectedItem != null)
                {                    
                    await Navigation.PushAsync(new EmpVisitDetail(selectedItem, dateselection));
                }
            }
            catch
            {
            }
            finally
            {
                isBusy = false;
            }
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            VisitViewModel.empName = e.NewTextValue;
            VisitViewModel.currentRow = 0;
            // Exchange returns the old source, and that one is cancelled. For example, if you type
            // "a" and then "b" quickly, the delay started for "a" is cancelled, and only "b"
            // searches, 1500 ms after the last keystroke.
            Interlocked.Exchange(ref this.throttleCts, new CancellationTokenSource()).Cancel();

            Task
            .Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token) // throttle time
            .ContinueWith(task =>
            {
                VisitViewModel.VisitListSource.Clear();
                PerformSearch();
            },
                System.Threading.CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// Awaits the view model's load directly instead of going through the command. This keeps
        /// the localized loading dialog up until the results arrive.
        /// </summary>
        private async void PerformSearch()
        {
            string strLoadMsg = resmgr.GetString("search", ci);

            UserDialogs.Instance.ShowLoading(strLoadMsg, MaskType.Black);
            await VisitViewModel.ExecuteLoadVisitListCommand();
            UserDialogs.Instance.HideLoading();
        }

        void RadListView_LoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                // Neither clears the list nor resets currentRow, so whatever row position the view
                // model holds carries into this load.
                VisitViewModel.Selected_Date = dateselection;
                VisitViewModel.LoadVisitListCommand.Execute(null);
            }
            catch
            {
            }
        }
    }
}
