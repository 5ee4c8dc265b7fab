/*
 * Fetches the device location once and returns it as a list holding latitude, then longitude. It
 * also publishes the same values through the locationObtained event. Coordinates is a latitude and
 * longitude pair that can only be set through its constructor.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace ObveRia.Util.GeoLocation
{
    public class GetLocation : IGetLocation
    {
        public event EventHandler<ILocationEventArgs> locationObtained;
        public async Task<List<double>> ObtainMyLocation()
        {
            var locations = new List<double>();

            try
            {
                var result = await Geolocation.GetLocationAsync();
                var tempEvent = new LocationEventArgs();
                if (result != null)
                {
                    locations.Add(result.Latitude);
                    locations.Add(result.Longitude);
                    tempEvent.lat = result.Latitude;
                    tempEvent.lng = result.Longitude;
                }
                // The event fires even when no fix is returned, and then lat and lng keep their
                // default of 0. If the location call throws, the event does not fire and the list
                // stays empty.
                locationObtained?.Invoke(this, tempEvent);
                // Callers get two items on success, or an empty list when no fix was available or
                // the call failed.
                return locations;
            }
            catch (Exception ex)
            {
                return locations;
            }
        }
    }

    public class LocationEventArgs : EventArgs, ILocationEventArgs
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Class to represent GPS coordinates
    /// </summary>
    public class Coordinates
    {
        /// <summary>
        /// Latitude
        /// </summary>
        public double Latitude { get; private set; }

        /// <summary>
        /// Longitude
        /// </summary>
        public double Longitude { get; private set; }

        /// <summary>
        /// Construct a new instance.
        /// </summary>
        public Coordinates(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
