/*
 * Lets the user pick an overtime label from a searchable list that loads more rows on demand, and
 * passes the choice back through MessagingCenter. When the popup appears it sets the view model's
 * label type and loads labels. Scrolling loads more only while IsLoadOnDemand is true. Typing
 * resets the filter and row offset, then reloads after a pause.
 */
using Newtonsoft.Json;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ObveRia.ViewModels.OvertimeRequestViewModel;
using ObveRia.Models.Local;
using Rg.Plugins.Popup.Services;

namespace ObveRia.Pages.OvertimeRequests.OTlabelPopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTlabelPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        OvertimeRequestViewModel overtimeRequestViewModel;

        public OTlabelPopupPage()
        {
            InitializeComponent();
            BindingContext = overtimeRequestViewModel = new OvertimeRequestViewModel(this, 0d, 0d);
        }

        private async void LoadOTlabel()
        {
            try
            {
                // The label type is set before the load so that ExecuteOTlabel uses it.
                overtimeRequestViewModel.labelType = 3;
                overtimeRequestViewModel.ExecuteOTlabel();
            }
            catch { }
        }

        private async void Detail_Tapped(object sender, EventArgs e)
        {
            try
            {
                LabelModel labelModel = ((StackLayout)sender).BindingContext as LabelModel;
                // Subscribers to "OTLabel" from this page type receive the tapped row's model. If
                // the sender is not a StackLayout, the cast throws and the exception is swallowed.
                MessagingCenter.Send(this, "OTLabel", labelModel);
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception x)
            {
            }
        }

        private void lstOTLabel_LoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                if (overtimeRequestViewModel.IsLoadOnDemand)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        overtimeRequestViewModel.ExecuteOTlabel();
                    });
                }
            }
            catch { }
        }

        CancellationTokenSource throttleCts = new CancellationTokenSource();
        private void searchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                overtimeRequestViewModel.filterValue = e.NewTextValue;
                overtimeRequestViewModel.currentRow = 0;
                // Debounce: a fresh token source replaces the old one, which is cancelled. For
                // example, typing "a" and then "ab" 500 ms later cancels the first delay, so the
                // search runs 1500 ms after "ab".
                Interlocked.Exchange(ref this.throttleCts, new CancellationTokenSource()).Cancel();
                // OnlyOnRanToCompletion skips cancelled delays. The continuation runs on the
                // synchronization context captured here.
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                .ContinueWith(delegate
                {
                    // The list is cleared first so that filtered results replace the old rows
                    // instead of being appended.
                    overtimeRequestViewModel.otLabelList.Clear();
                    PerformSearch();
                }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch { }
        }

        async void PerformSearch()
        {
            try
            {
                await overtimeRequestViewModel.ExecuteOTlabel();
            }
            catch { }
        }

        private void PopupPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                LoadOTlabel();
            }
            catch { }
        }
    }
}
