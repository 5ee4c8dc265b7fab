/*
 * Handles a tap on the reset-password control for the employee shown on this page. It asks for
 * confirmation in the selected language, posts the employee id to a shared API, and shows the
 * returned message and new password in a status popup.
 */
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Plugin.Multilingual;
using System.Resources;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using Newtonsoft.Json;
using ObveRia.Models.Local;
using Rg.Plugins.Popup.Services;
using ObveRia.Pages.StatusPopUp;

namespace ObveRia.Pages.People_Directory
{
    public partial class PeopleDirectoryDetailpage : ContentPage
    {
        private async void resetpasswordclicked(object sender, EventArgs e)
        {
            try
            {
                ConfirmTitle = this.resmgr.GetString("Confirmation", ci);
                Yes = this.resmgr.GetString("Reset Password", ci);
                No = this.resmgr.GetString("Cancel", ci);
                // Word order depends on language. Myanmar puts the name before the localized
                // phrase, and English puts it after, with a trailing question mark. For any other
                // value, ConfirmMessage keeps whatever it held before.
                if(SelectedLang == "Myanmar")
                {
                    ConfirmMessage = empName + this.resmgr.GetString("Are you sure you want to reset password for", ci);

                }
                else if(SelectedLang == "English")
                {
                    ConfirmMessage = this.resmgr.GetString("Are you sure you want to reset password for", ci) + " " + empName + " ?";

                }
                // DisplayAlert returns true only when the Yes button is chosen.
                var result = await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No);
                if (result)
                {
                    UserDialogs.Instance.ShowLoading("Reseting Password...", MaskType.Black);
                    JObject jodata = new JObject();
                    int num = this.id;
                    jodata.Add("employeeid", num);
                    // The response must be JSON holding a "data" object; a parse failure or
                    // missing key throws and lands in the catch below.
                    JObject jb = JObject.Parse(await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "ResetPasswordMoblile", jodata, true, null));
                    ResetPassword resetpassword = JsonConvert.DeserializeObject<ResetPassword>(jb["data"].ToString());
                    string message = resetpassword.message;
                    string password = resetpassword.password;
                    string newmessage = message + ". New Password is " + password;
                    // The loading overlay is hidden before the popup is pushed.
                    UserDialogs.Instance.HideLoading();
                    await PopupNavigation.Instance.PushAsync(new StatusPopUpPage("Success", newmessage, "OK"),true); 
                    

                }

            }
            catch (Exception)
            {
                // Any exception only clears the loading overlay; no error is shown to the user.
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
