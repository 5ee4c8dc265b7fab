// Stand-in for Plugin.CrossPlatformTintedImage (TintedImage), written from the app's callers.
// Nothing is drawn: the tint holds its value. TintedImageRenderer.Init (Android) is in
// TintedImageRenderer.cs.
using Xamarin.Forms;

namespace Plugin.CrossPlatformTintedImage.Abstractions
{
    public class TintedImage : Image
    {
        public static readonly BindableProperty TintColorProperty =
            BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(TintedImage), Color.Transparent);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
