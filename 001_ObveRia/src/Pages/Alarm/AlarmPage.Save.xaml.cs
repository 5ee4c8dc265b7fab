/*
 * Saves one alarm through a shared HTTP API and tells the user how it went. The loading mask and
 * save icon are set first, the alarm's fields are copied into a JSON body and posted with a header
 * naming the current screen. The response's "data" value picks a success or failure message, which
 * is shown by one of three dialog routes chosen by platform flags. After that the mask is hidden,
 * the icons are re-enabled and the page is popped, while any exception only restores the controls.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Resources;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;


namespace ObveRia.Pages.Alarm
{
    public partial class AlarmPage : ContentPage
    {

        private async void OnSaveClicked(AlarmModel Item)
        {
            try
            {
                loadingMessage = resmgr.GetString("Saving", ci);
                titleMessage = resmgr.GetString("Reminder", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
                // Disabling the save icon stops a second tap from posting again while the request
                // runs; both the success path and the catch turn it back on.
                saveIcon.IsEnabled = false;

                System.Collections.Generic.Dictionary<string, string> _headers = new System.Collections.Generic.Dictionary<string, string>();
                _headers.Add("currentMenu", "Alarm"); //current screen name

                // The JSON keys are sent exactly as written, so renaming one changes the payload
                // the SaveAlarm endpoint receives.
                JObject alarmobj = new JObject();
                alarmobj.Add("alarmid", Item.alarmid);
                alarmobj.Add("notifytime", Item.notifytime);
                alarmobj.Add("alarmtype", Item.alarmtype);
                alarmobj.Add("ison", Item.ison);
                alarmobj.Add("useCustomSound", Item.useCustomSound);
                alarmobj.Add("Monday", Item.Monday);
                alarmobj.Add("Tueday", Item.Tueday);
                alarmobj.Add("Wednesday", Item.Wednesday);
                alarmobj.Add("Thursday", Item.Thursday);
                alarmobj.Add("Friday", Item.Friday);
                alarmobj.Add("Saturday", Item.Saturday);
                alarmobj.Add("Sunday", Item.Sunday);
                alarmobj.Add("NotificationId", Item.NotificationId);
                alarmobj.Add("ismute", Item.ismute);

                string data = await HttpGlobalFunction.HttpPostSharedApi("api", "Alarm", "SaveAlarm", alarmobj, true, _headers);
                JObject respone = JObject.Parse(data);

                dynamic alertconfig;

                // Lowercasing makes any casing of true count as success; a missing "data" value
                // makes GetValue return null, which throws here and lands in the catch.
                if (respone.GetValue("data").ToString().ToLower() == "true")
                {
                    titleMessage = resmgr.GetString("Reminder", ci);
                    message = resmgr.GetString("Reminder Save Sucessfully", ci);
                    // The chosen config is only read by the Material dialog branch below.
                    alertconfig = App.alertDialogSuccessConfig;
                }
                else
                {
                    titleMessage = resmgr.GetString("Reminder", ci);
                    message = resmgr.GetString("Reminder Save Unsuccessfully", ci);
                    alertconfig = App.alertDialogDangerConfig;
                }


                // The _IsSupportXF_Ios flag is tested first, so it wins over the iOS platform
                // check in the next branch.
                if (App._IsSupportXF_Ios)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message,
                       title: titleMessage,
                       acknowledgementText: "Ok",
                       configuration: alertconfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, message, "OK");
                }


                UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                // Popping only after the awaited dialog closes means the user sees the result
                // before leaving the page.
                await Shell.Current.Navigation.PopAsync();
            }
            catch
            {
                // On failure no message is shown and the page stays open; MainStackLayout is
                // re-enabled here, which the success path does not touch.
                UserDialogs.Instance.HideLoading();
                saveIcon.IsEnabled = true;
                deleteIcon.IsEnabled = true;
                MainStackLayout.IsEnabled = true;
            }
        }
    }
}
