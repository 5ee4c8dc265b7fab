/*
 * Rejects leave requests picked in a multi-selection list. It asks the user to confirm, then hands
 * the selection to the view model's command with ApproveStatus 0, or shows a warning when nothing
 * is selected. On Android the selection is cleared afterwards in either case.
 */
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
using Telerik.XamarinForms.Common;
using ObveRia.ViewModels.LeaveApproveViewModel;
using XF.Material.Forms.UI.Dialogs;
using Plugin.Multilingual;
using Telerik.XamarinForms.DataControls;
namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmMultiLeaveList : ContentPage
    {
        async void SelectionRejected(object sender, EventArgs e)
        {
            try
            {
                if (LeaveSelectedItems.SelectedItems.Count() > 0)
                {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    // The wording follows the count: one selected item uses the "this request"
                    // text, and two or more use "these requests".
                    ConfirmMessage = (LeaveSelectedItems.SelectedItems.Count() == 1) ? resmgr.GetString("Are you sure you want to reject this request?", ci) : resmgr.GetString("Are you sure you want to reject these requests?", ci);

                    Yes = resmgr.GetString("Reject", ci);

                    No = resmgr.GetString("Cancel", ci);
                    // DisplayAlert returns true only when the Reject button is tapped, so Cancel
                    // leaves the selection untouched.
                    if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                    {
                        // The status, source tag and selection are set on the view model before
                        // the command runs with a null parameter.
                        LeaveApproveViewModel.ApproveStatus = 0;
                        LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                        LeaveApproveViewModel.LeaveSelectedItems = LeaveSelectedItems;
                        LeaveApproveViewModel.SelectionLeaveApproveCommand.Execute(null);
                    }
                }
                else
                {
                    T = App.alertDialogWarningConfig;
                    message = resmgr.GetString("RejectSelectItem", ci);
                    titleMessage = resmgr.GetString("LeaveReject", ci);
                    // The Material dialog is used when _IsSupportXF is true, or on iOS when
                    // _IsSupportXF_Ios is false; every other case falls back to Acr.UserDialogs.
                    if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && (App._IsSupportXF_Ios == false)))
                    {
                        // The alert is not awaited, so the handler continues without waiting for
                        // it.
                        MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: T);
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Alert(message, titleMessage, "OK");
                    }
                }

                if (Device.RuntimePlatform == "Android")
                {
                    LeaveSelectedItems.SelectedItems.Clear();
                    // The count is read right after Clear, so the label shows the emptied
                    // selection's size.
                    lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count().ToString();
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
