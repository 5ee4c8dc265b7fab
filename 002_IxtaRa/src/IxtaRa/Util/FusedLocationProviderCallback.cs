/*
 * Takes fused location results and stores the first location in App.LocationList as a new two-item
 * list, latitude then longitude, which GetMyLocation reads. A result with no locations leaves the
 * old list in place.
 */
using System.Linq;
using Android.Gms.Location;
using ObveRia;
using ObveRia.Util.GeoLocation;

namespace IxtaRa.Util
{
    internal class FusedLocationProviderCallback : LocationCallback
    {
        public override void OnLocationAvailability(LocationAvailability locationAvailability)
        {
        }

        public override void OnLocationResult(LocationResult result)
        {
            if (result.Locations.Any())
            {
                var location = result.Locations.First();
                App.LocationList = new System.Collections.Generic.List<double>();
                App.LocationList.Add(location.Latitude);
                App.LocationList.Add(location.Longitude);
            }
        }
    }
}
