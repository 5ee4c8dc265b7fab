/*
 * Sends an edited alarm's settings to the shared HTTP API's Alarm/UpdateAlarm endpoint, tells the
 * user whether the server accepted them, and then leaves the page. While the request runs, a
 * loading overlay is shown and the edit and save buttons are disabled. When a reply is parsed, the
 * page is popped whatever the outcome. On any exception, the controls are re-enabled with no
 * message and the page stays open.
 */
using Newtonsoft.Json;
using Plugin.LocalNotification;
using Xamarin.Forms;
using FFImageLoading.Forms;
using ObveRia.Models.Local;
using Acr.UserDialogs;
using ObveRia.Behaviors;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using System.Resources;
using Xamarin.Forms.Maps;
using Plugin.Media.Abstractions;
using Plugin.Media;
using XF.Material.Forms.UI.Dialogs;
using Telerik.XamarinForms.Primitives.PopupPrimitives;
using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives.Chips;
using Telerik.XamarinForms.Primitives.Chips.ChipsCommands;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.CommunityToolkit.UI.Views;

namespace ObveRia.Pages.Alarm
{
    public partial class AlarmPage : ContentPage
    {

        /// <summary>
        /// Being async void, callers cannot await it or see when it finishes, so every step,
        /// including cleanup, happens inside the try/catch.
        /// </summary>
        private async void UpdateAlarm(AlarmModel editItem)
        {
            try
            {
                loadingMessage = resmgr.GetString("Updating", ci);
                titleMessage = resmgr.GetString("Reminder", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                // Sent alongside the JSON payload to HttpPostSharedApi, naming the menu the
                // request comes from.
                var param = new Dictionary<string, string>();
                param.Add("currentMenu", "Alarm");
                // Disabling both buttons keeps a second tap from sending another update while this
                // one is in flight.
                editIcon.IsEnabled = false;
                saveIcon.IsEnabled = false;
                // Each key copies one model field. The key names, including the spelling Tueday,
                // go into the JSON exactly as written, so renaming one changes what the endpoint
                // receives.
                Newtonsoft.Json.Linq.JObject jsonLogin = new Newtonsoft.Json.Linq.JObject();
                jsonLogin["alarmidval"] = editItem.alarmidval;
                jsonLogin["notifytime"] = editItem.notifytime;
                jsonLogin["alarmtype"] = editItem.alarmtype;
                jsonLogin["ison"] = editItem.ison;
                jsonLogin["useCustomSound"] = editItem.useCustomSound;
                jsonLogin["Monday"] = editItem.Monday;
                jsonLogin["Tueday"] = editItem.Tueday;
                jsonLogin["Wednesday"] = editItem.Wednesday;
                jsonLogin["Thursday"] = editItem.Thursday;
                jsonLogin["Friday"] = editItem.Friday;
                jsonLogin["Saturday"] = editItem.Saturday;
                jsonLogin["Sunday"] = editItem.Sunday;
                jsonLogin["NotificationId"] = editItem.NotificationId;
                jsonLogin["ismute"] = editItem.ismute;

                string stringdata = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "UpdateAlarm", jsonLogin, true, param);
                // A reply that is not valid JSON, or that lacks a "data" property, throws here or
                // on the next line and lands in the catch.
                Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse(stringdata);
                dynamic dialogConfig;
                // Only a "data" value whose text lowercases to "true" counts as success; a JSON
                // true becomes "True", then "true". Every other value takes the failure branch.
                if (jObject.GetValue("data").ToString().ToLower() == "true")
                {
                    titleMessage = resmgr.GetString("Reminder", ci);
                    message = resmgr.GetString("Reminder Update Sucessfully", ci);
                    dialogConfig = App.alertDialogSuccessConfig;
                }
                else
                {
                    titleMessage = resmgr.GetString("Reminder", ci);
                    message = resmgr.GetString("Reminder Update Unsucessfully", ci);
                    dialogConfig = App.alertDialogDangerConfig;
                }
                // Only the Material dialog uses dialogConfig; the Acr and DisplayAlert paths show
                // the same text without success or danger styling.
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || Xamarin.Forms.Device.RuntimePlatform == Device.iOS)
                {
                    await MaterialDialog.Instance.AlertAsync(message: message
                                                                            , title: titleMessage
                                                                            , acknowledgementText: "Ok"
                                                                            , configuration: dialogConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, message, "OK");
                }
                // Each alert is awaited, so the overlay stays up until the user dismisses it.
                UserDialogs.Instance.HideLoading();
                editIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                // Runs after both success and failure replies, so a rejected update also closes
                // the page.
                await Shell.Current.Navigation.PopAsync(true);
            }
            catch (Exception es)
            {
                // Restores every control touched by the page, including MainStackLayout, so the
                // user can retry.
                UserDialogs.Instance.HideLoading();
                editIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                saveIcon.IsEnabled = true;
                MainStackLayout.IsEnabled = true;
            }
        }
    }
}
