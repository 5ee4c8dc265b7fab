/*
 * Sets the title's font size from the stored language, then shows a badge with the number of
 * entries in the app-wide notification data, or hides the badge when that data has none.
 */
using FFImageLoading.Forms;
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static ObveRia.Util.GlobalFunctions;

namespace ObveRia.Pages.ChangePayslipPassword
{
    public partial class ChangePayslipPasswordPage : ContentPage
    {
        private async void LoadTitleAndNotifications()
        {
            // Any exception in this block is caught and ignored, so a failure leaves the title and
            // badge as the earlier steps set them.
            try
            {
                // Get CurrentLanguage;
                string mLanguage = GlobalFunctions.PreferencesGetLanguage();

                // Only these two values change the font size; any other language keeps the title's
                // current size.
                if (mLanguage == "Myanmar")
                {
                    title.FontSize = 16;
                }
                else if (mLanguage == "English")
                {
                    title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                }

                if (App._NOTI_DATA["data"].Count() > 0)
                {
                    // The parsed list is kept in the objNotification field, and the badge shows
                    // its count, so three entries display "3".
                    objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                    notiCount.Text = Convert.ToString(objNotification.Count);
                    notiCount.IsVisible = true;
                }
                else
                {
                    notiCount.IsVisible = false;
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
