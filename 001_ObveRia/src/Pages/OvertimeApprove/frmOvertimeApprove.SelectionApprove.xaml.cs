/*
 * Handles the approve button for the selected overtime requests on this page. With nothing
 * selected it shows a warning through one of three dialog libraries, chosen by platform flags on
 * App. With a selection, an approve type of "1" opens a popup page; any other value asks for
 * confirmation in a standard alert. When that alert is accepted, the view model is given status 1
 * and the selection, and its approval command runs.
 */
using ObveRia.UnitOfWork.Services;
using Plugin.LocalNotification;
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// Declared async void so it can serve as an event handler while awaiting dialogs; the
        /// catch block at the end takes any exception raised here.
        /// </summary>
        public async void ApproveCommand_Clicked(object sender, EventArgs e)
        {
            //* Check Approve in Multi or One select 
            try
            {
                // An empty selection goes to the warning branch at the bottom rather than to
                // approval.
                if (this.OvertimeSelectedItems.SelectedItems.Count() > 0)
                {
                    if (App._OtApproveType == "1")
                    {
                        bool firsttimesubscribe = true;

                        // Picks the singular or plural wording: one item gives "this request", two
                        // or more give "these requests".
                        if (this.OvertimeSelectedItems.SelectedItems.Count() == 1)
                        {
                            ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);
                        }
                        else
                        {
                            ConfirmMessage = resmgr.GetString("Are you sure you want to approve these requests?", ci);
                        }

                        // The popup is given the "Multi" mode and the chosen message, then pushed
                        // onto the popup navigation stack.
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new SingleorDoubleOT.SingleorDoubleOTPopupPage("Multi" ,ConfirmMessage));
                       
                        // Registers this page for messages that the popup page type sends under
                        // the "OTApproveType" key.
                        Xamarin.Forms.MessagingCenter.Subscribe<SingleorDoubleOT.SingleorDoubleOTPopupPage, object>(this, "OTApproveType", async (ctx, RestConfiguration) =>
                        {
                            
                          

                        });

                    }
                    else
                    {

                        string title = string.Empty;
                        string cancel = resmgr.GetString("Cancel", ci);
                        string no = resmgr.GetString("Approve", ci);
                        string message = string.Empty;

                        title = resmgr.GetString("Confirmation", ci);

                        if (this.OvertimeSelectedItems.SelectedItems.Count() == 1)
                            message = resmgr.GetString("Are you sure you want to approve this request?", ci);
                        else
                            message = resmgr.GetString("Are you sure you want to approve these requests?", ci);

                        // DisplayAlert returns true only when the accept button, labelled with the
                        // Approve text, is tapped.
                        var result = await DisplayAlert(title, message, no, cancel);

                        if (result == true)
                        {
                            // Status and selection are set on the view model before the command is
                            // executed, so both are in place when it runs.
                            OvertimeApproveViewModel.ApproveStatus = 1;
                            OvertimeApproveViewModel.OvertimeSelectedItems = OvertimeSelectedItems;
                            OvertimeApproveViewModel.SelectionOvertimeApproveCommand.Execute(null);

                            // Only on Android is the selection cleared, which resets the label to
                            // "0 item selected".
                            if (Device.RuntimePlatform == Device.Android)
                            {
                                //Clear selection after ok
                                this.OvertimeSelectedItems.SelectedItems.Clear();
                                this.lblOvertimeRequestCount.Text = this.OvertimeSelectedItems.SelectedItems.Count().ToString() + " item selected";
                            }
                        }
                    }
                }
                else
                {
                    message = resmgr.GetString("SelectItem", ci);
                    titleMessage = resmgr.GetString("OvertimeApprove", ci);
                    T = App.alertDialogWarningConfig;

                    // Order matters: _IsSupportXF_Ios uses the Acr dialog; otherwise _IsSupportXF
                    // or iOS uses the Material dialog with the warning configuration T; anything
                    // else falls back to DisplayAlert.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else
                    {
                        if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !(App._IsSupportXF_Ios)))
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, acknowledgementText: "Ok", configuration: T);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }


                    }
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
