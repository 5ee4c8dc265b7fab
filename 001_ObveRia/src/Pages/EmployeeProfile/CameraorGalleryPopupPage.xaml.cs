/*
 * A popup that lets the user pick a new profile photo from the camera or the gallery. With the
 * in-app camera enabled, it opens CameraViewPage, closes itself, and waits for an
 * "appcamera_photo" message; the message's file path is compressed and uploaded straight away by
 * UploadProfilePhoto. Otherwise TakeProfilePhoto or PickPhoto copies the chosen image into the
 * cache directory and compresses it, and the path is handed to ImageEditorforProfilePhoto.
 * PickPhoto reports a bad extension or size through the strings "Invalid_Type" and "Invalid_Size",
 * which Gallery_Tapped turns into alerts. The fields titleMessage and message are shared by all
 * handlers, and each handler sets them before it shows any alert.
 */
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Pages.geoAttendance;
using ObveRia.Services;
using ObveRia.Util;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.EmployeeProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraorGalleryPopupPage : PopupPage
    {

        /// <summary>
        /// The resource manager reads localized strings from the assembly that holds
        /// TranslateExtension. Both it and ci are dynamic, so GetString is bound at runtime. ci is
        /// read once when the page is built, so a later culture change is not seen by this
        /// instance.
        /// </summary>
        const string ResourceId = "ObveRia.Resources.AppResources";
        dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// These are overwritten by every handler and by UploadProfilePhoto, so an alert shows
        /// whatever was set last.
        /// </summary>
        string titleMessage = "";
        string message = "";
        public CameraorGalleryPopupPage()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Sets the "NoCamera" text first, so every null-photo path below reports the same
        /// localized alert.
        /// </summary>
        private async void Camera_Tapped(object sender, EventArgs e)
        {
            titleMessage = resmgr.GetString("Media", ci);
            message = resmgr.GetString("NoCamera", ci);
            
            try
            {
                // Hides the popup's content while the camera flow runs; the finally block shows it
                // again on every exit path.
                MainFrame.IsVisible = false;
                string PhotoPath = null;
                string objPhoto = string.Empty;

                if (App.isUseInAppCamera)
                {
                    await Navigation.PushModalAsync(new CameraViewPage("ProfilePage"));
                    // The popup is closed before the subscription below is made, and the handler
                    // still runs on this instance because MessagingCenter holds it as the
                    // subscriber.
                    await PopupNavigation.Instance.PopAsync(true);
                    MessagingCenter.Subscribe<CameraViewPage, string>(this, "appcamera_photo", async (l, arg) =>
                    {
                        string newFile = arg;
                        // The photo is compressed in place, and the subscription is dropped so
                        // that this handler runs for one message only.
                        await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                        MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                        objPhoto = newFile;

                        if (objPhoto == null)
                        {
                            // Alert choice used throughout: if _IsSupportXF_Ios is set, Acr
                            // UserDialogs is used. Otherwise, if _IsSupportXF is set or the app
                            // runs on iOS, MaterialDialog is used. In every other case, the page's
                            // own DisplayAlert is used.
                            if (App._IsSupportXF_Ios)
                            {

                                IUserDialogs dialogs = UserDialogs.Instance;
                                await dialogs.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                            {
                                await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }

                        } else
                        {
                            PhotoPath = objPhoto;
                            var imgBytes = await HttpGlobalFunction.ConvertImageToByteArray(PhotoPath);
                            // The in-app camera path uploads directly with index 0 and does not
                            // pass through the image editor.
                            await UploadProfilePhoto(PhotoPath, 0, imgBytes);
                        }
                    }, null);
                    
                }
                else
                {
                    // The system camera path returns null when the capture is cancelled or fails.
                    objPhoto = await TakeProfilePhoto();
                    if (objPhoto == null)
                    {
                        if (App._IsSupportXF_Ios)
                        {
                            IUserDialogs dialogs = UserDialogs.Instance;
                            await dialogs.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }
                        return;
                    }

                    PhotoPath = objPhoto;
                    // The editor page is pushed first and the popup is removed after it, so the
                    // user never sees an empty screen between them.
                    await Navigation.PushModalAsync(new ImageEditorforProfilePhoto(PhotoPath));
                    await PopupNavigation.Instance.PopAsync(true);
                }


            }
            catch (Exception ex)
            {

                // Any failure is only logged, and the popup is closed so the user is not left on a
                // hidden frame.
                Console.WriteLine(ex.Message);
                await PopupNavigation.Instance.PopAsync(true);
            }
            finally
            {
                MainFrame.IsVisible = true;
            }
        }

        /// <summary>
        /// Sends the image to the "uploadEmployeePhoto" endpoint with the auth token and treats any
        /// response containing "Successfully Upload" as success. A null mediaFile makes the method
        /// do nothing. Every exception, including a null response reaching Contains, is swallowed
        /// with no alert. On success it shows the success alert and pops a modal page; on failure
        /// it shows the failure alert and leaves navigation unchanged.
        /// </summary>
        private async Task UploadProfilePhoto(string mediaFile, int photoIndex, byte[] imgBytes)
        {
            try
            {
                titleMessage = resmgr.GetString("Upload Profile", ci);
                if (mediaFile != null)
                {
                    var path = mediaFile;
                    var imageBytes = imgBytes;

                    string responseResult = await HttpGlobalFunction.UploadPhoto("uploadEmployeePhoto", path, imageBytes, AllowToken: true);
                    
                    if (responseResult.Contains("Successfully Upload"))
                    {
                        message = resmgr.GetString("Upload Success", ci);
                        if (App._IsSupportXF_Ios)
                        {
                            IUserDialogs dialogs = UserDialogs.Instance;
                            await dialogs.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {

                            await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogSuccessConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }

                        // Pops the top modal page of the Shell, and only after a successful
                        // upload.
                        await Shell.Current.Navigation.PopModalAsync();
                    }
                    else
                    {
                        message = resmgr.GetString("Upload Fail", ci);

                        if (App._IsSupportXF_Ios)
                        {
                            IUserDialogs dialogs = UserDialogs.Instance;
                            await dialogs.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                        {
                            await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Returns the path of a compressed copy in the cache directory, or null on cancel or
        /// error. The file is named from the local time with the pattern IMG_yyyyMMdd_HHmmss.jpg,
        /// so two captures in the same second map to the same path.
        /// </summary>
        private async Task<string> TakeProfilePhoto()
        {
            try
            {
                string todayDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var result = await MediaPicker.CapturePhotoAsync();
                if (result != null)
                {
                    result.FileName = "IMG_" + todayDate + ".jpg";
                    // save the file into local temp path

                    string newFile = System.IO.Path.Combine(FileSystem.CacheDirectory, result.FileName);
                    
                    // Copies the captured stream into the app's cache so that the compression and
                    // editor steps work on a file path the app controls.
                    using (var stream = await result.OpenReadAsync())
                    using (var newStream = File.OpenWrite(newFile))
                        await stream.CopyToAsync(newStream);
                    
                    // Compresses the copy in place and returns the same path.
                    await DependencyService.Get<ICompressImage>().CompressProfilePhoto(newFile);
                    return newFile;
                }

                return null;
            }
            catch (Exception ex)
            {
                // possible that device doesn't support media
                System.Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);

                // The popup is closed here as well, and the caller then gets null and shows the
                // "NoCamera" alert.
                await PopupNavigation.Instance.PopAsync(true);
                return null;
            }
        }

        /// <summary>
        /// Maps the three non-path results of PickPhoto to separate alerts and returns early on
        /// each, so only a real file path reaches the editor.
        /// </summary>
        private async void Gallery_Tapped(object sender, EventArgs e)
        {
            
            titleMessage = resmgr.GetString("Media", ci);
            message = resmgr.GetString("NoPhoto", ci);
            try
            {

                MainFrame.IsVisible = false;
                string PhotoPath = null;

                string objectPhoto = await PickPhoto();
                if (objectPhoto == null)
                {
                    if (App._IsSupportXF_Ios)
                    {
                        IUserDialogs dialogs = UserDialogs.Instance;
                        await dialogs.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                    return;
                }

                // The sentinel strings are compared exactly and must match the values PickPhoto
                // returns.
                if(objectPhoto== "Invalid_Type")
                {
                    message = "Invalid Photo Format! Please choose .jpge/.jpg/.png extension photo.";
                    if (App._IsSupportXF_Ios)
                    {
                        IUserDialogs dialogs = UserDialogs.Instance;
                        await dialogs.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                    return;
                }

                if (objectPhoto == "Invalid_Size")
                {
                    // This message is hard-coded in English instead of being read from the
                    // resource manager.
                    message = "Invalid Photo Size! Maximum photo size is 10 MB ";
                    if (App._IsSupportXF_Ios)
                    {
                        IUserDialogs dialogs = UserDialogs.Instance;
                        await dialogs.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == "iOS")
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                    return;
                }

                
                // From here on, objectPhoto is a cache file path.
                PhotoPath = objectPhoto;
                await Navigation.PushModalAsync(new ImageEditorforProfilePhoto(PhotoPath));
                await PopupNavigation.Instance.PopAsync(true);
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                await PopupNavigation.Instance.PopAsync(true);
            }
            finally
            {
                MainFrame.IsVisible = true;
            }
        }

        /// <summary>
        /// Returns a compressed cache copy's path, null when nothing is picked or an error occurs,
        /// or a sentinel string when the pick is rejected. The extension check tests only the
        /// file-name ending, without a dot and ignoring case, so "jpg", "png" and "jpeg" endings
        /// pass.
        /// </summary>
        private async Task<string> PickPhoto()
        {
            try
            {

                string todayDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var result = await MediaPicker.PickPhotoAsync();
                if (result != null)
                {
                    // Despite its name, this holds the new file name, and it always ends in .jpg,
                    // even when the source is a PNG.
                    string fileType = "IMG_" + todayDate + ".jpg";
                    string newFile = "";
                    if (result.FileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) ||
                        result.FileName.EndsWith("png", StringComparison.OrdinalIgnoreCase) ||
                        result.FileName.EndsWith("jpeg", StringComparison.OrdinalIgnoreCase)
                        )
                    {

                        // The size is read from the picked file's own path, before any copy or
                        // compression is made.
                        FileInfo file = new FileInfo(result.FullPath);
                        long fileSize = file.Length;
                        // 10485760 bytes is 10 × 1024 × 1024. Because the test is <=, a file of
                        // exactly 10485760 bytes passes and one of 10485761 bytes is rejected.
                        int mBytes = 10485760;

                        if(fileSize <= mBytes)
                        {
                            // Renaming the result only changes the name used for the cache copy,
                            // not the source file.
                            result.FileName = fileType;
                            newFile = System.IO.Path.Combine(FileSystem.CacheDirectory, result.FileName);

                            using (var stream = await result.OpenReadAsync())
                            using (var newStream = File.OpenWrite(newFile))
                                await stream.CopyToAsync(newStream);

                            await DependencyService.Get<ICompressImage>().CompressProfilePhoto(newFile);
                        }
                        else
                        {
                            newFile = "Invalid_Size";
                        }
                      
                    }
                    else
                    {
                        // Any other extension is rejected before the file size is read.
                        newFile = "Invalid_Type"; 
                    }
                    return newFile;
                }

                return null;
            }
            catch (Exception)
            {
                // The popup is closed, and returning null makes Gallery_Tapped show the "NoPhoto"
                // alert.
                await PopupNavigation.Instance.PopAsync(true);
                return null;
            }
        }

        /// <summary>
        /// Closes the popup without starting either flow.
        /// </summary>
        private async void Cancel_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
