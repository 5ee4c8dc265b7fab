// Stand-in for FFImageLoading.Forms (CachedImage, ImageSourceConverter), written from the app's
// callers. Nothing is drawn or cached: the image properties hold their values.
// FFImageLoading.Forms.Platform.CachedImageRenderer (Android) is in CachedImageRenderer.cs.
using System;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty DownsampleHeightProperty =
            BindableProperty.Create(nameof(DownsampleHeight), typeof(double), typeof(CachedImage), 0d);
        public static readonly BindableProperty DownsampleWidthProperty =
            BindableProperty.Create(nameof(DownsampleWidth), typeof(double), typeof(CachedImage), 0d);

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public Aspect Aspect
        {
            get => (Aspect)GetValue(AspectProperty);
            set => SetValue(AspectProperty, value);
        }

        public double DownsampleHeight
        {
            get => (double)GetValue(DownsampleHeightProperty);
            set => SetValue(DownsampleHeightProperty, value);
        }

        public double DownsampleWidth
        {
            get => (double)GetValue(DownsampleWidthProperty);
            set => SetValue(DownsampleWidthProperty, value);
        }
    }

    /// <summary>A file name or an http(s) address to an ImageSource.</summary>
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            return Uri.TryCreate(value, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https")
                ? ImageSource.FromUri(uri)
                : ImageSource.FromFile(value);
        }
    }
}

// Stand-in: namespaces of the FFImageLoading core that the app imports; nothing in them is called.
namespace FFImageLoading.Cache { internal static class NamespaceMarker { } }
namespace FFImageLoading.Helpers { internal static class NamespaceMarker { } }
namespace FFImageLoading.Work { internal static class NamespaceMarker { } }
