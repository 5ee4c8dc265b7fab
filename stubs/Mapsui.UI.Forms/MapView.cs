// Stand-in for Mapsui.Forms 2.x (assembly Mapsui.UI.Forms): MapView with its pins, drawables,
// navigator and my-location layer, and the map-info event arguments, written from the app's
// callers. Nothing is drawn: the view holds its pins, circles, layers, its center and resolution
// (where the navigator last went) and the user's location; ClickPin is the user's tap on a pin.
using System;
using System.Collections.ObjectModel;
using Mapsui.Layers;
using Mapsui.Providers;
using Mapsui.Rendering.Skia;
using Xamarin.Forms;

namespace Mapsui.UI
{
    public class MapInfo
    {
        public IFeature Feature { get; set; }
        public ILayer Layer { get; set; }
    }

    public class MapInfoEventArgs : EventArgs
    {
        public MapInfo MapInfo { get; set; }
    }
}

namespace Mapsui.UI.Forms
{
    public enum PinType { Pin, Icon }

    public enum CalloutType { Custom }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public override string ToString() => $"{Latitude}, {Longitude}";
    }

    public struct Distance
    {
        Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMeters(double meters) => new Distance(meters);
    }

    /// <summary>Something drawn over the map (a circle); held, not drawn.</summary>
    public abstract class Drawable : BindableObject { }

    public class DrawableCollection : ObservableCollection<Drawable>
    {
        public void AddRange(System.Collections.Generic.IEnumerable<Drawable> items)
        {
            foreach (var item in items) Add(item);
        }
    }

    public class Circle : Drawable
    {
        public Position Center { get; set; }
        public Distance Radius { get; set; }
        public double Quality { get; set; }
        public Color FillColor { get; set; }
    }

    /// <summary>Only drawn: a pin's callout holds what it would show.</summary>
    public class Callout : BindableObject
    {
        public int Content { get; set; }
        public CalloutType Type { get; set; }
        public Point Anchor { get; set; }
        public double RectRadius { get; set; }
        public double ArrowHeight { get; set; }
        public ArrowAlignment ArrowAlignment { get; set; }
        public double ArrowPosition { get; set; }
        public double StrokeWidth { get; set; }
        public Thickness Padding { get; set; }
        public Color BackgroundColor { get; set; }
        public Color Color { get; set; }
        /// <summary>Whether the callout is shown (ShowCallout / HideCallout).</summary>
        public bool IsVisible { get; internal set; }
    }

    public class Pin : BindableObject
    {
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public PinType Type { get; set; }
        public Color Color { get; set; }
        public byte[] Icon { get; set; }
        public float Scale { get; set; } = 1;
        /// <summary>The pin's height in pixels at scale 1.</summary>
        public double Height { get; } = 32;
        public Callout Callout { get; } = new Callout();

        public void ShowCallout() => Callout.IsVisible = true;
        public void HideCallout() => Callout.IsVisible = false;
    }

    public class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin) => Pin = pin;

        public Pin Pin { get; }
    }

    /// <summary>Moves the view: holds the center and resolution it went to.</summary>
    public class Navigator
    {
        public Geometries.Point Center { get; private set; }
        public double Resolution { get; private set; }

        public void NavigateTo(Geometries.Point center, double resolution)
        {
            Center = center;
            Resolution = resolution;
        }

        public void NavigateTo(Geometries.Point center) => Center = center;

        public void NavigateTo(Geometries.Point center, double resolution, long duration) => NavigateTo(center, resolution);
    }

    public class MyLocationLayer
    {
        public bool Enabled { get; set; }
        public Position MyLocation { get; private set; }

        public void UpdateMyLocation(Position newLocation, bool animated = false) => MyLocation = newLocation;
    }

    public class MapView : View
    {
        public static readonly BindableProperty MyLocationEnabledProperty =
            BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(MapView), false);
        public static readonly BindableProperty IsMyLocationButtonVisibleProperty =
            BindableProperty.Create(nameof(IsMyLocationButtonVisible), typeof(bool), typeof(MapView), true);

        public bool MyLocationEnabled
        {
            get => (bool)GetValue(MyLocationEnabledProperty);
            set => SetValue(MyLocationEnabledProperty, value);
        }

        public bool IsMyLocationButtonVisible
        {
            get => (bool)GetValue(IsMyLocationButtonVisibleProperty);
            set => SetValue(IsMyLocationButtonVisibleProperty, value);
        }

        public Map Map { get; } = new Map();
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public DrawableCollection Drawables { get; } = new DrawableCollection();
        public Navigator Navigator { get; } = new Navigator();
        public MyLocationLayer MyLocationLayer { get; } = new MyLocationLayer();

        public event EventHandler<PinClickedEventArgs> PinClicked;

        /// <summary>The user taps a pin of this view.</summary>
        public void ClickPin(Pin pin)
        {
            if (!Pins.Contains(pin)) throw new ArgumentException("The pin is not on this map.", nameof(pin));
            PinClicked?.Invoke(this, new PinClickedEventArgs(pin));
        }
    }
}
