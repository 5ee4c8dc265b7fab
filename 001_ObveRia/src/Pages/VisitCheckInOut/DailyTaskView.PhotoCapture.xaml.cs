/*
 * Gets a file path for a newly taken photo, using one of three capture routes chosen by App flags:
 * an in-app camera page shown modally, the Media plugin's camera, or the Xamarin.Essentials
 * MediaPicker. On the MediaPicker route the photo is copied into the cache directory and
 * compressed. Every route returns null when no photo is taken or an exception is thrown.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskView : ContentView
    {
        public async Task<string> FetchPhotoFile()
        {
            string str = null;
            // The timestamp has second resolution and is used only on the MediaPicker route, to
            // build the IMG_ file name.
            string fileName = DateTime.Now.ToString("yyyyMMdd_HHmmss");

            if (App.isUseInAppCamera)
            {
                try
                {
                    // The path is the one the camera page sends once its photo is saved; a camera
                    // page closed without saving gives null.
                    var camera = new geoAttendance.CameraViewPage();
                    // Both the message handler and the Disappearing handler call TrySetResult, so
                    // whichever fires first sets the result and the later call is ignored.
                    var saved = new TaskCompletionSource<string>();
                    // The completion source is the subscriber key and the camera instance is the
                    // source filter, so only messages from this page count. Subscribing before the
                    // push means an early message is not missed.
                    MessagingCenter.Subscribe<geoAttendance.CameraViewPage, string>(saved, "appcamera_photo", (sender, path) => saved.TrySetResult(path), camera);
                    camera.Disappearing += (sender, args) => saved.TrySetResult(null);
                    await Navigation.PushModalAsync(camera);
                    str = await saved.Task;
                    // The subscriber key matches the Subscribe call, which removes this handler
                    // once a result is known.
                    MessagingCenter.Unsubscribe<geoAttendance.CameraViewPage, string>(saved, "appcamera_photo");
                    return str;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                if (!App._IsSupportXF)
                {
                    try
                    {
                        // The plugin scales the photo so its larger side is at most 400 pixels,
                        // saves it at quality 80 and prefers the front camera. A null result means
                        // no photo was taken.
                        var photo = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(
                            new Plugin.Media.Abstractions.StoreCameraMediaOptions
                            {
                                PhotoSize = Plugin.Media.Abstractions.PhotoSize.MaxWidthHeight,
                                MaxWidthHeight = 400,
                                CompressionQuality = 80,
                                DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Front,
                            });

                        if (photo != null)
                        {
                            return photo.Path;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (System.Exception e)
                    {
                        return null;
                    }

                }
                else
                {
                    try
                    {
                        dynamic result = await MediaPicker.CapturePhotoAsync();
                        if (result != null)
                        {
                            result.FileName = $"IMG_{fileName}.jpg";
                            str = Path.Combine(FileSystem.CacheDirectory, result.FileName);

                            using (var stream = await result.OpenReadAsync())
                            using (var newStream = File.OpenWrite(str))
                                await stream.CopyToAsync(newStream);

                            // The using blocks have already closed both streams, so the copied
                            // file is fully written before it is compressed in place.
                            await DependencyService.Get<Services.ICompressImage>().CompressImage(str);

                            return str;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
        }
    }
}
