/*
 * Handles the delete button on the notification page. If any items are selected, it passes the
 * selection to the view model and runs its selection command; otherwise it shows a warning alert,
 * picking the dialog library from platform flags. On Android it then clears the selection and
 * refreshes the count label.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        async void BtnDelete_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (NotificationSelectedItems.SelectedItems.Count() > 0)
                {
                    // The selection is assigned before the command runs, since the command is
                    // executed with a null parameter.
                    NotificationViewModel.NotificationSelectedItems = NotificationSelectedItems;
                    NotificationViewModel.SelectionNotificationCommand.Execute(null);
                }
                else
                {
                    message = resmgr.GetString("DeleteSelectItem", ci);
                    titleMessage = resmgr.GetString("Noti Delete", ci);

                    T = App.alertDialogWarningConfig;
                    // Uses the Acr dialog when the iOS flag is true, the Material dialog when the
                    // general flag is set or on iOS with that flag false, and otherwise the page's
                    // built-in alert.
                    if (App._IsSupportXF_Ios == true)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF == true || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: T);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                }

                // On Android this runs after either branch, so the label always ends up reading "0
                // item selected".
                if (Device.RuntimePlatform == Device.Android)
                {
                    NotificationSelectedItems.SelectedItems.Clear();
                    lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " " + "item selected";
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
