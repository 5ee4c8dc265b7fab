// Stand-in for Xam.Plugin.Media: the phone has a camera and a gallery; the photo the user takes or
// picks is the next file path in HostUser.UserAnswers, and nothing queued means the user backed
// out (null).
using System.IO;
using System.Threading.Tasks;
using HostUser;
using Plugin.Media.Abstractions;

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

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(Answer("camera"));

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
        public int CompressionQuality { get; set; }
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
