/*
 * A fixed 18 by 18 frame whose Text and BadgeColor bindable properties pass their changes on to
 * the inner label's text and the frame's background.
 */
using Xamarin.Forms;

namespace ObveRia.Views
{
    /// <summary>
    /// A small round badge in BadgeColor showing Text (the unread notification count).
    /// </summary>
    public class BadgeView : Frame
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), "0",
                propertyChanged: (b, o, n) => ((BadgeView)b).label.Text = (string)n);

        public static readonly BindableProperty BadgeColorProperty =
            BindableProperty.Create(nameof(BadgeColor), typeof(Color), typeof(BadgeView), Color.Red,
                propertyChanged: (b, o, n) => ((BadgeView)b).BackgroundColor = (Color)n);

        readonly Label label = new Label
        {
            Text = "0",
            FontSize = 10,
            TextColor = Color.White,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color BadgeColor
        {
            get => (Color)GetValue(BadgeColorProperty);
            set => SetValue(BadgeColorProperty, value);
        }

        public BadgeView()
        {
            Padding = 0;
            HasShadow = false;
            // A corner radius of half the 18-unit size makes the frame a circle.
            CornerRadius = 9;
            HeightRequest = 18;
            WidthRequest = 18;
            // The propertyChanged callbacks don't run for default values, so the constructor
            // applies the default red itself, just as the label's own "0" matches Text's default.
            BackgroundColor = BadgeColor;
            Content = label;
        }
    }
}
