// Stand-in for Android.Graphics, Android.Graphics.Drawables, Android.Content.Res and
// Android.Media's image helpers: bitmaps are decoded, scaled and encoded for real through
// SkiaSharp; app resources are the files under the head's Resources/ folder (copied beside the
// program), found by the id the app's Resource class gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Mirrors Android's bitmap, colour, drawable, resource and thumbnail classes on SkiaSharp.
    /// BitmapFactory options feed a bounds check and a power-of-two downsample. Resources turns an
    /// id into a kind and name by reading the int fields of the app's Resource class. A matching
    /// file under a Resources folder is then decoded into a BitmapDrawable.
    /// </summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap Pixels;
        internal Bitmap(SKBitmap pixels) { Pixels = pixels; }

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKFilterQuality.Medium : SKFilterQuality.None));

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Pixels))
            using (var data = image.Encode(format.Format, quality))
            {
                if (data == null) return false;
                data.SaveTo(stream);
                return true;
            }
        }

        /// <summary>
        /// Only Jpeg exists here, whereas Android also offers Png and Webp.
        /// </summary>
        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat format) { Format = format; }
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
        }

        public sealed class Config : Java.Lang.Object
        {
            Config() { }
            public static Config Rgb565 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        public sealed class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            /// <summary>
            /// InPreferredConfig, InScaled and InDither have no effect in this stub: Decode ignores
            /// them. Android, by contrast, decodes to a 16-bit bitmap for Rgb565 and scales
            /// resources by density.
            /// </summary>
            public Bitmap.Config InPreferredConfig { get; set; }
            public bool InScaled { get; set; }
            public bool InDither { get; set; }
            public int OutWidth { get; private set; }
            public int OutHeight { get; private set; }

            internal Bitmap Decode(byte[] bytes)
            {
                using (var codec = SKCodec.Create(new SKMemoryStream(bytes)))
                {
                    if (codec == null) { OutWidth = OutHeight = -1; return null; }
                    OutWidth = codec.Info.Width;
                    OutHeight = codec.Info.Height;
                }
                if (InJustDecodeBounds) return null;
                var bitmap = SKBitmap.Decode(bytes);
                // The decoder takes the largest power of two not above InSampleSize.
                int sample = 1;
                while (sample * 2 <= InSampleSize) sample *= 2;
                if (sample > 1)
                    bitmap = bitmap.Resize(new SKImageInfo(Math.Max(1, bitmap.Width / sample), Math.Max(1, bitmap.Height / sample)), SKFilterQuality.Low);
                OutWidth = bitmap.Width;
                OutHeight = bitmap.Height;
                return new Bitmap(bitmap);
            }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, new Options());

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) =>
            opts.Decode(data.Skip(offset).Take(length).ToArray());

        public static Bitmap DecodeFile(string pathName, Options opts) =>
            File.Exists(pathName) ? opts.Decode(File.ReadAllBytes(pathName)) : null;

        public static Bitmap DecodeResource(Android.Content.Res.Resources res, int id)
        {
            var file = Android.Content.Res.Resources.FindFile(id);
            return file == null ? null : DecodeFile(file, new Options());
        }
    }

    public struct Color
    {
        public readonly int Argb;
        public Color(int argb) { Argb = argb; }

        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue);

        /// <summary>
        /// Unlike Android, which also accepts colour names such as red and requires the leading #,
        /// this stub reads only hex digits with or without #. A name makes Convert.ToUInt32 throw
        /// FormatException.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            var value = Convert.ToUInt32(hex, 16);
            if (hex.Length == 6) value |= 0xFF000000;
            else if (hex.Length != 8) throw new ArgumentException("Unknown color");
            return new Color(unchecked((int)value));
        }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public override string ToString() => "#" + Argb.ToString("X8");
    }

    public sealed class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public Android.Views.GravityFlags Gravity { get; set; }
    }

    public class ShapeDrawable : Drawable
    {
        public Paint Paint { get; } = new Paint();
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;
        public LayerDrawable(Drawable[] layers) { this.layers = layers; }
        /// <summary>
        /// The insets are dropped and only the index is checked, while Android stores them and
        /// draws the layer inset by them.
        /// </summary>
        public void SetLayerInset(int index, int l, int t, int r, int b) { _ = layers[index]; }
    }
}

