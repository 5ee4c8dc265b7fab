/*
 * Captures one photo for the attendance request and returns the path of its image file, or null
 * when no photo results or a step inside the try throws. The in-app camera flag is checked first.
 * After that, the support flag chooses between the media plugin, which stores a resized
 * front-camera shot, and the Essentials picker, whose shot is copied into the cache directory and
 * passed to a compression service.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using PCLStorage;
using PCLStorage.Exceptions;
using ObveRia.ViewModels;
using System.Reactive.Linq;
using Acr.UserDialogs;
using ObveRia.Services;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : Xamarin.Forms.ContentPage
    {

        async Task<string> takePhoto()
        {
            try
            {
                // The timestamp is used only to name the file in the picker branch.
                var liststamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");

                if (App.isUseInAppCamera)
                {
                    // The path is the one the camera page sends once its photo is saved; a camera
                    // page closed without saving gives null.
                    var camera = new CameraViewPage();
                    var saved = new TaskCompletionSource<string>();
                    // The subscription is scoped to this camera instance; because TrySetResult
                    // only completes once, whichever of the message or Disappearing arrives first
                    // decides the result.
                    MessagingCenter.Subscribe<CameraViewPage, string>(saved, "appcamera_photo", (sender, path) => saved.TrySetResult(path), camera);
                    camera.Disappearing += (sender, args) => saved.TrySetResult(null);
                    await Navigation.PushModalAsync(camera);
                    string customPath = await saved.Task;
                    // The subscription is released only after the result is known, so the saved
                    // path cannot be missed.
                    MessagingCenter.Unsubscribe<CameraViewPage, string>(saved, "appcamera_photo");

                    return customPath;
                }

                if (!App._IsSupportXF)
                {
                    // The longer side is limited to 400 pixels; a cancelled capture gives null, so
                    // the path is null.
                    var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                    {
                        PhotoSize = PhotoSize.MaxWidthHeight,
                        MaxWidthHeight = 400,
                        CompressionQuality = 80,
                        DefaultCamera = CameraDevice.Front
                    });

                    return photo?.Path;
                }
                else
                {
                    dynamic photo = await MediaPicker.CapturePhotoAsync();

                    if (photo != null)
                    {
                        var fileName = $"IMG_{liststamp}.jpg";
                        photo.FileName = fileName;

                        var customPath = System.IO.Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, photo.FileName);

                        // The shot is written to a file first because the compression service
                        // takes a path, not a stream.
                        using (var sourceStream = await photo.OpenReadAsync())
                        {
                            using (var stream = System.IO.File.OpenWrite(customPath))
                            {
                                await sourceStream.CopyToAsync(stream);
                            }
                        }

                        await Xamarin.Forms.DependencyService.Get<ICompressImage>().CompressImage(customPath);

                        return customPath;
                    }
                    else
                        return null;
                }
            }
            catch(Exception)
            {
                // Failures and cancellations both reach the caller as null.
                return null;
            }
        }


    }
}
