// Stand-in for Telerik UI for Xamarin, assembly Telerik.XamarinForms.ImageEditor: the image editor
// and its toolbar. Written from the app's callers. The editor loads the image its Source names (a
// file, a stream or a URI) and keeps the bytes; SaveAsync encodes that image (SkiaSharp) in the
// format and quality asked and writes it to the app's stream. Nothing is drawn and no edit is
// made: the toolbar and its items only hold their settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.ImageEditor
{
    public enum ImageFormat { Jpeg }

    public class RadImageEditor : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(RadImageEditor),
            propertyChanged: (b, o, n) => ((RadImageEditor)b).image = n == null ? null : LoadAsync((ImageSource)n));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(RadImageEditor), default(Thickness));

        Task<byte[]> image;

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        /// <summary>Writes the loaded image to the stream; quality runs from 0 to 1.</summary>
        public async Task SaveAsync(Stream outputStream, ImageFormat imageFormat, double quality)
        {
            if (image == null)
                throw new InvalidOperationException("The image editor has no image.");
            using (var bitmap = SKBitmap.Decode(await image) ?? throw new InvalidDataException("The image editor's source is not an image."))
            using (var skImage = SKImage.FromBitmap(bitmap))
            using (var data = skImage.Encode(SKEncodedImageFormat.Jpeg, (int)Math.Round(Math.Max(0, Math.Min(1, quality)) * 100)))
                data.SaveTo(outputStream);
        }

        static async Task<byte[]> LoadAsync(ImageSource source)
        {
            if (source is FileImageSource file)
                return File.ReadAllBytes(file.File);
            if (!(source is IStreamImageSource streamSource))
                throw new NotSupportedException("The image editor cannot load a " + source.GetType().Name + ".");
            using (var stream = await streamSource.GetStreamAsync(CancellationToken.None))
            using (var copy = new MemoryStream())
            {
                await stream.CopyToAsync(copy);
                return copy.ToArray();
            }
        }
    }

    [ContentProperty(nameof(Items))]
    public class RadImageEditorToolbar : View
    {
        public static readonly BindableProperty ImageEditorProperty = BindableProperty.Create(nameof(ImageEditor), typeof(RadImageEditor), typeof(RadImageEditorToolbar));
        public static readonly BindableProperty AutoGenerateItemsProperty = BindableProperty.Create(nameof(AutoGenerateItems), typeof(bool), typeof(RadImageEditorToolbar), true);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(RadImageEditorToolbar), default(Thickness));

        public RadImageEditor ImageEditor { get => (RadImageEditor)GetValue(ImageEditorProperty); set => SetValue(ImageEditorProperty, value); }
        public bool AutoGenerateItems { get => (bool)GetValue(AutoGenerateItemsProperty); set => SetValue(AutoGenerateItemsProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IList<ImageEditorToolbarItem> Items { get; } = new List<ImageEditorToolbarItem>();
    }

    public abstract class ImageEditorToolbarItem : View { }

    /// <summary>The crop item; its Items are the items the toolbar shows while cropping.</summary>
    [ContentProperty(nameof(Items))]
    public class CropToolbarItem : ImageEditorToolbarItem
    {
        public IList<CropDefinition> CropDefinitions { get; } = new List<CropDefinition>();
        public IList<ImageEditorToolbarItem> Items { get; } = new List<ImageEditorToolbarItem>();
    }

    public class CropDefinition : BindableObject
    {
        public string AspectRatio { get; set; }
        public string Text { get; set; }
        public RadEllipseGeometry Geometry { get; set; }
    }

    public class RotateLeftToolbarItem : ImageEditorToolbarItem { }

    public class RotateRightToolbarItem : ImageEditorToolbarItem { }

    public class FlipHorizontalToolbarItem : ImageEditorToolbarItem { }
}

// A namespace the app imports without using anything from it.
namespace Telerik.XamarinForms.ImageEditorInternal { internal static class NamespaceStandIn { } }
