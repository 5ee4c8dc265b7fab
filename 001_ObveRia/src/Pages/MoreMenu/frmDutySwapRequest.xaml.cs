/*
 * Shows the team members for a chosen date, lets the user open or withdraw a duty swap request,
 * and shows a badge with the notification count. The picked date lives in dateselection and is
 * copied into the view model's Selected_Date before each LoadTeamMemberListCommand run. On
 * appearing and on a date change, the list is cleared and currentRow reset to 0 first, while
 * load-on-demand keeps both. The three tap handlers share disableMultiClickStop, so a tap that
 * arrives while another tap's work is still awaited is ignored.
 */
using ObveRia.Models.Local;
using ObveRia.ViewModels.DutySwapViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;
using Acr.UserDialogs;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDutySwapRequest : ContentPage
    {
        #region variable

        /// <summary>
        /// Replaced on each appearance when notification data has entries; only its count is used
        /// on this page.
        /// </summary>
        private List<Notifications> objNotification = new List<Notifications>();
        private DutySwapViewModel DutySwapViewModel;
        /// <summary>
        /// Starts at the current time and changes only in the date picker handler; it feeds
        /// Selected_Date for every load.
        /// </summary>
        public DateTime dateselection;
        #endregion
        #region Contructor
        public frmDutySwapRequest()
        {
            InitializeComponent();
            // The same instance is both the binding context and the field the handlers use, so the
            // commands they run act on the bound list.
            this.BindingContext = DutySwapViewModel = new DutySwapViewModel(this.Navigation);
            cmrDatePicker.DateSelecting = DateTime.Now;
            dateselection = DateTime.Now;
        }

        #endregion
        #region Event
        async void OnAppearing(object sender, EventArgs e)
        {
            // Touches controls, so the work is queued on the main thread; any exception is
            // swallowed and the list stays as it was.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // When there are no entries the badge is hidden; otherwise it shows the count
                    // of deserialized items, so three entries show "3".
                    if (App._NOTI_DATA["data"].Count() > 0)
                    {
                        objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                        notiCount.Text = Convert.ToString(objNotification.Count());
                        notiCount.IsVisible = true;
                    }
                    else
                        notiCount.IsVisible = false;
                    // Clearing the list and resetting currentRow makes the load start again from
                    // the first row each time the page appears.
                    DutySwapViewModel.TeamMemberListSource.Clear();
                    DutySwapViewModel.currentRow = 0;
                    DutySwapViewModel.Selected_Date = dateselection;
                    DutySwapViewModel.LoadTeamMemberListCommand.Execute(null);
                }
                catch (Exception ex) { };
            });
        }
        #endregion

        async void ListviewLoadOnDemand(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Unlike OnAppearing, the list and currentRow are left as they are, so loading
                    // goes on from the view model's current row.
                    DutySwapViewModel.Selected_Date = dateselection;
                    DutySwapViewModel.LoadTeamMemberListCommand.Execute(null);
                }
                catch (Exception ex) { };
            });
        }
        #region Custom Event
        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Disabling the image stops a second tap from pushing the route again while
                // navigation is awaited; it is re-enabled on both success and failure.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception ex) { personImg.IsEnabled = true; };
        }
        async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex) { notiImg.IsEnabled = true; };
        }
        void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            try
            {
                // A sender that is not a DatePicker throws here, the catch swallows it, and the
                // list is left unchanged.
                dateselection = ((DatePicker)senderdate).Date;
                DutySwapViewModel.TeamMemberListSource.Clear();
                DutySwapViewModel.currentRow = 0;
                DutySwapViewModel.Selected_Date = dateselection;
                DutySwapViewModel.LoadTeamMemberListCommand.Execute(null);
            }
            catch (Exception ex) { };
        }


        /// <summary>
        /// Set before a handler's work and cleared after it. An early return leaves the flag as the
        /// running handler set it.
        /// </summary>
        bool disableMultiClickStop;
        async void OnTappedDutySwapIcon(object sender, EventArgs e)
        {
            if (disableMultiClickStop) return;
            disableMultiClickStop = true;
            var tt = (DutySwap)((TappedEventArgs)e).Parameter;
            try
            {
                // Items with requestList 1 and IsRequest false do nothing. Items with no LeaveID
                // open the detail page as a modal. Items with a LeaveID show a leave alert that
                // names ApproverName.
                if (tt.requestList == 1 && tt.IsRequest == false)
                {

                }
                else
                {
                    // The Material dialog is used when _IsSupportXF is set, or on iOS when
                    // _IsSupportXF_Ios is off; otherwise UserDialogs shows the alert.
                    if (tt.LeaveID == null)
                        await this.Navigation.PushModalAsync(new frmDutySwapRequestDetail(tt));
                    else
                        if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        await MaterialDialog.Instance.AlertAsync(tt.ApproverName + " is already taken a leave on this day!!!", "DutySwap Request", "Ok", App.alertDialogWarningConfig);
                    else
                        await UserDialogs.Instance.AlertAsync(tt.ApproverName + " is already taken a leave on this day!!!", "DutySwap Request", "OK");
                }
                // Cleared only after the modal push or the alert await has finished.
                disableMultiClickStop = false;
            }
            catch (Exception ex) { disableMultiClickStop = false; }
        }

        /// <summary>
        /// Same branching as the icon tap, but the item comes from the Telerik list row tap.
        /// </summary>
        async void ItemTappedDutySwapRequest(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            try
            {
                if (disableMultiClickStop) return;
                disableMultiClickStop = true;
                var tt = (DutySwap)e.Item;
                if (tt.requestList == 1 && tt.IsRequest == false)
                {

                }
                else
                {
                    if (tt.LeaveID == null)
                        await this.Navigation.PushModalAsync(new frmDutySwapRequestDetail(tt));
                    else
                        if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        await MaterialDialog.Instance.AlertAsync(tt.ApproverName + " is already taken a leave on this day!!!", "DutySwap Request", "Ok", App.alertDialogWarningConfig);
                    else
                        await UserDialogs.Instance.AlertAsync(tt.ApproverName + " is already taken a leave on this day!!!", "DutySwap Request", "OK");
                }
                disableMultiClickStop = false;
            }
            catch (Exception ex) { disableMultiClickStop = false; }
        }

        void Withdraw_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (disableMultiClickStop) return;
                disableMultiClickStop = true;
                var tt = (DutySwap)((TappedEventArgs)e).Parameter;
                // The tapped item is stored on the view model before the withdraw command runs
                // with a null parameter.
                DutySwapViewModel.tapped_DutySwap = tt;
                DutySwapViewModel.WithdrawDutySwapCommand.Execute(null);
                disableMultiClickStop = false;
            }
            catch (Exception ex) { disableMultiClickStop = false; }
        }
        #endregion
    }

}
