// Stand-in for Xamarin.CommunityToolkit (CameraView, LocalizationResourceManager, StatusBarEffect),
// written from the app's callers, with its XAML namespace URL. There is no camera: the camera
// reports itself available once it is on screen, and a shutter takes the picture the user gives
// (a byte[] or an image file's path queued in HostUser.UserAnswers; none queued = no picture is
// taken). Nothing is drawn.
using System;
using System.IO;
using HostUser;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum CameraCaptureMode { Photo }
    public enum CameraOptions { Back }
    public enum CameraFlashMode { Off }

    public class MediaCapturedEventArgs : EventArgs
    {
        public MediaCapturedEventArgs(ImageSource image = null, byte[] imageData = null)
        {
            Image = image;
            ImageData = imageData;
        }

        public ImageSource Image { get; }
        public byte[] ImageData { get; }
    }

    public class CameraView : View
    {
        public static readonly BindableProperty CaptureModeProperty =
            BindableProperty.Create(nameof(CaptureMode), typeof(CameraCaptureMode), typeof(CameraView), CameraCaptureMode.Photo);
        public static readonly BindableProperty CameraOptionsProperty =
            BindableProperty.Create(nameof(CameraOptions), typeof(CameraOptions), typeof(CameraView), CameraOptions.Back);
        public static readonly BindableProperty FlashModeProperty =
            BindableProperty.Create(nameof(FlashMode), typeof(CameraFlashMode), typeof(CameraView), CameraFlashMode.Off);

        public CameraCaptureMode CaptureMode
        {
            get => (CameraCaptureMode)GetValue(CaptureModeProperty);
            set => SetValue(CaptureModeProperty, value);
        }

        public CameraOptions CameraOptions
        {
            get => (CameraOptions)GetValue(CameraOptionsProperty);
            set => SetValue(CameraOptionsProperty, value);
        }

        public CameraFlashMode FlashMode
        {
            get => (CameraFlashMode)GetValue(FlashModeProperty);
            set => SetValue(FlashModeProperty, value);
        }

        public event EventHandler<MediaCapturedEventArgs> MediaCaptured;
        public event EventHandler<bool> OnAvailable;

        /// <summary>Takes a picture: the next answer queued by the user (the image's bytes, or the
        /// image file), or nothing when the user gives none.</summary>
        public void Shutter()
        {
            var answer = UserAnswers.Take();
            var data = answer as byte[] ?? (answer is string file && File.Exists(file) ? File.ReadAllBytes(file) : null);
            HostLog.Write("camera", data == null ? "shutter: no picture" : $"shutter: picture of {data.Length} bytes");
            if (data != null)
                MediaCaptured?.Invoke(this, new MediaCapturedEventArgs(ImageSource.FromStream(() => new MemoryStream(data)), data));
        }

        /// <summary>Once on screen the camera reports itself available, after the page is built
        /// (posted to the main thread, as a platform camera reports it).</summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null && Device.PlatformServices != null)
                Device.BeginInvokeOnMainThread(() => OnAvailable?.Invoke(this, true));
        }
    }

    // Stand-in: a namespace the app imports; nothing in it is called.
    namespace Options { internal static class NamespaceMarker { } }
}

namespace Xamarin.CommunityToolkit.Helpers
{
    public class LocalizationResourceManager
    {
        public static LocalizationResourceManager Current { get; } = new LocalizationResourceManager();

        /// <summary>The text of a key. Nothing gives this manager resources, so a key is its own
        /// text.</summary>
        public string this[string text] => text;
    }
}

namespace Xamarin.CommunityToolkit.Effects
{
    public enum StatusBarStyle { DarkContent, LightContent }

    /// <summary>Only drawn: the status bar style set on a page is held.</summary>
    public static class StatusBarEffect
    {
        public static readonly BindableProperty StyleProperty =
            BindableProperty.CreateAttached("Style", typeof(StatusBarStyle), typeof(StatusBarEffect), StatusBarStyle.LightContent);

        public static void SetStyle(BindableObject bindable, StatusBarStyle value) => bindable.SetValue(StyleProperty, value);
        public static StatusBarStyle GetStyle(BindableObject bindable) => (StatusBarStyle)bindable.GetValue(StyleProperty);
    }
}

// Stand-in: namespaces the app imports; nothing in them is called.
namespace Xamarin.CommunityToolkit.Behaviors { internal static class NamespaceMarker { } }
namespace Xamarin.CommunityToolkit.Core { internal static class NamespaceMarker { } }
namespace Xamarin.CommunityToolkit.Extensions { internal static class NamespaceMarker { } }
namespace Xamarin.CommunityToolkit.ObjectModel { internal static class NamespaceMarker { } }
namespace Xamarin.CommunityToolkit.StateContainer { internal static class NamespaceMarker { } }