namespace Android.Content.Res
{
    using Android.Graphics;
    using Android.Graphics.Drawables;

    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public Drawable GetDrawable(int id)
        {
            var bitmap = BitmapFactory.DecodeResource(this, id);
            if (bitmap == null && FindName(id) == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            // An id that is known but has no decodable file gives an empty Drawable, where Android
            // would inflate the resource, such as an XML drawable.
            return bitmap == null ? new Drawable() : new BitmapDrawable(this, bitmap);
        }

        public sealed class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        static Dictionary<int, (string kind, string name)> ids;

        /// <summary>The kind (drawable, layout, raw, ...) and name of an app resource id.</summary>
        internal static (string kind, string name)? FindName(int id)
        {
            if (ids == null)
            {
                var map = new Dictionary<int, (string, string)>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var designer = asm.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
                    var type = designer == null ? null : asm.GetType(designer.FullName);
                    if (type == null) continue;
                    foreach (var nested in type.GetNestedTypes())
                        foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            map[(int)f.GetValue(null)] = (nested.Name == "Animation" ? "anim" : nested.Name.ToLowerInvariant(), f.Name);
                }
                ids = map;
            }
            return ids.TryGetValue(id, out var found) ? found : ((string, string)?)null;
        }

        /// <summary>The id of a resource of that kind by its name, as GetIdentifier answers (0 when none).</summary>
        internal static int FindId(string kind, string name)
        {
            FindName(0);
            return ids.Where(kv => kv.Value.kind == kind && string.Equals(kv.Value.name, name, StringComparison.OrdinalIgnoreCase)).Select(kv => kv.Key).FirstOrDefault();
        }

        /// <summary>The file of an app resource: Resources/&lt;kind&gt;[-qualifier]/&lt;name&gt;.* beside the program.</summary>
        internal static string FindFile(int id)
        {
            var found = FindName(id);
            var root = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (found == null || !Directory.Exists(root)) return null;
            var (kind, name) = found.Value;
            // The first folder in directory order whose name is the kind, with or without a
            // qualifier, wins; Android picks the qualifier that best fits the device
            // configuration.
            return Directory.GetDirectories(root)
                .Where(d => Path.GetFileName(d) == kind || Path.GetFileName(d).StartsWith(kind + "-"))
                .SelectMany(Directory.GetFiles)
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace Android.Media
{
    using Android.Graphics;
    using SkiaSharp;

    public static class ThumbnailUtils
    {
        /// <summary>MiniKind: the image scaled to fit 512x384, keeping its aspect ratio; null when it cannot be read.</summary>
        public static Bitmap CreateImageThumbnail(string filePath, Android.Provider.ThumbnailKind kind)
        {
            var bitmap = BitmapFactory.DecodeFile(filePath, new BitmapFactory.Options());
            // The kind is ignored: every call fits 512x384, where Android gives 96x96 for
            // MicroKind.
            return bitmap == null ? null : Fit(bitmap, 512, 384);
        }

        /// <summary>The image scaled to fit the size, keeping its aspect ratio; throws when it cannot be read.</summary>
        public static Bitmap CreateImageThumbnail(Java.IO.File file, Android.Util.Size size, Android.OS.CancellationSignal signal)
        {
            var bitmap = BitmapFactory.DecodeFile(file.AbsolutePath, new BitmapFactory.Options());
            if (bitmap == null) throw new IOException("Failed to create thumbnail for " + file.AbsolutePath);
            return Fit(bitmap, size.Width, size.Height);
        }

        static Bitmap Fit(Bitmap bitmap, int width, int height)
        {
            double scale = Math.Min(1.0, Math.Min((double)width / bitmap.Width, (double)height / bitmap.Height));
            if (scale >= 1.0) return bitmap;
            return Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)), true);
        }
    }

    /// <summary>No face finder is at hand here: it finds no face.</summary>
    public sealed class FaceDetector : Java.Lang.Object
    {
        public FaceDetector(int width, int height, int maxFaces) { }
        public int FindFaces(Bitmap bitmap, Face[] faces) => 0;
        public sealed class Face : Java.Lang.Object { }
    }

    public sealed class AudioAttributes : Java.Lang.Object
    {
        public AudioUsageKind Usage { get; private set; }
        public AudioContentType ContentType { get; private set; }

        public sealed class Builder : Java.Lang.Object
        {
            readonly AudioAttributes attributes = new AudioAttributes();
            public Builder SetUsage(AudioUsageKind usage) { attributes.Usage = usage; return this; }
            public Builder SetContentType(AudioContentType contentType) { attributes.ContentType = contentType; return this; }
            public AudioAttributes Build() => attributes;
        }
    }

    public enum AudioUsageKind { Notification = 5 }
    public enum AudioContentType { Music = 2 }
}
