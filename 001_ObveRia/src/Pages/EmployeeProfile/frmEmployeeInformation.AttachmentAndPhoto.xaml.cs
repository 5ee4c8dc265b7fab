/*
 * Handles two taps on the employee information page: one moves the shell to the "myAttachment"
 * route, the other opens a camera-or-gallery popup.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Security.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    public partial class frmEmployeeInformation : ContentPage
    {
        async void TapGestureRecognizer_QRCODE(System.Object sender, System.EventArgs e)
        {
            try
            {

                // Any exception from this navigation is caught and dropped, so the page stays as
                // it is.
                await Shell.Current.GoToAsync("myAttachment");

            }
            catch (Exception)
            {

            }
        }

        private async void EditProfilePhoto_Tapped(object sender, EventArgs e)
        {
            // A tap that arrives while an earlier one is still pushing the popup is ignored.
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;

                CameraorGalleryPopupPage formPage = new CameraorGalleryPopupPage();

                // open camera or album

                await Navigation.PushPopupAsync(formPage);



                IsBusy = false;
            }
            catch (Exception)
            {
                IsBusy = false;
            }
            finally
            {
                // IsBusy is cleared whether the popup push succeeds or throws, so later taps are
                // accepted again.
                IsBusy = false;
            }
        }
    }
}
