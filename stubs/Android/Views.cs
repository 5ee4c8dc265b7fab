// Stand-in for Android.Views, Android.Widget and Android.Locations: views hold what is set on
// them (nothing is drawn), layouts are inflated from the app's layout XML, toasts are written to
// stdout, and the device's place is the one in env OBVERIA_LOCATION ("lat,lon").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.App.Application.Context.Resources;
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public Drawable Background { get; set; }
        public Color BackgroundColor { get; private set; }
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        /// Only BackgroundColor changes in this stub; Android's SetBackgroundColor also replaces or
        /// recolours the Background drawable.
        /// </summary>
        public void SetBackgroundColor(Color color) => BackgroundColor = color;

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => Find(id) as T;

        internal virtual View Find(int id) => Id == id ? this : null;

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public void AddView(View child) => children.Add(child);
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            var decor = new ViewGroup(context);
            decor.AddView(new ViewGroup(context) { Id = Android.Resource.Id.Content });
            DecorView = decor;
        }

        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams();
        public WindowManagerFlags Flags { get; private set; }
        public Color StatusBarColor { get; private set; }
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public sealed class WindowManagerLayoutParams : Java.Lang.Object
    {
        public LayoutInDisplayCutoutMode LayoutInDisplayCutoutMode { get; set; }
    }

    public enum LayoutInDisplayCutoutMode { ShortEdges = 1 }

    [Flags]
    public enum SystemUiFlags { HideNavigation = 2, Fullscreen = 4, LayoutHideNavigation = 0x200, Immersive = 0x800, ImmersiveSticky = 0x1000 }

    [Flags]
    public enum StatusBarVisibility { Visible = 0 }

    [Flags]
    public enum WindowManagerFlags : uint { TranslucentStatus = 0x04000000, DrawsSystemBarBackgrounds = 0x80000000 }

    public enum Keycode { Back = 4 }

    public class InputEvent : Java.Lang.Object { }
    public sealed class KeyEvent : InputEvent { }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

    public sealed class MotionEvent : InputEvent
    {
        public MotionEvent(MotionEventActions action) { Action = action; }
        public MotionEventActions Action { get; }
    }

    [Flags]
    public enum GravityFlags { Right = 5 }

    public enum TextAlignment { Center = 4 }

    /// <summary>Builds the views of one of the app's layout files: TextView, ImageView and groups, with their ids.</summary>
    public sealed class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }

        /// <summary>
        /// Returns the inflated view even when root is given, unlike Android, whose two-argument
        /// Inflate attaches the view to root and returns root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var file = Android.Content.Res.Resources.FindFile(resource);
            if (file == null) throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            var view = Build(XDocument.Load(file).Root);
            root?.AddView(view);
            return view;
        }

        View Build(XElement element)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            View view;
            switch (element.Name.LocalName)
            {
                case "TextView": view = new Android.Widget.TextView(context) { Text = (string)element.Attribute(android + "text") }; break;
                case "ImageView": view = new Android.Widget.ImageView(context); break;
                // Any other element, including widgets such as Button, becomes a plain ViewGroup
                // holding its children in this stub, unlike Android, which creates the class the
                // element names.
                default:
                    var group = new ViewGroup(context);
                    foreach (var child in element.Elements()) group.AddView(Build(child));
                    view = group;
                    break;
            }
            var id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = Android.Content.Res.Resources.FindId("id", id.Substring(id.IndexOf('/') + 1));
            return view;
        }
    }
}

namespace Android.Views.InputMethods
{
    public sealed class InputMethodManager : Java.Lang.Object { }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public float TextSize { get; set; } = 14;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Bitmap Bitmap { get; private set; }
        public void SetImageBitmap(Bitmap bm) => Bitmap = bm;
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public sealed class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => HostUser.HostLog.Write("toast", text);
    }
}

namespace Android.Locations
{
    using Android.OS;

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>The device's place: env OBVERIA_LOCATION "lat,lon"; null (no fix) when it is not set.</summary>
        internal static Location Here(string provider)
        {
            var text = System.Environment.GetEnvironmentVariable("OBVERIA_LOCATION");
            var parts = text?.Split(',');
            if (parts == null || parts.Length != 2) return null;
            return new Location(provider)
            {
                Latitude = double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
            };
        }
    }

    public interface ILocationListener : Android.Runtime.IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    /// <summary>GPS and network location are on; a listener gets the device's place on the main looper.</summary>
    public sealed class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";

        /// <summary>
        /// The three named providers always count as enabled here, unlike Android, where this
        /// depends on the device's location settings.
        /// </summary>
        public bool IsProviderEnabled(string provider) => provider == GpsProvider || provider == NetworkProvider || provider == PassiveProvider;

        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            var here = Location.Here(provider);
            // Delivers at most one fix, once, and ignores minTimeMs and minDistanceM, unlike
            // Android, which keeps sending updates until the listener is removed.
            if (here != null) Looper.MainLooper.Post(() => listener.OnLocationChanged(here));
        }
    }
}
