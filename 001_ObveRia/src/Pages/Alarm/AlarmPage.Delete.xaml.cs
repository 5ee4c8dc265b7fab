/*
 * Handles a tap on the alarm page's delete icon. It asks the user to confirm, cancels the alarm's
 * local notification, posts a DeleteAlarm request with the alarm's id, shows a success or failure
 * alert and then leaves the page. The confirmation uses a material dialog or the built-in
 * DisplayAlert, depending on the App flags and the platform. After confirmation, both branches run
 * the same steps. The handler reads and writes page state from elsewhere in the partial class:
 * resmgr, ci, message, titleMessage, loadingMessage, current_processing_request and the controls
 * it toggles.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;

using ObveRia.Util;
using Plugin.LocalNotification;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using ObveRia.Pages.Alarm;

namespace ObveRia.Pages.Alarm
{
    public partial class AlarmPage : ContentPage
    {

        /// <summary>
        /// Because this is async void, no caller can await it or see its exceptions, so the
        /// try/catch below is the only place where failures are handled.
        /// </summary>
        private async void deleteIcon_TappedAsync (object sender, EventArgs e)
        {
            // The whole layout is disabled before any dialog opens, which blocks other input while
            // the dialogs and request are pending. It is turned back on at the end on every path.
            MainStackLayout.IsEnabled = false;
            try
            {
                deleteIcon.IsEnabled = false;
                // message and titleMessage are page fields, not locals. They are reused here for
                // the confirmation and overwritten later with the result texts.
                message = resmgr.GetString("To Delete", ci);
                titleMessage = resmgr.GetString("DeleteTitle", ci);

                string yesString = resmgr.GetString("Yes", ci);
                string noString = resmgr.GetString("No", ci);

                // The branch is picked from the flags and the platform. For example, _IsSupportXF
                // false on iOS with _IsSupportXF_Ios false takes the material dialog. The same iOS
                // setup with _IsSupportXF_Ios true, or Android with _IsSupportXF false, falls to
                // DisplayAlert below.
                if (App._IsSupportXF
                || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                {
                    // Only a result equal to true goes ahead. Any other result skips the deletion
                    // and goes straight to re-enabling the icons.
                    if (await MaterialDialog.Instance.ConfirmAsync(message: message,
                        title: titleMessage,
                        confirmingText: yesString,
                        dismissiveText: noString,
                        configuration: App.alertDialogWarningConfig) == true)
                    {
                        loadingMessage = resmgr.GetString("Deleting", ci);
                        titleMessage = resmgr.GetString("Delete Reminder", ci);
                        // The black-masked loading overlay stays up through the request and the
                        // result alert. It is hidden after the alert or in the catch block.
                        UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

                        // The local notification is cancelled before the server answers, so it is
                        // gone even when the server reports a failure.
                        NotificationCenter.Current.Cancel(current_processing_request.NotificationId);


                        // Http Header
                        var hm = new Dictionary<string, string>()
                        {
                                { "currentMenu", "Alarm" }
                        };

                        // Http Send
                        JObject jsonContent = new JObject();
                        // The request body holds only the alarm's alarmidval, under the key
                        // "alarmidval".
                        jsonContent.Add("alarmidval", current_processing_request.alarmidval);

                        string result = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "DeleteAlarm", jsonContent, true, hm);

                        // Success means the "data" member, as a lowercased string, equals "true".
                        // A JSON boolean true gives "True" and so passes, as does the string
                        // "true". Any other value takes the failure alert. If the result is not
                        // JSON or has no "data", an exception sends control to the catch block,
                        // where no alert is shown.
                        if (JObject.Parse(result).GetValue("data").ToString().ToLower() == "true")
                        {
                            titleMessage = resmgr.GetString("Reminder", ci);
                            message = resmgr.GetString("Reminder Delete Sucessfully", ci);

                            // The result alert is picked in a different order from the
                            // confirmation. _IsSupportXF_Ios is checked first, so an iOS build
                            // with that flag confirms through DisplayAlert but reports through
                            // UserDialogs.
                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else
                            {
                                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS))
                                {
                                    // The success config styles this alert, while the failure path
                                    // uses the danger config.
                                    await MaterialDialog.Instance.AlertAsync(message: message,
                                        title: titleMessage,
                                        acknowledgementText: "Ok",
                                        configuration: App.alertDialogSuccessConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                        }
                        else
                        {
                            titleMessage = resmgr.GetString("Reminder", ci);
                            message = resmgr.GetString("Reminder Delete Unsuccessfully", ci);

                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else
                            {
                                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS))
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message,
                                        title: titleMessage,
                                        acknowledgementText: "Ok",
                                        configuration: App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                        }

                        // The overlay is hidden only once the result alert has been dismissed. The
                        // page is then popped whether the deletion succeeded or not.
                        UserDialogs.Instance.HideLoading();
                        await Shell.Current.Navigation.PopAsync(true);
                    }
                }
                else
                {
                    // With both accept and cancel given, DisplayAlert returns true only when the
                    // accept button is pressed.
                    if (await DisplayAlert(message: message,
                                            title: titleMessage,
                                            accept: yesString,
                                            cancel: noString))
                    {
                        // This mirrors the material branch step for step, so any change to the
                        // deletion flow has to be made in both places.
                        loadingMessage = resmgr.GetString("Deleting", ci);
                        titleMessage = resmgr.GetString("Delete Reminder", ci);
                        UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);

                        NotificationCenter.Current.Cancel(current_processing_request.NotificationId);


                        // Http Header
                        var hm = new Dictionary<string, string>()
                        {
                                { "currentMenu", "Alarm" }
                        };

                        // Http Send
                        JObject jsonContent = new JObject();
                        jsonContent.Add("alarmidval", current_processing_request.alarmidval);

                        string result = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "DeleteAlarm", jsonContent, true, hm);

                        if (JObject.Parse(result).GetValue("data").ToString().ToLower() == "true")
                        {
                            titleMessage = resmgr.GetString("Reminder", ci);
                            message = resmgr.GetString("Reminder Delete Sucessfully", ci);

                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else
                            {
                                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS))
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message,
                                        title: titleMessage,
                                        acknowledgementText: "Ok",
                                        configuration: App.alertDialogSuccessConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                        }
                        else
                        {
                            titleMessage = resmgr.GetString("Reminder", ci);
                            message = resmgr.GetString("Reminder Delete Unsuccessfully", ci);

                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else
                            {
                                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS))
                                {
                                    await MaterialDialog.Instance.AlertAsync(message: message,
                                        title: titleMessage,
                                        acknowledgementText: "Ok",
                                        configuration: App.alertDialogDangerConfig);
                                }
                                else
                                {
                                    await DisplayAlert(titleMessage, message, "OK");
                                }
                            }
                        }

                        UserDialogs.Instance.HideLoading();
                        await Shell.Current.Navigation.PopAsync(true);
                    }
                }

                // This runs after a declined confirmation as well as after a finished deletion. It
                // also re-enables saveIcon, which this method never disables.
                deleteIcon.IsEnabled = true;
                saveIcon.IsEnabled = true;
            }
            catch
            {
                // Any exception is swallowed without telling the user. Only the overlay and the
                // controls are restored, so the page stays open.
                UserDialogs.Instance.HideLoading();
                deleteIcon.IsEnabled = true;
                saveIcon.IsEnabled = true;
                MainStackLayout.IsEnabled = true;
            }

            // This is reached after both the try and the catch, so the layout is always enabled
            // again. On the failure path it is simply set twice.
            MainStackLayout.IsEnabled = true;
        }


    }
}
