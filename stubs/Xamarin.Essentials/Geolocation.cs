// Stand-in for Xamarin.Essentials' Geolocation and Location: the phone's position is the place set
// in the environment variable OBVERIA_LOCATION ("lat,lon"); none set means no fix (null).
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync() => GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var parts = (Environment.GetEnvironmentVariable("OBVERIA_LOCATION") ?? "").Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                return Task.FromResult(new Location(lat, lon));
            return Task.FromResult<Location>(null);
        }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { }

        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { }
    }

    public enum GeolocationAccuracy
    {
        Medium = 3
    }

    public enum DistanceUnits
    {
        Kilometers = 0
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        /// <summary>The place comes from the host's setting, not from a mock-location app.</summary>
        public bool IsFromMockProvider => false;

        /// <summary>Great-circle (haversine) distance on a sphere of the Earth's mean radius.</summary>
        public static double CalculateDistance(Location from, Location to, DistanceUnits units)
        {
            const double earthRadiusKm = 6371.0;
            double Rad(double degrees) => degrees * Math.PI / 180.0;
            var dLat = Rad(to.Latitude - from.Latitude);
            var dLon = Rad(to.Longitude - from.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                    + Math.Cos(Rad(from.Latitude)) * Math.Cos(Rad(to.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return earthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
