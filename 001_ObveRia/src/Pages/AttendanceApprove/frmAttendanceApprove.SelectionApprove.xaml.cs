/*
 * Handles two taps on the attendance approval page: approving the selected requests in bulk and
 * opening the resign filter popup. Approval asks for confirmation with localized text, then passes
 * the page's selection to the view model with status 1 and runs its approve command. With nothing
 * selected, a warning is shown through the dialog library chosen by the App platform flags. The
 * filter handler pushes a popup and listens for its bool result, storing it on the page and view
 * model before reloading.
 */
using System;
using System.Linq;
using System.Text;
using ObveRia;
using ObveRia.ViewModels.AttendanceApproveViewModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.AttendanceApprove
{
    public partial class frmAttendanceApprove : ContentPage
    {
        #region "BtnSelectionApprove Clicked"

        private async void BtnSelectionApprove(object sender, EventArgs e)
        {
            try
            {            
                    // An empty selection skips confirmation and goes to the warning branch below.
                    if (AttendanceSelectedItems.SelectedItems.Count() > 0)
                    {
                    ConfirmTitle = resmgr.GetString("Confirmation", ci);
                    Yes = resmgr.GetString("Approve", ci);
                    No = resmgr.GetString("Cancel", ci);

                    // One selected item gets the singular prompt; two or more get the plural one.
                    if (AttendanceSelectedItems.SelectedItems.Count() == 1)
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                    }
                    else
                    {
                        ConfirmMessage = resmgr.GetString("Are you sure you want to approve these requests?", ci);
                    }


                    // DisplayAlert returns true only when the Approve button is pressed, so Cancel
                    // leaves the view model untouched.
                    if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                    {
                        // Status and selection are assigned before Execute so both are in place
                        // when the command runs.
                        AttendanceApproveViewModel.ApproveStatus = 1;
                        AttendanceApproveViewModel.AttendanceSelectedItems = AttendanceSelectedItems;
                        AttendanceApproveViewModel.SelectionAttendanceApproveCommand.Execute(null);
                    }
                }
                else
                {
                    message = resmgr.GetString("SelectItem", ci);
                    titleMessage = resmgr.GetString("AttendanceApprove", ci);

                    // This flag is checked first, so it takes precedence over the MaterialDialog
                    // branch even on iOS.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(message,
                         titleMessage,
                         "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert( titleMessage,message, "OK");
                    }
                }

                // On Android this runs after every path, including a cancelled confirmation, so
                // the selection clears and the label reads "0 item selected".
                if (Device.RuntimePlatform == "Android")
                {
                    AttendanceSelectedItems.SelectedItems.Clear();
                    lblAttendanceRequestCount.Text = AttendanceSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
                
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region "ResignFilter_Tapped"
        private  async void resignFilter_Tapped(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PushAsync(new ResignFilterPopUpPage("AttendanceApprove"), true);
                // The callback runs when the popup sends this message with a bool.
                MessagingCenter.Subscribe<ResignFilterPopUpPage, bool>(this, "AttendanceIncludeResignthismonth",
                    (objSender, arg) =>
                    {
                        includeResignthismonth = arg;
                        AttendanceApproveViewModel.isIncludeResignthisMonth = includeResignthismonth;
                        // Reload happens after the view model flag is set, so the new filter
                        // applies.
                        LoadAttendanceApprove();
                    });
            }
            catch
            {

            }
        }
        #endregion
    }
}
