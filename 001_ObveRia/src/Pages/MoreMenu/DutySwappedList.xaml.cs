/*
 * Code-behind for a page that lists duty swaps awaiting final approval and reloads that list
 * through one shared view model command. The page appearing, a date change, a segment change,
 * pull-to-refresh and a pause in search typing all first clear the list source and zero
 * currentRow, then run LoadDutySwapFinalApproveListCommand. The load-on-demand handler runs the
 * same command without that reset. The chosen date lives in dateselection and is copied into
 * Selected_Date before most loads. Tapping an item opens a detail page for that swap.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.ViewModels.DutySwapViewModel;
using ObveRia.Views;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DutySwappedList : ContentPage
	{
        List<Notifications> objNotification = new List<Notifications>();
        /// <summary>
        /// Holds the date last picked in the date picker. The appearing, load-on-demand, date and
        /// segment handlers copy it into Selected_Date before loading, and it is passed to the
        /// detail page when an item is tapped.
        /// </summary>
        public DateTime dateselection;
        ObveRia.ViewModels.DutySwapViewModel.DutySwapViewModel DutySwapViewModel;
        bool isCall;
        private int MILLISECONDS = 2000;
        /// <summary>
        /// Cancellation source for the pending search delay; OnTextChanged replaces it on each
        /// keystroke so only the newest delay can finish.
        /// </summary>
        private CancellationTokenSource throttleCts = new CancellationTokenSource();
        /// <summary>
        /// Set while a detail page is being pushed so that repeat taps in that window are ignored.
        /// </summary>
        bool disableMultiClickStop;

        public DutySwappedList ()
		{
			InitializeComponent ();
            // When this flag is set the segment underline strip is hidden; the iOS-only styling
            // below runs only when it is not set.
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            if(Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
            {
                filterText.BackgroundColor = Color.Transparent;
                filterText.TextColor = Color.Gray;
                filterText.PlaceholderColor = Color.Gray;
                filterText.CancelButtonColor = Color.White;
                filterText.Margin = new Thickness(10, -10, 0, 0);
            }

            // A single view model instance serves as the binding context, and every handler below
            // drives it through this field.
            BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);

            cmrDatePicker.DateSelecting = DateTime.Now;
            dateselection = DateTime.Now;
            segControl.SelectedIndex = 0;

            var width = App._SCREEN_WIDTH;
            // Leaves 26 units of side space; on a 375-wide screen the segment control requests
            // 349.
            segControl.WidthRequest = width - 26;

        }

        private void OnAppearing(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Clearing the source and zeroing currentRow before running the command means
                    // the load begins from an empty list at row 0 rather than adding to rows
                    // already shown.
                    DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                    DutySwapViewModel.currentRow = 0;

                    DutySwapViewModel.Selected_Date = dateselection;
                    DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);
                }
                catch (Exception ex)
                {

                }
            });
        }

        private void DutySwappedFinalApproveListLoadOnDemand(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Runs only while the view model reports IsLoadOnDemand, and unlike the other
                    // handlers it keeps the current list and currentRow.
                    if (DutySwapViewModel.IsLoadOnDemand)
                    {
                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);
                    }
                }
                catch (Exception ex)
                {

                }
            }); 
        }
    
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                SearchBar sbSerach = (SearchBar)sender;
                // A null search text is stored as an empty string, so FilterText is never null.
                if (string.IsNullOrEmpty(sbSerach.Text))
                {
                    DutySwapViewModel.FilterText = "";
                }
                else
                {
                    DutySwapViewModel.FilterText = sbSerach.Text;
                } 
                // Swaps in a fresh source and cancels the old one, so each keystroke cancels the
                // previous 1500 ms delay. For example, keys at 0 ms and 500 ms cancel the first
                // delay and reload once at about 2000 ms.
                var cts = Interlocked.Exchange(ref throttleCts, new CancellationTokenSource());
                cts.Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                     .ContinueWith((t) =>
                     {
                         DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                         DutySwapViewModel.currentRow = 0;

                         DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);
                     }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {

            }
        }

        private async void OnSearchButtonPressed(object sender, EventArgs e)
        {
           
        }

        private void SearchIconTapped(object sender, EventArgs e)
        {
            try
            {
                stkIcon.IsVisible = false;
                dutyswapListTitle.IsVisible = false;
                filterText.IsVisible = true;
                // Star widths of 9.9 and 0.1 give the search bar 99% of the row and shrink the
                // icon column to 1%.
                gridColumnBar.Width = new GridLength(9.9, GridUnitType.Star);
                gridColumnIcon.Width = new GridLength(0.1, GridUnitType.Star);
            }
            catch(Exception ex)
            {

            }
        }


        private void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            try
            {
                // The sender is cast to DatePicker, so this handler expects to be raised by a
                // DatePicker or a subclass of one.
                dateselection = ((DatePicker)senderdate).Date;
                DutySwapViewModel.Selected_Date = dateselection;

                DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                DutySwapViewModel.currentRow = 0;

                DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);
            }
            catch (Exception ex)
            {

            }
        }



        private async void ItemTappedDutySwappedFinalApprove(object sender, ItemTapEventArgs e)
        {
            try
            {
                // The flag is cleared after the push completes or throws. An exception thrown
                // before the await also clears it, so a failed tap does not block later taps.
                if (disableMultiClickStop == true) { return; }
                disableMultiClickStop = true;
                DutySwap SelectedItem = (DutySwap)e.Item;

                await Navigation.PushAsync(new frmDutySwapFinalApproveDetail(SelectedItem, dateselection));

                disableMultiClickStop = false;
            }
            catch (Exception ex)
            {
                disableMultiClickStop = false;
            }
        }

        private void OnClickSegmentedControl(object sender, ValueChangedEventArgs<int> e)
        {
            try
            {

                // Each case highlights one of the four boxes and whites out the other three, then
                // reloads with a status string. Index 0 requests "Pending", 1 "Approved", 2
                // "Rejected" and 3 "All". Any other index changes nothing.
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "Pending";
                        DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);

                        break;

                    case 1:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "Approved";
                        DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);

                        break;

                    case 2:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "Rejected";
                        DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);

                        break;

                    case 3:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "All";
                        DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void DutySwapFinalList_Refresh(object sender, PullToRefreshRequestedEventArgs e)
        {
            DutySwapViewModel.DutySwappedFinalApproveListSource.Clear();
            DutySwapViewModel.currentRow = 0;

            DutySwapViewModel.LoadDutySwapFinalApproveListCommand.Execute(null);
            // EndRefresh(false) is called right after Execute returns, so the refresh indicator is
            // not tied to when the load finishes.
            DutySwapFinalList.EndRefresh(false);
        }
    }
}
