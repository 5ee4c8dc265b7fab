/*
 * Holds a card's look as bindable properties on top of a plain Grid, so styles and bindings can
 * set them. The defaults draw nothing extra: corner radius 0, transparent border and shadow,
 * border width 1 and zero shadow offsets. No property has a change callback, so setting one
 * changes no other property of the Grid.
 */
using Xamarin.Forms;

namespace ObveRia.Controls
{
    /// <summary>
    /// A Grid drawn as a card with rounded corners, a border and a shadow. The look is held in
    /// plain bindable properties; the children are laid out as in a Grid.
    /// </summary>
    public class RoundedCornerView : Grid
    {
        /// <summary>
        /// The default 0 leaves square corners.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(RoundedCornerView), 0d);

        /// <summary>
        /// Which corners are rounded, e.g. "TopLeft, TopRight"; empty means all four.
        /// </summary>
        public static readonly BindableProperty RoundedCornersProperty =
            BindableProperty.Create(nameof(RoundedCorners), typeof(string), typeof(RoundedCornerView), null);

        /// <summary>
        /// The default is transparent, so the default width of 1 shows no border until a colour is
        /// set.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RoundedCornerView), Color.Transparent);

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(RoundedCornerView), 1d);

        /// <summary>
        /// The default transparent colour shows no shadow, whatever the offsets are.
        /// </summary>
        public static readonly BindableProperty ShadowColorProperty =
            BindableProperty.Create(nameof(ShadowColor), typeof(Color), typeof(RoundedCornerView), Color.Transparent);

        /// <summary>
        /// Both offsets default to 0; each is a double taken as set, with no range check.
        /// </summary>
        public static readonly BindableProperty HorizontalShadowOffsetProperty =
            BindableProperty.Create(nameof(HorizontalShadowOffset), typeof(double), typeof(RoundedCornerView), 0d);

        public static readonly BindableProperty VerticalShadowOffsetProperty =
            BindableProperty.Create(nameof(VerticalShadowOffset), typeof(double), typeof(RoundedCornerView), 0d);

        /// <summary>
        /// Each wrapper reads and writes the bindable store, so a value from a style or binding is
        /// what the getter returns.
        /// </summary>
        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public string RoundedCorners
        {
            get => (string)GetValue(RoundedCornersProperty);
            set => SetValue(RoundedCornersProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Color ShadowColor
        {
            get => (Color)GetValue(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }

        public double HorizontalShadowOffset
        {
            get => (double)GetValue(HorizontalShadowOffsetProperty);
            set => SetValue(HorizontalShadowOffsetProperty, value);
        }

        public double VerticalShadowOffset
        {
            get => (double)GetValue(VerticalShadowOffsetProperty);
            set => SetValue(VerticalShadowOffsetProperty, value);
        }
    }
}
