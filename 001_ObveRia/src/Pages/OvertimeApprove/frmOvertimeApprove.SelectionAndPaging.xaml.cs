/*
 * Event handlers for the overtime approval list switch it between single selection (entered by a
 * hold gesture) and tap-driven multi-selection, toggle select-all, and load further pages on
 * demand. Cancelling leaves AfterCancel set, so the next select-all skips updating the count label
 * and then clears the flag. Paging advances the view model's row counter before running its load
 * command, then repoints OvertimeApproveSource at the view model's collection, which select-all
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.Extensions;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using ObveRia.Models.Local;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        private void SelectionCancelTapped(object sender, EventArgs e)
        {
            // Acts only in multi-select mode, which is marked by the Tap gesture; in Hold mode the
            // tap does nothing.
            if (ListViewOvertimeRequest.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
            {
                ImgSelectAll.Source = "SelectionAllGray.png";
                AfterCancel = true;
                // isSelectionCancel stays true only while the selection is cleared and the list is
                // switched back below.
                isSelectionCancel = true;
                OvertimeSelectedItems.SelectedItems.Clear();
                lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                // Restoring Hold and Single mode returns the list to normal browsing, and the
                // selection bar is swapped back for the date picker and segments.
                ListViewOvertimeRequest.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold;
                StkOvertimeSelection.IsVisible = false;
                StkDatePicker.IsVisible = true;
                segContainer.IsVisible = true;
                StkApproveAndRejectButton.IsVisible = false;
                ListViewOvertimeRequest.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
                isSelectionCancel = false;
                FirstTime = 1;
            }
        }
        private void ListViewOvertimeRequest_LoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                if (OvertimeApproveViewModel.IsLoadOnDemand == true)
                {
                    // currentRow is raised before the command runs, so each load asks the view
                    // model for the next page.
                    OvertimeApproveViewModel.currentRow = OvertimeApproveViewModel.currentRow + 1;
                    OvertimeApproveViewModel.LoadItemsCommand.Execute(null);
                    // Rebinding keeps select-all working on every loaded item, not just the first
                    // page.
                    OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
                }
            }
            catch (Exception)
            {

            }
        }
        private void SelectionAllTapped(object sender, EventArgs e)
        {
            // When every loaded item is already selected, the tap clears them instead: 5 loaded
            // and 5 selected gives "0 item selected".
            if (OvertimeApproveSource.Count() == OvertimeSelectedItems.SelectedItems.Count && ListViewOvertimeRequest.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
            {
                OvertimeSelectedItems.SelectedItems.Clear();
                ImgSelectAll.Source = "SelectionAllGray.png";


                // Counts of 0 and 1 take the singular "item"; larger counts use "items".
                if (OvertimeSelectedItems.SelectedItems.Count().ToString() == "0" || OvertimeSelectedItems.SelectedItems.Count().ToString() == "1")
                {
                    lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
                else
                {
                    lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " items selected";
                }
            }
            else if (OvertimeApproveSource.Count() > 0 && ListViewOvertimeRequest.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
            {
                OvertimeSelectedItems.SelectedItems.Clear();

                OvertimeSelectedItems.SelectedItems.AddRange(OvertimeApproveSource);

                // Right after a cancel the label is left as is, and the flag is reset below.
                if (AfterCancel == false)
                {
                    if (OvertimeSelectedItems.SelectedItems.Count().ToString() == "0" || OvertimeSelectedItems.SelectedItems.Count().ToString() == "1")
                    {
                        lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                    }
                    else
                    {
                        lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " items selected";
                    }

                }

                AfterCancel = false;
                ImgSelectAll.Source = "SelectionAllBlue.png";
            }
        }
    }
}
