// Stand-in for Xam.Plugin.Media: the phone has a camera and a gallery; the photo the user takes or
// picks is the next file path in HostUser.UserAnswers, and nothing queued means the user backed
// out (null). A taken photo is scaled and saved as JPEG as the options ask (SkiaSharp), as the
// plugin does with the camera's file.
using System;
using System.IO;
using System.Threading.Tasks;
using HostUser;
using Plugin.Media.Abstractions;
using SkiaSharp;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new Media();
    }

    class Media : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var photo = Answer("camera");
            if (photo != null && options != null) Resize(photo.Path, options);
            return Task.FromResult(photo);
        }

        /// <summary>PhotoSize.MaxWidthHeight scales the longer side down to MaxWidthHeight; the
        /// photo is written again as JPEG at CompressionQuality unless nothing changes.</summary>
        static void Resize(string path, StoreCameraMediaOptions options)
        {
            using (var original = SKBitmap.Decode(path))
            {
                if (original == null) return;
                var percent = 1.0;
                var longer = Math.Max(original.Width, original.Height);
                if (options.PhotoSize == PhotoSize.MaxWidthHeight && options.MaxWidthHeight is int max && longer > max) percent = (double)max / longer;
                if (percent >= 1 && options.CompressionQuality >= 100) return;
                var size = new SKImageInfo((int)(original.Width * percent), (int)(original.Height * percent));
                using (var scaled = percent < 1 ? original.Resize(size, SKFilterQuality.High) : original.Copy())
                using (var image = SKImage.FromBitmap(scaled))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, Math.Max(0, Math.Min(100, options.CompressionQuality))))
                    File.WriteAllBytes(path, data.ToArray());
            }
        }

        public Task<MediaFile> PickPhotoAsync() => Task.FromResult(Answer("gallery"));

        public void InvokeGalleryRefresh()
        {
        }

        static MediaFile Answer(string what)
        {
            var path = UserAnswers.Take<string>();
            HostLog.Write(what, path ?? "cancelled");
            return path == null ? null : new MediaFile(path);
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync();
        void InvokeGalleryRefresh();
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool? AllowCropping { get; set; }
        public bool SaveToAlbum { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int? MaxWidthHeight { get; set; }
        public int CompressionQuality { get; set; } = 100;
        public CameraDevice DefaultCamera { get; set; }
    }

    public enum PhotoSize
    {
        Custom,
        MaxWidthHeight
    }

    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class MediaFile
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}
