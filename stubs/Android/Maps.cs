// Stand-in for Google Maps on Android (Android.Gms.Maps, .Model) and Xamarin.Forms.Maps.Android
// (FormsMaps.Init, MapRenderer): the map keeps its markers and circles (nothing is drawn); a
// marker's info window is built through the map's adapter and written to stdout.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;

namespace Android.Gms.Maps
{
    /// <summary>
    /// Keeps a GoogleMap's markers and circles in lists. MapView hands its one map to a ready
    /// callback through the main looper, and markers remove themselves through their map.
    /// ShowInfoWindow asks the adapter for a window, falls back to its contents, then logs.
    /// </summary>
    public interface IOnMapReadyCallback : Android.Runtime.IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class MapView : Android.Views.ViewGroup
    {
        readonly GoogleMap map = new GoogleMap();
        public MapView(Context context) : base(context) { }
        public void GetMapAsync(IOnMapReadyCallback callback) => Looper.MainLooper.Post(() => callback.OnMapReady(map));
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> markers = new List<Marker>();
        readonly List<CircleOptions> circles = new List<CircleOptions>();
        IInfoWindowAdapter adapter;

        public interface IInfoWindowAdapter : Android.Runtime.IJavaObject
        {
            Android.Views.View GetInfoContents(Marker marker);
            Android.Views.View GetInfoWindow(Marker marker);
        }

        public sealed class MarkerClickEventArgs : EventArgs
        {
            internal MarkerClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
            public bool Handled { get; set; } = true;
        }

        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        public IReadOnlyList<Marker> Markers => markers;
        public IReadOnlyList<CircleOptions> Circles => circles;
        public string Style { get; private set; }

        public void Clear() { markers.Clear(); circles.Clear(); }
        /// <summary>
        /// Any non-null style counts as applied: its JSON is never parsed, while Android returns
        /// false for a style it cannot parse.
        /// </summary>
        public bool SetMapStyle(MapStyleOptions style) { Style = style?.Json; return style != null; }
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => this.adapter = adapter;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            markers.Add(marker);
            return marker;
        }

        public Circle AddCircle(CircleOptions options) { circles.Add(options); return new Circle(); }

        /// <summary>The user taps a marker.</summary>
        public void TapMarker(Marker marker) => MarkerClick?.Invoke(this, new MarkerClickEventArgs(marker));

        internal void ShowInfoWindow(Marker marker)
        {
            var view = adapter?.GetInfoWindow(marker) ?? adapter?.GetInfoContents(marker);
            HostUser.HostLog.Write("map", $"info window: {marker.Title} - {marker.Snippet}" + (view == null ? "" : " (custom)"));
        }

        internal void Remove(Marker marker) => markers.Remove(marker);
    }
}

namespace Android.Gms.Maps.Model
{
    public sealed class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor(resourceId);
    }

    public sealed class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Position;
        internal string Title, Snippet;
        internal BitmapDescriptor Icon;
        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public sealed class Marker : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;
        internal Marker(Android.Gms.Maps.GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            Position = options.Position;
            Title = options.Title;
            Snippet = options.Snippet;
            Icon = options.Icon;
        }

        public LatLng Position { get; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; }
        public bool Visible { get; set; } = true;
        public void Remove() => map.Remove(this);
        public void ShowInfoWindow() => map.ShowInfoWindow(this);
    }

    public sealed class CircleOptions : Java.Lang.Object
    {
        public LatLng Center { get; private set; }
        public double Radius { get; private set; }
        public int FillColor { get; private set; }
        public int StrokeColor { get; private set; }
        public float StrokeWidth { get; private set; }
        public CircleOptions InvokeCenter(LatLng center) { Center = center; return this; }
        public CircleOptions InvokeRadius(double radius) { Radius = radius; return this; }
        public CircleOptions InvokeFillColor(int color) { FillColor = color; return this; }
        public CircleOptions InvokeStrokeColor(int color) { StrokeColor = color; return this; }
        public CircleOptions InvokeStrokeWidth(float width) { StrokeWidth = width; return this; }
    }

    public sealed class Circle : Java.Lang.Object { }

    public sealed class MapStyleOptions : Java.Lang.Object
    {
        MapStyleOptions(string json) { Json = json; }
        public string Json { get; }

        /// <summary>The style JSON in the app's raw resource.</summary>
        public static MapStyleOptions LoadRawResourceStyle(Context context, int resourceId)
        {
            var file = Android.Content.Res.Resources.FindFile(resourceId);
            if (file == null) throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resourceId.ToString("x"));
            return new MapStyleOptions(File.ReadAllText(file));
        }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(Android.App.Activity activity, Bundle bundle) => IsInitialized = true;
    }
}

namespace Xamarin.Forms.Maps.Android
{
    using Xamarin.Forms.Platform.Android;
    using global::Android.Gms.Maps;

    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use MapRenderer(Context) instead.")]
        public MapRenderer() : base(Forms.Context) { }

        public GoogleMap NativeMap { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            // The map is never requested here, so NativeMap stays null until GetMapAsync is called
            // with this renderer; Xamarin.Forms' MapRenderer requests it itself.
            if (e.NewElement != null && Control == null) SetNativeControl(new MapView(Context));
            base.OnElementChanged(e);
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap) => NativeMap = googleMap;
    }
}
