// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.Common: the shared enums,
// the ellipse geometry the image editor's crop uses, and the value-changed event args. Written
// from the app's callers; nothing is drawn.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common
{
    public enum DisplayMode { Hide, Show }

    public enum LoadOnDemandMode { Automatic, Manual }

    public enum Orientation { Horizontal, Vertical }

    /// <summary>An ellipse in relative coordinates (0..1 of the cropped area).</summary>
    public class RadEllipseGeometry : BindableObject
    {
        public static readonly BindableProperty CenterProperty = BindableProperty.Create(nameof(Center), typeof(Point), typeof(RadEllipseGeometry), default(Point));
        public static readonly BindableProperty RadiusProperty = BindableProperty.Create(nameof(Radius), typeof(Size), typeof(RadEllipseGeometry), default(Size));

        public Point Center { get => (Point)GetValue(CenterProperty); set => SetValue(CenterProperty, value); }

        [TypeConverter(typeof(SizeTypeConverter))]
        public Size Radius { get => (Size)GetValue(RadiusProperty); set => SetValue(RadiusProperty, value); }
    }

    /// <summary>A control's value moved from one value (and item index) to another.</summary>
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T newValue, int oldItemIndex = -1, int newItemIndex = -1)
        {
            NewValue = newValue;
            OldItemIndex = oldItemIndex;
            NewItemIndex = newItemIndex;
        }

        public T NewValue { get; }
        public int OldItemIndex { get; }
        public int NewItemIndex { get; }
    }
}

namespace Telerik.XamarinForms.Common.Data { internal static class NamespaceStandIn { } }
