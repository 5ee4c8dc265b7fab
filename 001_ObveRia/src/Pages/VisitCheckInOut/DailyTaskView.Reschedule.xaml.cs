/*
 * Handles a tap on a visit's reschedule control by asking for confirmation in a localized yes/no
 * dialog, then marking the tapped visit with status 2 and opening the task set-up page for it
 * behind a loading overlay. Any exception only dismisses the overlay.
 */
using System;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using Acr.UserDialogs;
using Plugin.Connectivity;
using PCLStorage;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {              
        private async void rechedule_button_tapped(object sender, EventArgs e)
        {
            try
            {

                bool? IsConfirm = false;
                message = resmgr.GetString("To Reschedule", ci);
                titleMessage = resmgr.GetString("RescheduleTitle", ci);

				// Uses the Material dialog when _IsSupportXF is set, or on iOS when
				// _IsSupportXF_Ios is unset; otherwise uses the page's built-in alert.
				if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
				{
					IsConfirm = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.ConfirmAsync(
															message: message,
															title: titleMessage,
															confirmingText: resmgr.GetString("Yes", ci),
															dismissiveText: resmgr.GetString("No", ci),
															configuration: App.alertDialogWarningConfig);
				}
				else
				{
					var Boolean = await Application.Current.MainPage.DisplayAlert(titleMessage, message, resmgr.GetString("Yes", ci), resmgr.GetString("No", ci));
					IsConfirm = Boolean;
				}

                
                // A null or false result skips rescheduling.
                if (IsConfirm == true)
                {
                    loadingMessage = resmgr.GetString("Reschedule", ci);
                    titleMessage = resmgr.GetString("Reschedule", ci);
                    UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                    // The gesture parameter must be a VisitModel; anything else throws and falls
                    // into the catch.
                    var visitmodel = (VisitModel)((TappedEventArgs)e).Parameter;
                    // Changing status before navigating means the set-up page receives the updated
                    // visit.
                    visitmodel.status = 2;
                    await this.Navigation.PushAsync(new DailyTaskSetUpPage(false, visitmodel));
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception)
            {
                // Without this, a failure would leave the loading overlay on screen.
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
