/*
 * Shows leave labels from a LeaveRequestViewModel in a popup, lets the user filter them with a
 * delayed search, and hands the tapped label back to subscribers before closing. Appearing and
 * load-on-demand set labelType to 4 and call ExecuteLeavelabel. Typing stores the filter and
 * resets currentRow. The list is reloaded only after 1500 ms pass with no further keystroke.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.ViewModels.LeaveRequestViewModel;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveRequests.LeaveLabelPopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveLabelPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Holds the source for the pending search delay. Each keystroke swaps in a new one and
        /// cancels the old one.
        /// </summary>
        private CancellationTokenSource throttleCts = new CancellationTokenSource();
        LeaveRequestViewModel leaveRequestViewModel;
        public LeaveLabelPopUpPage()
        {
            InitializeComponent();

            this.BindingContext = leaveRequestViewModel = new LeaveRequestViewModel();
        }

        private void LoadLeavelabel()
        {
            try
            {
                leaveRequestViewModel.labelType = 4;
                leaveRequestViewModel.ExecuteLeavelabel();
            }
            catch
            {

            }
        }

        private void Detail_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any exception here, such as a sender that is not a StackLayout, is swallowed,
                // and then no message is sent.
                var item = (sender as StackLayout).BindingContext as LabelModel;

                // Subscribers registered for "leaveLabel" from this page type receive the label
                // before the popup is popped.
                MessagingCenter.Send<LeaveLabelPopUpPage, LabelModel>(this, "leaveLabel", item);

                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }

        private void lstLeaveLabel_LoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                if (leaveRequestViewModel.IsLoadOnDemand)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        leaveRequestViewModel.labelType = 4;
                        leaveRequestViewModel.ExecuteLeavelabel();
                    });
                }
            }
            catch
            {

            }
        }

        private void searchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                leaveRequestViewModel.filterValue = e.NewTextValue;
                // Restarting at row 0 makes the next fetch page through the new filter's results
                // from the beginning.
                leaveRequestViewModel.currentRow = 0;

                // The cancelled delay's continuation is skipped because of OnlyOnRanToCompletion.
                // For example, typing "a" then "b" within 1500 ms runs only the search queued by
                // "b".
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(_ =>
                    {
                        // The continuation runs on the captured UI context. Clearing first makes
                        // the new results replace the old list rather than add to it.
                        leaveRequestViewModel.leaveLabelList.Clear();
                        PerformSearch();

                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());

            }
            catch { }
        }

        private async void PerformSearch()
        {
            try
            {
                await leaveRequestViewModel.ExecuteLeavelabel();
            }
            catch { }
        }

        private void PopupPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                LoadLeavelabel();
            }
            catch
            {

            }
        }
    }
}
