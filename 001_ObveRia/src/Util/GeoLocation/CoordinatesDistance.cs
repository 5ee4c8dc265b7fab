using System;

namespace ObveRia.Util.GeoLocation
{
    public enum UnitOfLength
    {
        Kilometers
    }

    public static class CoordinatesDistance
    {
        /// <summary>
        /// Great-circle (haversine) distance between two points on a sphere of the earth's mean
        /// radius, 6371 km.
        /// </summary>
        public static double DistanceTo(this Coordinates from, Coordinates to, UnitOfLength unit)
        {
            double rad(double deg) => deg * Math.PI / 180.0;
            var dLat = rad(to.Latitude - from.Latitude);
            var dLon = rad(to.Longitude - from.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                    Math.Cos(rad(from.Latitude)) * Math.Cos(rad(to.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
