/*
 * Lets the user reject the selected overtime requests and open an attached timesheet page. On
 * reject, a non-empty selection gets a localized confirmation, and only if the user agrees does
 * the view model receive status 2 and the selection before its selection command runs. An empty
 * selection instead raises a warning, using the dialog library the platform flags pick.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels;
using Acr.UserDialogs;
using Microsoft.CSharp.RuntimeBinder;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        private async void RejectSelectionOvertimeCommand_ItemReorderStarted(object? sender, EventArgs e)
        {
            try
            {
                // The branch depends only on whether anything is selected; the confirmation
                // wording then depends on whether exactly one item is.
                if (OvertimeSelectedItems.SelectedItems.Count() > 0)
                {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Reject", ci);
                    No = resmgr.GetString("Cancel", ci);

                    if(OvertimeSelectedItems.SelectedItems.Count() == 1) {
                         ConfirmMessage = resmgr.GetString("Are you sure you want to reject this request?", ci);
                    }
                    else 
                    {
                         ConfirmMessage = resmgr.GetString("Are you sure you want to reject these requests?", ci);
                    }

                    // DisplayAlert returns true only when the Reject button is tapped, so Cancel
                    // leaves the view model untouched.
                    var confirmResult = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);

                    if (confirmResult)
                    {
                        // The status and the selection must both be set before Execute, because
                        // the command is run with a null parameter.
                        OvertimeApproveViewModel.ApproveStatus = 2;
                        OvertimeApproveViewModel.OvertimeSelectedItems = OvertimeSelectedItems;
                        OvertimeApproveViewModel.SelectionOvertimeApproveCommand.Execute(null);
                    }
                }
                else
                {
                    message = resmgr.GetString("RejectSelectItem", ci);
                    titleMessage = resmgr.GetString("OvertimeReject", ci);   
                    T = App.alertDialogWarningConfig;
                    
                    // The iOS flag is checked first, so it wins even when the other flag is also
                    // set; the built-in alert is used only when neither case matches.
                    if(App._IsSupportXF_Ios) {
                        await UserDialogs.Instance.AlertAsync(message: message, title: titleMessage, okText: "OK");
                    } else if(App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false)) {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: T);
                    } else {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                }

                //refresh to blank list
                if (Device.RuntimePlatform == Device.Android)
                {
                    // This runs on Android after either branch, even when the user cancels, so the
                    // label always ends up reading "0 item selected".
                    OvertimeSelectedItems.SelectedItems.Clear();
                    lblOvertimeRequestCount.Text = OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
            }
            catch (Exception ex)
            {

            }
        }

        private async void AttachTimesheet_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The page is created fresh and pushed with animation; any failure during
                // navigation is swallowed by the catch.
                await Navigation.PushAsync(new ObveRia.Pages.Overtime.ucShowAttactedTimesheet(), true);
            }
            catch (Exception ex)
            {

            }
        }  
    }

}
