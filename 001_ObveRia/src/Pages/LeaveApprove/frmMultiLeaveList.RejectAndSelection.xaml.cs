/*
 * Handles rejecting a single swiped leave request and switches the leave list between normal hold
 * selection and tap-based multi-select. rejectButtonClick asks for confirmation with localized
 * strings, stores the request ID on the view model and runs its reject command. It also sets
 * AfterSwipe so that the selection change which follows does not open multi-select.
 * OnSelectionChanged routes selection changes to SelectionItemMode, which either enters
 * multi-select or updates the selected count and the select-all icon. The page flags FirstTime,
 * AfterSwipe, AfterCancel and isSelectionCancel carry state between these calls.
 */
using ObveRia.Models.Local;
using System;
using System.Linq;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmMultiLeaveList : ContentPage
    {
        private async void rejectButtonClick(object sender, EventArgs e)
        {
            try
            {
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Reject", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);

                // DisplayAlert returns true only for the Reject button, so Cancel leaves
                // everything unchanged.
                var answer = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
                if (answer)
                {
                    // The cast expects the tap gesture's arguments, whose parameter carries the
                    // leave request ID.
                    var leaveReqID = ((TappedEventArgs)e).Parameter.ToString();
                    // The ID is stored on the view model before the command executes, so it is in
                    // place when the command starts.
                    LeaveApproveViewModel.RejectBtnleaveReqID = leaveReqID;
                    // AfterSwipe makes OnSelectionChanged skip one hold-mode call to
                    // SelectionItemMode, and it is cleared there.
                    AfterSwipe = true;
                    LeaveApproveViewModel.LoadItemsCommandRejectButtonClick.Execute(null);
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void OnSelectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Selection changes are handled only while the tapped request's showButton flag is
            // set.
            if (tappedLeaveRequest.showButton)
            {
                try
                {

                    RadListView radListView = (RadListView)sender;

                    object tappeditem = null;
                    ListViewMultiLeaveApprove.ItemTapped += (object s1, ItemTapEventArgs e1) =>
                    {
                        tappeditem = e1.Item;
                    };

                    if (radListView.SelectedItem != tappeditem)
                    {
                        // While a swipe is in progress, the selection is set to the tapped item
                        // instead of changing the selection mode.
                        if (ListViewMultiLeaveApprove.IsSwipingInProgress)
                        {// === If the button is shown for one item when Cancel button is pressed == //
                            ListViewMultiLeaveApprove.SelectedItem = tappeditem;
                        }
                        else
                        { // == If some item is selected and no button is showing normally when select item(s) == //
                            SelectionItemMode(sender);

                        }
                    }
                    else
                    {
                        // With no swipe and the list still in hold mode, the selection normally
                        // opens multi-select, unless a reject has just set AfterSwipe.
                        if (ListViewMultiLeaveApprove.IsSwipingInProgress == false && ListViewMultiLeaveApprove.SelectionGesture == SelectionGesture.Hold)
                        {
                            if (!AfterSwipe)
                            {
                                SelectionItemMode(sender);
                            }
                            AfterSwipe = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }

        public void SelectionItemMode(object sender)
        {
            try
            {
                LeaveSelectedItems = (RadListView)sender;
                // When FirstTime is 1, the current selection is remembered so that it can be
                // re-added to SelectedItems later.
                if (FirstTime == 1)
                {
                    LeaveSelectedItems_FirstTime = (LeaveRequest)LeaveSelectedItems.SelectedItem; // === the first time selected item === //
                    FirstTime++;
                }
                // Entering multi-select switches the gesture to Tap, so each tap toggles an item,
                // and resets the shown count to 0.
                if (ListViewMultiLeaveApprove.SelectionGesture == SelectionGesture.Hold && !isSelectionCancel)
                {
                    ListViewMultiLeaveApprove.SelectionGesture = SelectionGesture.Tap; //  For multi select
                    ListViewMultiLeaveApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple;
                    StkApproveAndRejectButton.IsVisible = true;
                    ImgCancel.IsVisible = true;
                    ImgSelectAll.IsVisible = true;

                    lblLeaveRequestText.Text = "Leave Selected";
                    lblLeaveRequestCount.Text = "0";
                }
                else
                {
                    FirstTime++;

                    // === This method is for the The first time selected data when after clicking "select all" button and "cancel" button === //
                    if (LeaveSelectedItems_FirstTime != null && FirstTime <= 4)
                    {
                        LeaveSelectedItems.SelectedItems.Add(LeaveSelectedItems_FirstTime);
                        FirstTime++;
                    }

                    // === This if statement here is for when back up from rejectbuttonclick function ===//
                    // === To prevent calculating (+1) when pressing the back button of LeaveDetail page ===//
                    if (false == AfterCancel)
                    {
                        lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count().ToString();
                    }
                    // Resetting AfterCancel means that only one count update is skipped.
                    AfterCancel = false;
                }

                // The select-all icon turns blue when every source item is selected (5 of 5) and
                // gray otherwise (4 of 5).
                if (MultiLeaveApproveSource.Count() == LeaveSelectedItems.SelectedItems.Count())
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
