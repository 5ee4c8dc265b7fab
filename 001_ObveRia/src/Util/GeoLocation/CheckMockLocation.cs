/*
 * Reports whether the device's current position comes from a mock provider. The check runs only on
 * Android and uses a medium-accuracy fix.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;

namespace ObveRia.Util.GeoLocation
{
    public static class CheckMockLocation
    {
        public static async Task<bool> checkMockAsync()
        {
            // Other platforms, a null fix and any exception all give false, so false means the
            // location is either real or could not be checked.
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var tempLocation = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    return tempLocation != null && tempLocation.IsFromMockProvider;
                }

                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
