// Stand-in for Xamarin.Forms.Maps (Map, Pin, Position, MapSpan, Distance, Geocoder), written from
// the app's callers. Nothing is drawn: a map holds its pins, map type and the region it was moved
// to (VisibleRegion, announced by PropertyChanged as a platform map does). Kept netstandard2.0
// and free of Android types: the Android renderer stand-in (MapRenderer) builds on it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street }

    public enum PinType { Place }

    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;
        public override bool Equals(object obj) => obj is Position other && Equals(other);
        public override int GetHashCode() => (Latitude, Longitude).GetHashCode();
        public static bool operator ==(Position left, Position right) => left.Equals(right);
        public static bool operator !=(Position left, Position right) => !left.Equals(right);
        public override string ToString() => $"{Latitude}, {Longitude}";
    }

    public struct Distance
    {
        Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    /// <summary>A region: its center and its height and width in degrees.</summary>
    public sealed class MapSpan
    {
        // Metres along one degree of a great circle on the mean earth sphere (6 371 km).
        const double MetersPerDegree = 6371000 * Math.PI / 180;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>The region whose edges lie the given distance north, south, east and west of the center.</summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Meters / MetersPerDegree;
            var cos = Math.Cos(center.Latitude * Math.PI / 180);
            var longitudeDegrees = cos > 1e-9 ? Math.Min(360, latitudeDegrees / cos) : 360;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }

        public override string ToString() => $"{Center} ({LatitudeDegrees}° x {LongitudeDegrees}°)";
    }

    public class Pin : Element
    {
        public static readonly BindableProperty TypeProperty =
            BindableProperty.Create(nameof(Type), typeof(PinType), typeof(Pin), PinType.Place);
        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty AddressProperty =
            BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin));
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin));

        public PinType Type
        {
            get => (PinType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public Position Position
        {
            get => (Position)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        MapSpan visibleRegion;

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        /// <summary>The region the map shows: the last one it was moved to.</summary>
        public MapSpan VisibleRegion
        {
            get => visibleRegion;
            private set
            {
                OnPropertyChanging();
                visibleRegion = value;
                OnPropertyChanged();
            }
        }

        public void MoveToRegion(MapSpan mapSpan) =>
            VisibleRegion = mapSpan ?? throw new ArgumentNullException(nameof(mapSpan));
    }

    public class Geocoder
    {
        /// <summary>There is no geocoding service on this host: no address is found.</summary>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address) =>
            Task.FromResult(Enumerable.Empty<Position>());
    }
}
