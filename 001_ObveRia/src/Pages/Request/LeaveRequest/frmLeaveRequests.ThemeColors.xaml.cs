/*
 * Applies theme colours to the leave request page when the page appears, reading each one from the
 * application's resource dictionary by key so the page follows whichever palette is loaded there.
 */
using System;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Services;
using ObveRia.Controls;
using ObveRia.ViewModels;

namespace ObveRia.Pages.Request.LeaveRequest
{
    public partial class frmLeaveRequests : ContentPage
    {
        /// <summary>
        /// Each lookup casts to Color, so a missing key throws KeyNotFoundException and a resource
        /// of another type throws InvalidCastException when this handler runs.
        /// </summary>
        void OnAppearing(object sender, System.EventArgs e)
        {
            stkLeaveReq.BackgroundColor = (Color)App.Current.Resources["PrimaryBackgroundColor"];
            InsideStack.BackgroundColor = (Color)App.Current.Resources["PrimaryBackgroundColor"];
            InsideStack.BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            segControl.BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            segControl.SegmentBackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            segControl.SegmentTextColor = (Color)App.Current.Resources["SegmentedControlPrimarySegmentTextColor"];
            // Resets the segmented control to its first segment each time the handler runs, so an
            // earlier selection is not kept when the user returns to the page.
            segControl.SelectedIndex = 0;
            segControl.SelectedSegmentBackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            segControl.SelectedSegmentTextColor = (Color)App.Current.Resources["SegmentedControlPrimarySelectedTextColor"];
            StkSeg_Underline.BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            // Only the pending box gets the blue colour; the approved, rejected and all boxes are
            // set to white.
            boxPending.BackgroundColor = (Color)App.Current.Resources["BoxViewBackgroundBlueColor"];
            boxApproved.BackgroundColor = (Color)App.Current.Resources["BoxViewBackgroundWhiteColor"];
            boxRejected.BackgroundColor = (Color)App.Current.Resources["BoxViewBackgroundWhiteColor"];
            boxAll.BackgroundColor = (Color)App.Current.Resources["BoxViewBackgroundWhiteColor"];
            leave_request_list.BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            ListViewLeaveRequest.BackgroundColor = (Color)App.Current.Resources["SecondaryBackgroundColor"];
            lblleave.TextColor = (Color)App.Current.Resources["NoListPrimaryLabelColor"];
            
        }

    }
}
