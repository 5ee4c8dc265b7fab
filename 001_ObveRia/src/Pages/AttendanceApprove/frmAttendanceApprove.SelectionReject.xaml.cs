/*
 * Handles multi-selection and bulk rejection of attendance requests on the approval page. In the
 * Pending segment, selection changes go through OnSelectionChanged to SelectionItemMode.
 * SelectionItemMode switches the list into tap-driven multi-select on first use, then keeps the
 * count label and select-all icon in step. It also stores the list view in
 * AttendanceSelectedItems, which BtnSelectionReject later reads. When the user confirms a reject,
 * that list and status 2 go to the view model and its command runs. The page fields FirstTime,
 * AfterSwipe, AfterCancel and isSelectionCancel carry state between these calls.
 */
using System;
using System.Linq;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObveRia.Models.Local;
using ObveRia.ViewModels.AttendanceApproveViewModel;
using Telerik.XamarinForms.DataControls.ListView;
using Acr.UserDialogs;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class frmAttendanceApprove : ContentPage
    {
        private async void BtnSelectionReject(object sender, EventArgs e)
        {
            try
            {
                // Only a non-empty selection gets a confirmation; with nothing selected, the else
                // branch tells the user to pick an item first.
                if (AttendanceSelectedItems.SelectedItems.Count() > 0)
                {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Reject", ci);
                    No = resmgr.GetString("Cancel", ci);
                    // Exactly one selected item uses the singular message; two or more use the
                    // plural one.
                    if (AttendanceSelectedItems.SelectedItems.Count() == 1)
                    {                      
                        ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
                    }
                    else
                    {                        
                        ConfirmMessage = resmgr.GetString("Are you sure you want to reject these requests?", ci);
                    }                    
                    // DisplayAlert returns true only for the Reject button, so Cancel sends
                    // nothing to the view model.
                    if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                    {
                        // The command is run with a null parameter, so the view model must read
                        // the status and the list from these properties; both have to be set
                        // before Execute.
                        AttendanceApproveViewModel.ApproveStatus = 2;
                        AttendanceApproveViewModel.AttendanceSelectedItems = AttendanceSelectedItems;
                        AttendanceApproveViewModel.SelectionAttendanceApproveCommand.Execute(null);
                    }
                }
                else
                {
                    message = resmgr.GetString("RejectSelectItem", ci);
                    titleMessage = resmgr.GetString("AttendanceReject", ci);
                    // The dialog is chosen by platform flags. _IsSupportXF_Ios uses UserDialogs.
                    // Otherwise _IsSupportXF or any iOS device gets the Material dialog with the
                    // warning style. The rest fall back to the page's own alert.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message:message,

                                                                             title:titleMessage,

                                                                             confirmingText: "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage,message, "OK");
                    }
                }      
                // On Android the selection is emptied after every press, whether the user
                // rejected, cancelled or had nothing selected, so the label then reads "0 item
                // selected".
                if (Device.RuntimePlatform == "Android")
                {
                    AttendanceSelectedItems.SelectedItems.Clear();
                    lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
            }
            catch(Exception ex)
            {

            }
        }

        private void OnSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Selection changes are handled only in the Pending segment; other segments ignore
            // them.
            if (AttendanceApproveViewModel.SegStatus == "Pending")
            {
                try
                {

                    Telerik.XamarinForms.DataControls.RadListView selectedItem = (Telerik.XamarinForms.DataControls.RadListView)sender;
                    dynamic tappeditem = null;
                    ListViewAttendanceRequest.ItemTapped += (s1, e1) =>
                    {
                        tappeditem = e1.Item;
                    };

                    if ((selectedItem.SelectedItem != tappeditem))
                    {
                        // A change during a swipe is not treated as a selection. The list's
                        // SelectedItem is set to tappeditem and selection mode is left as it is.
                        if (ListViewAttendanceRequest.IsSwipingInProgress)
                        {
                            ListViewAttendanceRequest.SelectedItem = tappeditem;
                        }
                        else
                        {
                            SelectionItemMode(sender);
                        }
                    }
                    else if (ListViewAttendanceRequest.IsSwipingInProgress == false && ListViewAttendanceRequest.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
                    {
                        // With the list already in tap mode and no swipe running, a change right
                        // after a swipe is skipped once. AfterSwipe is then cleared so the next
                        // change updates the count again.
                        if (AfterSwipe== false) 
                        {
                            SelectionItemMode(sender);
                        }
                        AfterSwipe = false;
                    }


                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Switches the list from its normal mode (Hold) to multi-select, where a tap selects, and
        /// shows the approve/reject bar on the first long press; later calls update the count
        /// label and the select-all icon.
        /// </summary>
        public void SelectionItemMode(object sender)
        {

            try
            {

                // The list view is kept in AttendanceSelectedItems, which BtnSelectionReject uses
                // for its count check and hands to the view model.
                AttendanceSelectedItems = (Telerik.XamarinForms.DataControls.RadListView)sender;
                // On the first call the current SelectedItem is remembered so it can be added to
                // SelectedItems on a later call.
                if (FirstTime == 1)
                {
                    AttendanceSelectedItems_FirstTime = (AttendanceRequest)AttendanceSelectedItems.SelectedItem;
                    FirstTime = FirstTime + 1;
                }
                // isSelectionCancel being true keeps the list from switching modes even while it
                // is still in Hold.
                if (ListViewAttendanceRequest.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold
                && isSelectionCancel == false)
                {
                    ListViewAttendanceRequest.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap;
                    ListViewAttendanceRequest.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple;

                    StkApproveAndRejectButton.IsVisible = true;
                    StkAttendanceSelection.IsVisible = true;
                    StkDatePicker.IsVisible = false;
                    segContainer.IsVisible = false;
                }
                else
                {
                    // Example: the first call moves FirstTime from 1 to 2 and switches mode. The
                    // second raises it to 3, adds the remembered item, then sets 4. The third
                    // raises it to 5, past the limit of 4, so the item is added only once.
                    FirstTime = FirstTime + 1;
                    if (AttendanceSelectedItems_FirstTime != null && FirstTime <= 4)
                    {

                        AttendanceSelectedItems.SelectedItems.Add(AttendanceSelectedItems_FirstTime);
                        FirstTime = FirstTime + 1;

                    }
                    // AfterCancel skips the label update for this one call and is then cleared.
                    if (AfterCancel == false)
                    {
                        // Counts of 0 and 1 use "item"; anything higher uses "items".
                        if (AttendanceSelectedItems.SelectedItems.Count().ToString() == "0" || AttendanceSelectedItems.SelectedItems.Count().ToString() == "1")
                        {
                            lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " item selected";
                        }
                        else
                        {
                            lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " items selected";

                        }
                    }
                    AfterCancel = false;



                }

                // The icon is blue only when the selected count equals the source count, e.g. 5 of
                // 5; 4 of 5 gives gray. An empty source with no selection also gives blue.
                if (AttendanceApproveSource.Count() == AttendanceSelectedItems.SelectedItems.Count())
                {
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
                else
                {
                    ImgSelectAll.Source = "SelectionAllGray.png";
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
