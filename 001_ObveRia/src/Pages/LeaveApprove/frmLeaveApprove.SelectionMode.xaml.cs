/*
 * Drives the multi-select mode of the leave approval list: SelectionItemMode runs on a list
 * selection, SelectionCancelTapped leaves the mode and SelectionAllTapped toggles every row. The
 * list's SelectionGesture value doubles as the mode flag: Hold means single mode and LongPress
 * means multi mode. The handlers share the FirstTime counter, the first captured LeaveRequest and
 * the AfterCancel and isSelectionCancel flags. Entering multi mode shows the selection bar and the
 * approve/reject buttons and hides the date picker and the segment control. Cancel reverses these
 * steps.
 */
using FFImageLoading.Forms;
using ObveRia.Models.Local;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveApprove : ContentPage
    {
        public void SelectionItemMode(object sender)
        {
            try
            {
                // The sender is kept in a field so the cancel and select-all handlers can use the
                // same list's SelectedItems.
                LeaveSelectedItems = (RadListView)sender;
                // FirstTime starts at 1, so only the first call after a cancel or page start
                // captures the tapped item, and the counter then moves to 2.
                if (FirstTime == 1)
                {
                    LeaveSelectedItems_FirstTime = (LeaveRequest)LeaveSelectedItems.SelectedItem;
                    FirstTime += 1;
                }
                // While a cancel is in progress, isSelectionCancel stops this branch from
                // switching back into multi mode.
                if (ListViewLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold && !isSelectionCancel)
                {
                   
                    ListViewLeaveApprove.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.LongPress;
                    ListViewLeaveApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Multiple;
                    StkApproveAndRejectButton.IsVisible = true;
                    StkLeaveSelection.IsVisible = true;
                    StkDatePicker.IsVisible = false;
                    segContainer.IsVisible = false;
                
                }
                else
                {
                    // Trace: the first call takes the branch above (1→2). The second call comes
                    // here (2→3), adds the captured item and moves to 4. The third call makes it
                    // 5, so the item is added only once.
                    FirstTime += 1;
                    if (LeaveSelectedItems_FirstTime != null)
                    {
                        if (FirstTime <= 4)
                        {
                            LeaveSelectedItems.SelectedItems.Add(LeaveSelectedItems_FirstTime);
                            FirstTime += 1;
                        }
                    }
                   
                    // AfterCancel skips this label update once after a cancel, which leaves the "0
                    // item selected" text that the cancel set.
                    if (AfterCancel != true)
                    {
                        // Counts of 0 and 1 use the singular "item"; 2 or more use "items".
                        if (LeaveSelectedItems.SelectedItems.Count.ToString() == "0" || LeaveSelectedItems.SelectedItems.Count.ToString() == "1")
                        {
                            lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString() + " item selected";
                        }
                        else
                        {
                            lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString() + " items selected";
                        }
                    }
                    AfterCancel = false;
                }
                // The select-all icon turns blue only when every source row is selected, for
                // example 5 of 5, and gray otherwise.
                if (LeaveApproveSource.Count() == LeaveSelectedItems.SelectedItems.Count)
                {
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
                else
                {
                    ImgSelectAll.Source = "SelectionAllGray.png";
                }

            }
            catch (Exception E)
            {
                // Errors are only written to the console, so a failed selection leaves the UI as
                // it was at the point of failure.
                Console.WriteLine(E.Message);
            }
        }
       
        void SelectionCancelTapped(object sender, EventArgs e)
        {
            // Acts only in multi mode. In single mode the tap does nothing.
            if (ListViewLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.LongPress)
            {

                ImgSelectAll.Source = "SelectionAllGray.png";
                AfterCancel = true;
                // The flag is raised only for the span of the reset, then cleared again below.
                isSelectionCancel = true;
                LeaveSelectedItems.SelectedItems.Clear();
                lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString()+ " item selected";
                ListViewLeaveApprove.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold;
                StkLeaveSelection.IsVisible = false;
                StkDatePicker.IsVisible = true;
                segContainer.IsVisible = true;
                StkApproveAndRejectButton.IsVisible = false;
                ListViewLeaveApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
                isSelectionCancel = false;
                // Resetting to 1 lets the next selection capture a new first item.
                FirstTime = 1;
            }
        }

        void SelectionAllTapped(object sender, EventArgs e)
        {
            // When every row is already selected, the tap deselects all of them. After the Clear
            // the count is 0, so the label reads "0 item selected".
            if (LeaveApproveSource.Count() == LeaveSelectedItems.SelectedItems.Count && ListViewLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.LongPress)
            {
                LeaveSelectedItems.SelectedItems.Clear();
                ImgSelectAll.Source = "SelectionAllGray.png";
                if (LeaveSelectedItems.SelectedItems.Count.ToString() == "0" || LeaveSelectedItems.SelectedItems.Count.ToString() == "1")
                {
                    lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString() + " item selected";
                }
                else
                {
                    lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString() + " items selected";
                }
               

            }
            else if (LeaveApproveSource.Count() > 0 && ListViewLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.LongPress)
            {
                // Clearing before the loop keeps each row from being added twice. For example, 3
                // source rows give "3 items selected".
                LeaveSelectedItems.SelectedItems.Clear();
                foreach (LeaveRequest leave in LeaveApproveSource)
                {
                    LeaveSelectedItems.SelectedItems.Add(leave);
                }
                if (AfterCancel != true)
                {
                    if (LeaveSelectedItems.SelectedItems.Count.ToString() == "0" || LeaveSelectedItems.SelectedItems.Count.ToString() == "1")
                    {
                        lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString() + " item selected";
                    }
                    else
                    {
                        lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count.ToString() + " items selected";
                    }
                }
                AfterCancel = false;
                ImgSelectAll.Source = "SelectionAllBlue.png";
            }
        }
    }
}
