/*
 * Handles the reset-device button on the people directory detail page by asking for confirmation
 * in the selected language, then posting the employee id to the shared API and showing the
 * returned message in a status popup. The loading mask stays up only while the request and parsing
 * run.
 */
using System;
using System.Linq;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using ObveRia.Resources;
using ObveRia.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using ObveRia.Models.Local;
using Acr.UserDialogs;
using ObveRia.Pages.StatusPopUp;

namespace ObveRia.Pages.People_Directory {
    public partial class PeopleDirectoryDetailpage : ContentPage {
        private async void resetdevice_Clicked(object sender, EventArgs e) {
            try {
                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Reset Device", ci);
                No = resmgr.GetString("Cancel", ci);
                // Myanmar places the name before the prompt, while English places it after with a
                // trailing question mark; any other language leaves ConfirmMessage at its earlier
                // value.
                if (SelectedLang == "Myanmar") {
                    ConfirmMessage = string.Concat(empName, resmgr.GetString("Are you sure you want to reset device for", ci));
                } else if (SelectedLang == "English") {
                    ConfirmMessage = string.Concat(resmgr.GetString("Are you sure you want to reset device for", ci), " ", empName, "?");
                }
                // True only when the user taps the reset button.
                var response = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
                if (response) {
                    UserDialogs.Instance.ShowLoading("Reseting Device...", MaskType.Black);
                    var param = new JObject();
                    param.Add("employeeid", id);
                    var result = await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "ResetDeviceMoblie", param);
                    // A non-JSON reply or a missing "data" property throws here and goes to the
                    // catch.
                    var Obj = JsonConvert.DeserializeObject<ResetPassword>(JObject.Parse(result)["data"].ToString());
                    var message = Obj.message;
                    UserDialogs.Instance.HideLoading();
                    await PopupNavigation.Instance.PushAsync(new StatusPopUpPage("Success", message, "OK"));
                }
            } catch (Exception) {
                // Every failure only clears the loading mask, and the user sees no message.
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
