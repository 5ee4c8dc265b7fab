/*
 * Turns a tap on one of three images into a photo retake by setting edit mode, recording which
 * image was tapped, and reusing the camera button handler.
 */
using ObveRia.Models;
using System;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        private async void OnImageTapped(int id)
        {
            try
            {
                // Only ids 1, 2 and 3 are handled; any other id leaves isEdit and photoID
                // unchanged and does not call the handler.
                if (id == 1)
                {
                    isEdit = true;
                    photoID = 1;
                    // The handler is called with a null sender and null args, after isEdit and
                    // photoID are set so both are in place when it runs.
                    btnCamera_Clicked(null, null);
                }
                else if (id == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    btnCamera_Clicked(null, null);
                }
                else if (id == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    btnCamera_Clicked(null, null);
                }
            }
            catch (Exception) { }
        }
    }
}
