/*
 * Handles the reject button for leave requests picked in a multi-select list. The user confirms
 * first, and then the view model gets the selection, a status of 0 and an origin tag before its
 * selection command runs. If nothing is selected, a warning appears through one of three dialog
 * routes chosen by platform flags. On Android the selection is then cleared and the count label is
 * reset.
 */
using ObveRia.ViewModels.LeaveApproveViewModel;
using System;
using System.Linq;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Xamarin.CommunityToolkit.Helpers;
using ObveRia.Pages.LeaveApprove;
using XF.Material.Forms.UI.Dialogs.Configurations;
using XF.Material.Forms.UI.Dialogs;
using System.Dynamic;
using System.Resources;
using Plugin.Multilingual;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveApprove : ContentPage
    {
        private async void BtnSelectionReject(object sender, EventArgs e)
        {
            try
            {
                if (LeaveSelectedItems.SelectedItems.Count() > 0)
                {
                    // The title, button texts and message are stored in shared page fields and
                    // localized through resmgr with culture ci.
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Reject", ci);
                    No = resmgr.GetString("Cancel", ci);
                    // One selected item gets the singular message, and two or more get the plural
                    // one.
                    if (LeaveSelectedItems.SelectedItems.Count() == 1)
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
                    }
                    else
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to reject these requests?", ci);
                    }
                    if (await this.DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                    {
                        // These three view model values are set before Execute, so the command
                        // runs with the current selection and reject status.
                        LeaveApproveViewModel.ApproveStatus = 0;
                        LeaveApproveViewModel.FromSelection = "FromDefault";
                        LeaveApproveViewModel.LeaveSelectedItems = LeaveSelectedItems;
                        LeaveApproveViewModel.SelectionLeaveApproveCommand.Execute(null);
                    }

                }
                else
                {
                    T = App.alertDialogWarningConfig;
                    message = resmgr.GetString("RejectSelectItem", ci);
                    titleMessage = resmgr.GetString("LeaveReject", ci);
                    // _IsSupportXF_Ios is checked first, so it wins over the Material dialog route
                    // even on iOS.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {

                        MaterialDialog.Instance.AlertAsync(message, titleMessage, acknowledgementText: "Ok", configuration: T);
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(message, titleMessage, "OK");
                    }
                }

                // On Android this runs after both branches, including a cancelled confirmation,
                // and leaves the label reading "0 item selected".
                if (Device.RuntimePlatform == Device.Android)
                {
                    LeaveSelectedItems.SelectedItems.Clear();
                    lblLeaveRequestCount.Text = LeaveSelectedItems.SelectedItems.Count() + " item selected";
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
