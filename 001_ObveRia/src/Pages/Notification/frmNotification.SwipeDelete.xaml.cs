/*
 * Handles a tap on a notification's swipe-delete action. It sends that one notification to a
 * remote service as a JSON array under "data" and reads back the reply's "data" value. It then
 * removes the item from the shared view-model list, refreshes the page's source and shows a result
 * alert. A loading overlay and a disabled page wrapper cover the request, and both are restored
 * once it finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Resources;
using System.Threading.Tasks;

using Acr.UserDialogs;

using FFImageLoading.Forms;

using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.ViewModels;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.AutomaticDataSourceStrategies;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        async void OnDeleteItemTapped(object sender, EventArgs e)
        {
            this.loadingMessage = this.resmgr.GetString("Deleting", ci);
            try
            {
                this.AterSwipe = true;
                UserDialogs.Instance.ShowLoading(this.loadingMessage, MaskType.Black);
                this.IsEnableWholePage.IsEnabled = false;
                // The event must be a TappedEventArgs carrying a Notifications parameter; any
                // other type makes the cast throw, which the catch below handles.
                Notifications obj = (Notifications)((TappedEventArgs)e).Parameter;
                // Wrapping the single item gives the multi-delete call an array, so the parameters
                // become {"data":[{...}]}.
                string storedelete = JsonConvert.SerializeObject(new List<Notifications> { obj });
                JObject Para = new JObject();
                Para.Add("data", JToken.Parse(storedelete));
                var result2 = await this._DataClient.GetList("RetrieveNotificationData", "DeleteMultiNotificationData", Para, true, this.headers);
                // The reply must parse as a JSON object; its "data" token is then compared as
                // text.
                JToken value = JObject.Parse(result2).GetValue("data");

                // The warning style is only a starting value; every branch below replaces it.
                dynamic dialog = App.alertDialogWarningConfig;
                titleMessage = this.resmgr.GetString("Noti Delete", ci);
                switch (value.ToString())
                {
                    case "0":
                        message = this.resmgr.GetString("DeleteFail", ci);
                        dialog = App.alertDialogDangerConfig;
                        int indexFail = NotificationViewModel.NotificationSource.IndexOf(obj);
                        if (indexFail >= 0)
                        {
                            NotificationViewModel.NotificationSource.RemoveAt(indexFail);
                            this.NotificationSource = NotificationViewModel.NotificationSource;
                        }
                        break;
                    case "1":
                        message = this.resmgr.GetString("DeleteSuccess", ci);
                        dialog = App.alertDialogSuccessConfig;
                        // If the notification is not in the shared list, IndexOf returns -1 and
                        // the list is left unchanged.
                        int index0 = NotificationViewModel.NotificationSource.IndexOf(obj);
                        if (index0 >= 0)
                        {
                            NotificationViewModel.NotificationSource.RemoveAt(index0);

                            await Task.Delay(1000);

                            this.NotificationSource = NotificationViewModel.NotificationSource;
                        }
                        break;
                    // For any reply other than "0" or "1", the raw reply text becomes the alert
                    // message.
                    default:
                        dialog = App.alertDialogDangerConfig;
                        message = value.ToString();
                        break;
                }
                // UserDialogs is used when the _IsSupportXF_Ios flag is set. The Material dialog,
                // with its coloured config, is used on iOS without that flag or when _IsSupportXF
                // is set. Otherwise the page's own alert is shown.
                if (App._IsSupportXF_Ios)
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                else if ((Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false) || App._IsSupportXF)
                    await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acknowledgementText: "Ok", configuration: dialog);
                else
                    await DisplayAlert(titleMessage, message, "OK");
            }
            catch (Exception)
            {
                // When an exception occurs, no alert is shown; the overlay is hidden and the page
                // re-enabled.
                UserDialogs.Instance.HideLoading();
                this.IsEnableWholePage.IsEnabled = true;
            }
            // This runs after both the normal path and the catch path.
            UserDialogs.Instance.HideLoading();
            this.IsEnableWholePage.IsEnabled = true;
            return;
        }
    }
}
