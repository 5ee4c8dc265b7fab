/*
 * Shows duty swap requests for approval, filtered by a chosen date and a status segment, and hands
 * all data work to a DutySwapViewModel built in the constructor. Each reload path except
 * pull-to-refresh copies the dateselection field into the view model's Selected_Date before
 * executing LoadDutySwapApproveListCommand, and most reloads first empty DutySwapApproveListSource
 * and zero currentRow. Tapping an item pushes a detail page with that item and the current date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ObveRia.ViewModels.DutySwapViewModel;
using XF.Material.Forms.UI.Dialogs;
using Newtonsoft.Json;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using ObveRia.Util;

namespace ObveRia.Pages.MoreMenu
{
    public partial class frmDutySwapApprove : ContentPage
    {
        #region variable
        /// <summary>
        /// Date that filters the list; the load paths copy it into the view model's Selected_Date,
        /// and it is passed on to the detail page.
        /// </summary>
        public DateTime dateselection;
        DutySwapViewModel DutySwapViewModel;
        List<Notifications> objNotification = new List<Notifications>();
        /// <summary>
        /// Set while a detail page is being pushed, so extra taps on list items are ignored until
        /// the push finishes or fails.
        /// </summary>
        bool disableMultiClickStop = false;
        #endregion
        public frmDutySwapApprove()
        {
            InitializeComponent();
            // When App._IsSupportXF_Ios is set, the underline strip beneath the segmented control
            // is hidden.
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }
            // The same view model instance is both the binding context and the object every
            // handler below works on; it receives this page's Navigation.
            this.BindingContext = DutySwapViewModel = new DutySwapViewModel(Navigation);
            cmrDatePicker.DateSelecting = DateTime.Now;
            dateselection = DateTime.Now;
            segControl.SelectedIndex = 0;
            var screenwidth = App._SCREEN_WIDTH;
            // The control is sized to the screen width less 26, so a width of 360 becomes 334.
            segControl.WidthRequest = screenwidth - 26;
        }
        #region "Event"
        private void OnAppearing(object sender, EventArgs e)
        {
            // The work is posted to the main thread, and any exception inside it, including one
            // from reading App._NOTI_DATA, is caught and dropped.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    #region Noti Wait
                    string lblLanguage = GlobalFunctions.PreferencesGetLanguage();
                    // Myanmar gets a fixed size of 15 and English gets the platform's Medium label
                    // size; any other language value leaves the title size unchanged.
                    if (lblLanguage == "Myanmar")
                    {
                        title.FontSize = 15;
                    }
                    else if (lblLanguage == "English")
                    {
                        title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    }

                    // The badge shows how many notifications were deserialized from the "data"
                    // token, and it is hidden when that token has no children.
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
                    #endregion
                    // Clearing the list and zeroing currentRow before the command runs makes the
                    // page start from an empty list each time it appears.
                    DutySwapViewModel.DutySwapApproveListSource.Clear();
                    DutySwapViewModel.currentRow = 0;
                    DutySwapViewModel.Selected_Date = dateselection;
                    DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                }
                catch (Exception ee)
                {

                }
            });
        }

        private void DutySwapApproveListLoadOnDemand(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Unlike the other reload paths, this one keeps the loaded items and
                    // currentRow, so the command runs from the paging position the view model
                    // already holds.
                    DutySwapViewModel.Selected_Date = dateselection;
                    DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                }
                catch (Exception ee)
                {

                }
            });
        }

        async void Person_Navigation_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The icon stays disabled while GoToAsync runs, so repeated taps cannot start more
                // navigations; it is re-enabled after success or on any exception.
                personImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception ex) { personImg.IsEnabled = true; }
        }

        async void Noti_Tabbed(object sender, System.EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex) { notiImg.IsEnabled = true; }
        }

        void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            try
            {
                // Storing the date here means later reloads from scrolling, segment changes and
                // reappearing all use the picked date; a sender that is not a DatePicker throws,
                // and the catch swallows it.
                dateselection = (senderdate as DatePicker).Date;
                DutySwapViewModel.Selected_Date = dateselection;
                DutySwapViewModel.DutySwapApproveListSource.Clear();
                DutySwapViewModel.currentRow = 0;
                DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
            }
            catch (Exception ee)
            {

            }
        }

        async void ItemTappedDutySwapApprove(object sender, ItemTapEventArgs e)
        {
            try
            {
                // Returning early here drops any tap made before the current detail page has
                // finished being pushed.
                if (disableMultiClickStop == true)
                {
                    return;
                }
                else
                {
                    disableMultiClickStop = true;
                }
                // If the item is not a DutySwap, the cast throws and the catch clears the flag, so
                // later taps still work.
                DutySwap _selectedItem = (DutySwap)e.Item;
                await Navigation.PushAsync(new frmDutySwapApproveDetail(_selectedItem,dateselection));
                disableMultiClickStop = false;
            }
            catch (Exception ex)
            {
                disableMultiClickStop = false;
            }
        }

        void OnClickSegmentedControl(System.Object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {
            try
            {
                // Index 0 loads status Pending, 1 Approved, 2 Rejected and 3 All. Each case
                // colours one box #07A3F2 and the other three white, then reloads from an empty
                // list at row 0. Any other index changes nothing.
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "Pending";
                        DutySwapViewModel.DutySwapApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                        break;
                    case 1:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "Approved";
                        DutySwapViewModel.DutySwapApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                        break;
                    case 2:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;

                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "Rejected";
                        DutySwapViewModel.DutySwapApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                        break;
                    case 3:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        DutySwapViewModel.Selected_Date = dateselection;
                        DutySwapViewModel.SegStatus = "All";
                        DutySwapViewModel.DutySwapApproveListSource.Clear();
                        DutySwapViewModel.currentRow = 0;
                        DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        void DutySwapApprove_Refresh(System.Object sender, Telerik.XamarinForms.DataControls.ListView.PullToRefreshRequestedEventArgs e)
        {
                // This path does not set Selected_Date, so the command uses the date the view
                // model already holds, and EndRefresh(false) is called straight after the command
                // is executed.
                DutySwapViewModel.DutySwapApproveListSource.Clear();
                DutySwapViewModel.currentRow = 0;
                DutySwapViewModel.LoadDutySwapApproveListCommand.Execute(null);
                DutySwapApproveList.EndRefresh(false);
        }
        #endregion

    }
}
