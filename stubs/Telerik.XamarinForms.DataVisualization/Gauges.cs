// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.DataVisualization: the radial
// gauge with its axis, ranges and indicators. Written from the app's callers. Nothing is drawn:
// the parts hold their values, and the gauge passes its binding context on to them so their
// bindings (Value, From, To, Maximum) take the page's values.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataVisualization.Gauges
{
    /// <summary>
    /// The binding context reaches each part by three routes. An Axis or Ranges object gets the
    /// gauge's context as soon as it is assigned. An indicator gets it when it is added to
    /// Indicators. Every part present gets it again whenever the gauge's own context changes.
    /// GaugeRangesDefinition forwards its context only to the ranges it holds at that moment, so a
    /// range added later waits for the definition's next context change. Removing an indicator, or
    /// replacing Axis or Ranges, leaves the old part's context as it was.
    /// </summary>
    public enum GaugeBarIndicatorCap { Flat }

    public abstract class GaugeAxisBase : BindableObject
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(GaugeAxisBase), 0d);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(GaugeAxisBase), 100d);
        public static readonly BindableProperty ShowLabelsProperty = BindableProperty.Create(nameof(ShowLabels), typeof(bool), typeof(GaugeAxisBase), true);
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(GaugeAxisBase), 1d);

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public bool ShowLabels { get => (bool)GetValue(ShowLabelsProperty); set => SetValue(ShowLabelsProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    public class GaugeLinearAxis : GaugeAxisBase { }

    public abstract class GaugeRangeBase : BindableObject
    {
        public static readonly BindableProperty FromProperty = BindableProperty.Create(nameof(From), typeof(double), typeof(GaugeRangeBase), 0d);
        public static readonly BindableProperty ToProperty = BindableProperty.Create(nameof(To), typeof(double), typeof(GaugeRangeBase), 0d);

        public double From { get => (double)GetValue(FromProperty); set => SetValue(FromProperty, value); }
        public double To { get => (double)GetValue(ToProperty); set => SetValue(ToProperty, value); }
    }

    public class GaugeRange : GaugeRangeBase
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(GaugeRange), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    [ContentProperty(nameof(Ranges))]
    public class GaugeRangesDefinition : BindableObject
    {
        public double StartThickness { get; set; }
        public double EndThickness { get; set; }
        public double Offset { get; set; }
        public ObservableCollection<GaugeRange> Ranges { get; } = new ObservableCollection<GaugeRange>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var range in Ranges)
                SetInheritedBindingContext(range, BindingContext);
        }
    }

    public abstract class GaugeIndicatorBase : BindableObject
    {
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Color), typeof(GaugeIndicatorBase), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(double), typeof(GaugeIndicatorBase), 0d);

        public Color Fill { get => (Color)GetValue(FillProperty); set => SetValue(FillProperty, value); }
        public double Offset { get => (double)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }

    public abstract class GaugeSingleValueIndicatorBase : GaugeIndicatorBase
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(GaugeSingleValueIndicatorBase), 0d);

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }

    public class GaugeBarIndicator : GaugeSingleValueIndicatorBase
    {
        public static readonly BindableProperty StartCapProperty = BindableProperty.Create(nameof(StartCap), typeof(GaugeBarIndicatorCap), typeof(GaugeBarIndicator), GaugeBarIndicatorCap.Flat);
        public static readonly BindableProperty EndCapProperty = BindableProperty.Create(nameof(EndCap), typeof(GaugeBarIndicatorCap), typeof(GaugeBarIndicator), GaugeBarIndicatorCap.Flat);

        public GaugeBarIndicatorCap StartCap { get => (GaugeBarIndicatorCap)GetValue(StartCapProperty); set => SetValue(StartCapProperty, value); }
        public GaugeBarIndicatorCap EndCap { get => (GaugeBarIndicatorCap)GetValue(EndCapProperty); set => SetValue(EndCapProperty, value); }
    }

    public class GaugeRangeBarIndicator : GaugeIndicatorBase
    {
        public static readonly BindableProperty FromProperty = BindableProperty.Create(nameof(From), typeof(double), typeof(GaugeRangeBarIndicator), 0d);
        public static readonly BindableProperty ToProperty = BindableProperty.Create(nameof(To), typeof(double), typeof(GaugeRangeBarIndicator), 0d);
        public static readonly BindableProperty FromCapProperty = BindableProperty.Create(nameof(FromCap), typeof(GaugeBarIndicatorCap), typeof(GaugeRangeBarIndicator), GaugeBarIndicatorCap.Flat);
        public static readonly BindableProperty ToCapProperty = BindableProperty.Create(nameof(ToCap), typeof(GaugeBarIndicatorCap), typeof(GaugeRangeBarIndicator), GaugeBarIndicatorCap.Flat);

        public double From { get => (double)GetValue(FromProperty); set => SetValue(FromProperty, value); }
        public double To { get => (double)GetValue(ToProperty); set => SetValue(ToProperty, value); }
        public GaugeBarIndicatorCap FromCap { get => (GaugeBarIndicatorCap)GetValue(FromCapProperty); set => SetValue(FromCapProperty, value); }
        public GaugeBarIndicatorCap ToCap { get => (GaugeBarIndicatorCap)GetValue(ToCapProperty); set => SetValue(ToCapProperty, value); }
    }

    public abstract class RadGaugeBase : View
    {
        public static readonly BindableProperty AxisProperty = BindableProperty.Create(nameof(Axis), typeof(GaugeAxisBase), typeof(RadGaugeBase),
            propertyChanged: (b, o, n) => { if (n != null) SetInheritedBindingContext((BindableObject)n, b.BindingContext); });
        public static readonly BindableProperty RangesProperty = BindableProperty.Create(nameof(Ranges), typeof(GaugeRangesDefinition), typeof(RadGaugeBase),
            propertyChanged: (b, o, n) => { if (n != null) SetInheritedBindingContext((BindableObject)n, b.BindingContext); });

        protected RadGaugeBase()
        {
            Indicators.CollectionChanged += (s, e) =>
            {
                foreach (BindableObject indicator in e.NewItems ?? new BindableObject[0])
                    SetInheritedBindingContext(indicator, BindingContext);
            };
        }

        public GaugeAxisBase Axis { get => (GaugeAxisBase)GetValue(AxisProperty); set => SetValue(AxisProperty, value); }
        public GaugeRangesDefinition Ranges { get => (GaugeRangesDefinition)GetValue(RangesProperty); set => SetValue(RangesProperty, value); }
        public ObservableCollection<GaugeIndicatorBase> Indicators { get; } = new ObservableCollection<GaugeIndicatorBase>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var part in new BindableObject[] { Axis, Ranges })
                if (part != null)
                    SetInheritedBindingContext(part, BindingContext);
            foreach (var indicator in Indicators)
                SetInheritedBindingContext(indicator, BindingContext);
        }
    }

    public class RadRadialGauge : RadGaugeBase
    {
        public static readonly BindableProperty StartAngleProperty = BindableProperty.Create(nameof(StartAngle), typeof(double), typeof(RadRadialGauge), 0d);
        public static readonly BindableProperty SweepAngleProperty = BindableProperty.Create(nameof(SweepAngle), typeof(double), typeof(RadRadialGauge), 360d);

        public double StartAngle { get => (double)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
        public double SweepAngle { get => (double)GetValue(SweepAngleProperty); set => SetValue(SweepAngleProperty, value); }
    }
}

// Namespaces the app imports without using anything from them.
namespace Telerik.XamarinForms.DataVisualization { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataVisualization.Chart { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataVisualization.Charts { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.DataVisualization.Palettes { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.Chart { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.ChartView { internal static class NamespaceStandIn { } }
namespace Telerik.Barcode { internal static class NamespaceStandIn { } }
namespace Telerik.XamarinForms.BarcodeRenderer { internal static class NamespaceStandIn { } }
