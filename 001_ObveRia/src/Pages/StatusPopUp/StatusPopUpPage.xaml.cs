/*
 * Shows a popup with a title, an optional message and a close button label, then sizes the message
 * area by message length and colours the title and button by whether the message mentions success.
 * Tapping the button removes the top popup from the popup navigation stack.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.StatusPopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public StatusPopUpPage(string title, string message = null, string text = "OK")
        {
            InitializeComponent();

            Title.Text = title;
            Message.Text = message;
            Close.Text = text;



            // Message

            if (message != null && message.Count() > 50)
            {
                // Messages over 50 characters get the taller area: a 60-character message gets
                // 100, while a null or 50-character one gets 70.
                Stack_Message.HeightRequest = 100;
            }

            else
            {
                Stack_Message.HeightRequest = 70;

            }

            // The lowercase check matches "Success" or "SUCCESS" too; a null message takes the
            // else colours.
            if (message != null && message.ToLower().Contains("success"))
            {
                Title.TextColor = Color.FromHex("#35E4AE");
                Close.TextColor = Color.FromHex("#35E4AE");
            }

            else
            {
                Title.TextColor = Color.FromHex("#F96094");
                Close.TextColor = Color.FromHex("#F96094");
            }

        }

        async void BtnCancel_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception)
            {

                // Retries the same pop once; a second failure is not caught here.
                await PopupNavigation.Instance.PopAsync();
            }
        }
    }
}
