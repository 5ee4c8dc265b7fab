/*
 * Manages up to three photo slots on the daily task setup page. The slots are filled from an
 * in-app camera page, the Plugin.Media camera, the Xamarin.Essentials picker or
 * TakeAttachFilePhoto. Whether each of ImgTestimonial1-3 is visible serves as the record of which
 * slots are taken, and arr_filepath_testimonial, arr_base64_testimonial and fileNameArray hold
 * their data at indexes 0-2. Tapping a filled slot opens an action sheet that can view, replace or
 * delete it. Replacing first sets isEdit and photoID, and the capture and upload methods then read
 * those two fields to decide which slot receives the new file. In-app camera results arrive
 * through a MessagingCenter "appcamera_photo" message, which is subscribed to just after the
 * camera page is pushed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using ObveRia.Util;
using ObveRia.Services;
using System.IO;
using ObveRia.Pages.geoAttendance;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;
using Rg.Plugins.Popup.Extensions;
using ObveRia.Pages.LeaveRequests;
using Xamarin.Essentials;
using System.Resources;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        /// <summary>
        /// Camera button handler: captures a new photo, or alerts that the slot limit has been
        /// reached. Every capture route ends in SavePhoto, which receives a file path, or null when
        /// Plugin.Media returns no file.
        /// </summary>
        private async void btnCamera_Clicked(object sender, EventArgs e)
        {
            // Passes when at least one slot is hidden, or when a replace is in progress; for
            // example, with slots 1 and 2 shown and slot 3 hidden it passes. With all three shown
            // and isEdit false, the limit alert below is shown instead.
            if (!ImgTestimonial1.IsVisible || !ImgTestimonial2.IsVisible || !ImgTestimonial3.IsVisible || isEdit == true) // Photo 1, 2, 3 not exits here.
            {
                try
                {
                    // Cleared at the start of every capture, pick or delete, before it is known
                    // whether a photo will actually arrive.
                    noChangeImages = false;

                    // Three capture routes, chosen by app flags: the in-app camera page,
                    // Plugin.Media when _IsSupportXF is false, or TakeAttachFilePhoto otherwise.
                    if (App.isUseInAppCamera)
                    {
                        // PushModalAsync completes once the camera page is shown, not when it
                        // closes, so the result has to come back through the MessagingCenter
                        // handler below.
                        await Navigation.PushModalAsync(new geoAttendance.CameraViewPage());
                        // Removing any earlier handler first means a repeated press leaves one
                        // subscription, not two, so each photo is saved once.
                        MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                        MessagingCenter.Subscribe<geoAttendance.CameraViewPage, string>(this, "appcamera_photo", async (i, arg) =>
                        {
                            string newFile = arg;
                            // The file is compressed in place before it is saved.
                            await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                            // Unsubscribing after the first message means a later
                            // "appcamera_photo" message raised for another flow does not save a
                            // second photo here.
                            MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                            SavePhoto(newFile);
                        });
                    }
                    else
                    {

                        // Capped at 400 pixels on the longer side with quality 80; the replace
                        // route in EditPhoto uses 1000 instead.
                        if (App._IsSupportXF == false)
                        {
                            //there is no SupportXF, using Plugin.Media instead of MediaPicker
                            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                            {
                                PhotoSize = PhotoSize.Custom,
                                MaxWidthHeight = 400,// Width
                                CompressionQuality = 80,// CompressionQuality value [0, 100] , level of Compression
                                DefaultCamera = CameraDevice.Rear,
                            });
                            // A cancelled capture returns a null file, and that null is still
                            // passed to SavePhoto.
                            if (file != null)
                            {
                                SavePhoto(file.Path);
                            }
                            else
                            {
                                SavePhoto(null);
                            }
                        }
                        else
                        {
                            // The path from TakeAttachFilePhoto is passed on as is, even when it
                            // is null.
                            var filePathUrl = await TakeAttachFilePhoto();
                            SavePhoto(filePathUrl);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // All three slots are full and no replace is pending, so the localized "must
                // upload photo" texts are loaded into the shared title and message fields.
                title = resmgr.GetString("TaskSetup", ci);
                message = resmgr.GetString("MostUploadPhoto", ci);

                // Dialog rule used throughout: a Material dialog when _IsSupportXF is set, or on
                // iOS when _IsSupportXF_Ios is false; otherwise the built-in DisplayAlert. For
                // example, on Android with _IsSupportXF false the built-in alert is shown.
                if (App._IsSupportXF || ((Device.RuntimePlatform == Device.iOS) && App._IsSupportXF_Ios == false))
                {
                    await MaterialDialog.Instance.AlertAsync(message, title, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(title, message, "OK");
                }
            }
        }

        /// <summary>
        /// Places a captured file into a slot, shows its preview and uploads it through
        /// UploadAfterTakePhoto with a 0-based slot index. A null path means no photo was obtained,
        /// and only an alert is shown.
        /// </summary>
        async void UplodPhoto(string objPhoto)
        {
            try
            {
                // Plugin.Media cancellations reach here as null, so a cancelled capture also shows
                // the "No Camera Available!" text.
                if (objPhoto == null)
                {
                    if (App._IsSupportXF || ((Device.RuntimePlatform == Device.iOS) && App._IsSupportXF_Ios == false))
                    {
                        await MaterialDialog.Instance.AlertAsync("No Camera Available!", "Media", "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert("Media", "No Camera Available!", "OK");
                    }
                }

                else if (objPhoto != null)
                {
                    // Slots are tested in order 1, 2, 3, and the first condition that holds wins.
                    // For example, with slot 1 shown and slot 2 hidden, and no replace pending,
                    // the photo goes to slot 2 and is uploaded with index 1. If no condition
                    // holds, nothing is stored, but the container below is still shown.
                    if (!ImgTestimonial1.IsVisible || (isEdit == true && photoID.Equals(1)))
                    {
                        filepath_testimonial1 = objPhoto;
                        objPhoto = null;

                        // Index 0 of arr_filepath_testimonial belongs to slot 1; slots 2 and 3 use
                        // indexes 1 and 2.
                        arr_filepath_testimonial[0] = filepath_testimonial1;

                        // The whole image is read into memory once. The stream factory below wraps
                        // those bytes in a new MemoryStream each time the Image asks for them, so
                        // the source can be loaded again without reopening the file.
                        var photoAsByteArry = await HttpGlobalFunction.ConvertImageToByteArray(filepath_testimonial1);
                        var imageData = photoAsByteArry;
                        ImgTestimonial1.Source = ImageSource.FromStream(() =>
                        {
                            return new MemoryStream(imageData);
                        });

                        ImgTestimonial1.IsVisible = true;
                        StkImgTestimonial1.IsVisible = true;
                        // Clearing isEdit here ends the replace mode, so the next capture fills
                        // the first hidden slot again instead of overwriting this one.
                        isEdit = false;
                        await UploadAfterTakePhoto(filepath_testimonial1, 0);
                    }
                    else if (!ImgTestimonial2.IsVisible || (isEdit == true && photoID.Equals(2)))
                    {
                        filepath_testimonial2 = objPhoto;
                        objPhoto = null;

                        arr_filepath_testimonial[1] = filepath_testimonial2;

                        var photoAsByteArry = await HttpGlobalFunction.ConvertImageToByteArray(filepath_testimonial2);

                        var imageData = photoAsByteArry;
                        ImgTestimonial2.Source = ImageSource.FromStream(() =>
                        {
                            return new MemoryStream(imageData);
                        });

                        ImgTestimonial2.IsVisible = true;
                        StkImgTestimonial2.IsVisible = true;
                        isEdit = false;
                        await UploadAfterTakePhoto(filepath_testimonial2, 1);
                    }
                    else if (!ImgTestimonial3.IsVisible || (isEdit == true && photoID.Equals(3)))
                    {
                        filepath_testimonial3 = objPhoto;
                        objPhoto = null;

                        arr_filepath_testimonial[2] = filepath_testimonial3;

                        var photoAsByteArry = await HttpGlobalFunction.ConvertImageToByteArray(filepath_testimonial3);

                        var imageData = photoAsByteArry;
                        ImgTestimonial3.Source = ImageSource.FromStream(() =>
                        {
                            return new MemoryStream(imageData);
                        });

                        ImgTestimonial3.IsVisible = true;
                        StkImgTestimonial3.IsVisible = true;
                        isEdit = false;
                        await UploadAfterTakePhoto(filepath_testimonial3, 2);
                    }
                }

                // The container for all three slots is made visible after any path, including the
                // null alert path.
                StkTestimonialImage.IsVisible = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Attachment button handler: picks a gallery photo through PickPhoto. The marker strings
        /// "Invalid_Type" and "Invalid_Size" are turned into alerts, and a valid path is passed to
        /// SavePhoto.
        /// </summary>
        async void btnAttachment_Click(object sender, EventArgs e)
        {
            var titleMessage = resmgr.GetString("Media", ci);
            message = resmgr.GetString("NoPhoto", ci);
            // Same gate as the camera button: at least one hidden slot, or a replace in progress.
            if (!ImgTestimonial1.IsVisible || !ImgTestimonial2.IsVisible || !ImgTestimonial3.IsVisible || isEdit == true) // Photo 1, 2, 3 not exits here.
            {
                try
                {
                    noChangeImages = false;

                    // On this branch _IsSupportXF is false, so each alert below uses UserDialogs
                    // when _IsSupportXF_Ios is true, otherwise a Material dialog on iOS, and
                    // otherwise DisplayAlert.
                    if (App._IsSupportXF == false)
                    {
                        var photo = await PickPhoto();

                        if (photo == null)
                        {
                            // A null result, from a cancelled picker or a thrown error inside
                            // PickPhoto, shows the localized "no photo" text and saves nothing.
                            if ((App._IsSupportXF_Ios == true))
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || ((Device.RuntimePlatform == Device.iOS)))
                            {
                                await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }

                            // Returning here means SavePhoto is never reached, so the slots stay
                            // as they were.
                            return;
                        }
                        else if (photo == "Invalid_Type")
                        {
                            // Overwrites the shared message field with a fixed English text that
                            // replaces the localized one.
                            message = "Invalid Photo Format! Please choose .jpge/.jpg/.png extension photo.";
                            if ((App._IsSupportXF_Ios == true))
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || ((Device.RuntimePlatform == Device.iOS)))
                            {
                                await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                            return;
                        }
                        else if (photo == "Invalid_Size")
                        {
                            message = "Invalid Photo Size! Maximum photo size is 10 MB ";
                            if ((App._IsSupportXF_Ios == true))
                            {
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                            }
                            else if (App._IsSupportXF || ((Device.RuntimePlatform == Device.iOS)))
                            {
                                await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(titleMessage, message, "OK");
                            }
                            return;
                        }
                        else
                        {
                            SavePhoto(photo);
                        }
                    }
                    else
                    {
                        // With _IsSupportXF set, only the two invalid markers raise an alert; a
                        // null result from a cancelled picker is passed straight to SavePhoto.
                        var photo = await PickPhoto();
                        if (photo == "Invalid_Type" || photo == "Invalid_Size")
                        {
                            message = photo == "Invalid_Type" ? "Invalid Photo Format! Please choose .jpge/.jpg/.png extension photo." : "Invalid Photo Size! Maximum photo size is 10 MB ";
                            await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                            return;
                        }
                        SavePhoto(photo);
                    }
                }
                catch (Exception)
                {
                }

            }
            else
            {
                // All slots are full and no replace is pending; shows the same limit alert as the
                // camera button.
                title = resmgr.GetString("TaskSetup", ci);
                message = resmgr.GetString("MostUploadPhoto", ci);
                if (App._IsSupportXF || ((Device.RuntimePlatform == Device.iOS) && App._IsSupportXF_Ios == false))
                {
                    await MaterialDialog.Instance.AlertAsync(message, title, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(title, message, "OK");
                }
            }
        }

        /// <summary>
        /// Returns a cached copy of a picked photo, the marker "Invalid_Type" or "Invalid_Size", or
        /// null when the user cancels or anything throws. Callers must check the markers before
        /// treating the result as a path.
        /// </summary>
        async Task<string> PickPhoto()
        {
            try
            {
                // Captured before the picker opens and accurate to the second, for example
                // 20221115_125112, so the file name reflects when picking began.
                var todayDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var file = await MediaPicker.PickPhotoAsync();

                if (file != null)
                {
                    string newFile = "";

                    // The type is checked before the size, so a file that fails both checks
                    // reports "Invalid_Type".
                    if (GlobalFunctions.CheckImageFileType(file) == true)
                    {
                        if (GlobalFunctions.CheckImageFileSize(file) == true)
                        {
                            // Every accepted photo gets a .jpg name, whatever its source format.
                            file.FileName = "IMG_" + todayDate + ".jpg"; //IMG_20221115_125112.jpg

                            // The copy lives in the app cache directory, so later steps work on a
                            // local file path rather than the picker's own result.
                            newFile = Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, file.FileName);
                            // Both streams are closed when this block ends, before compression
                            // reopens the file by its path.
                            using (var stream = await file.OpenReadAsync())
                            using (var newStream = File.OpenWrite(newFile))
                            {
                                await stream.CopyToAsync(newStream);
                            }

                            // The cached copy is compressed in place, so the returned path points
                            // at the compressed file.
                            await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                        }
                        else
                        {
                            newFile = "Invalid_Size";
                        }
                    }
                    else
                    {
                        newFile = "Invalid_Type";
                    }
                    // Holds the cached path or one of the two marker strings; an empty string is
                    // never returned here.
                    return newFile;
                }
                return null;
            }
            catch
            {
                // Any failure, including a failed copy or a failed compression, becomes null,
                // which callers treat the same as a cancelled picker.
                return null;
            }
        }

        /// <summary>
        /// Tap handler for slot 1: copies the tapped image into newimage and offers the four slot
        /// actions. Slots 2 and 3 repeat this with their own number.
        /// </summary>
        private async void OnTappedTestimonialImage1(object sender, EventArgs e)
        {
            try
            {
                newimage.Source = ((Image)sender).Source;
                var photodata1 = newimage.Source;

                // Cancel or dismissing the sheet matches none of the branches below, so nothing
                // changes.
                var choose = await DisplayActionSheet("Action", "Cancel", null,
                    "View Photo", "Attachment Photo", "Camera Photo", "Delete Photo");
                if (choose == "View Photo")
                {
                    ViewPhoto(1, photodata1);
                }
                else if (choose == "Attachment Photo")
                {
                    EditAttachPhoto(1);
                }
                else if (choose == "Camera Photo")
                {
                    EditPhoto(1);
                }
                else if (choose == "Delete Photo")
                {
                    DeletePhoto(1);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the full-size viewer for a slot. An id other than 1-3 does nothing.
        /// </summary>
        async void ViewPhoto(int viewphotoid, ImageSource photo)
        {
            try
            {
                if (viewphotoid == 1)
                {
                    // Viewing also turns on replace mode for this slot, and isEdit stays true
                    // after returning from the viewer. As a result the gates in both buttons pass
                    // even when all slots are full, and UplodPhoto will overwrite this slot.
                    isEdit = true;
                    photoID = 1;
                    await Navigation.PushAsync(new LeaveAttachViewPhotoPage(photo));
                }
                else if (viewphotoid == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    await Navigation.PushAsync(new LeaveAttachViewPhotoPage(photo));
                }
                else if (viewphotoid == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    await Navigation.PushAsync(new LeaveAttachViewPhotoPage(photo));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Slot 2 version of the tap handler; the chosen action is applied with id 2.
        /// </summary>
        private async void OnTappedTestimonialImage2(object sender, EventArgs e)
        {
            try
            {
                newimage.Source = ((Image)sender).Source;
                var photodata2 = newimage.Source;

                var choose = await DisplayActionSheet("Action", "Cancel", null,
                    "View Photo", "Attachment Photo", "Camera Photo", "Delete Photo");
                if (choose == "View Photo")
                {

                    ViewPhoto(2, photodata2);
                }
                else if (choose == "Attachment Photo")
                {
                    EditAttachPhoto(2);
                }
                else if (choose == "Camera Photo")
                {
                    EditPhoto(2);
                }
                else if (choose == "Delete Photo")
                {
                    DeletePhoto(2);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Slot 3 version of the tap handler; the chosen action is applied with id 3.
        /// </summary>
        private async void OnTappedTestimonialImage3(object sender, EventArgs e)
        {
            try
            {
                newimage.Source = ((Image)sender).Source;
                var photodata3 = newimage.Source;

                var choose = await DisplayActionSheet("Action", "Cancel", null,
                    "View Photo", "Attachment Photo", "Camera Photo", "Delete Photo");
                if (choose == "View Photo")
                {
                    ViewPhoto(3, photodata3);
                }
                else if (choose == "Attachment Photo")
                {
                    EditAttachPhoto(3);
                }
                else if (choose == "Camera Photo")
                {
                    EditPhoto(3);
                }
                else if (choose == "Delete Photo")
                {
                    DeletePhoto(3);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces a slot from the gallery: sets replace mode and the target slot, then runs the
        /// attachment button handler directly. isEdit must be set first, because the handler's gate
        /// depends on it when all slots are full.
        /// </summary>
        void EditAttachPhoto(int attachid)
        {
            try
            {
                if (attachid == 1)
                {
                    isEdit = true;
                    photoID = 1;
                    // The handler is async void and is not awaited, so this method returns before
                    // the picker completes.
                    btnAttachment_Click(null, null);
                }
                else if (attachid == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    btnAttachment_Click(null, null);
                }
                else if (attachid == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    btnAttachment_Click(null, null);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Replaces a slot with a new camera photo and then uploads it through UplodPhoto, so
        /// unlike the camera button it does not go through SavePhoto.
        /// </summary>
        async void EditPhoto(int id)
        {
            try
            {
                string titleCamera = resmgr.GetString("Camera", ci);
                string messageCamera = resmgr.GetString("NoCamera", ci);

                // The in-app camera route uses the same push, unsubscribe and subscribe order as
                // btnCamera_Clicked, for the same reasons.
                if (App.isUseInAppCamera)
                {
                    await Navigation.PushModalAsync(new geoAttendance.CameraViewPage());
                    MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                    //subscribe to event raised by camera view
                    MessagingCenter.Subscribe<CameraViewPage, string>(this, "appcamera_photo", async (i, arg) =>
                    {
                        string newFile = arg;
                        await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                        //unsubscribe to the event
                        MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");

                        // photoID and isEdit are set again when the photo arrives, so UplodPhoto
                        // targets slot id even if they changed while the camera page was open.
                        photoID = id;
                        isEdit = true;
                        UplodPhoto(newFile);
                    });
                }
                else
                {
                    // Checked only on the non-in-app routes. A missing or unsupported camera shows
                    // the localized alert, and the slot keeps its current photo.
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await DisplayAlert(titleCamera, messageCamera, "OK");
                        return;
                    }

                    // Capped at 1000 pixels on the longer side, larger than the 400 used by the
                    // camera button.
                    if (App._IsSupportXF == false)
                    {
                        //not mediaPicker, CrossMedia Plugin, photo.path
                        var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            PhotoSize = PhotoSize.Custom,
                            MaxWidthHeight = 1000, //Main Image Size
                            CompressionQuality = 80, // CompressionQuality value [0, 100] , level of Compression
                            DefaultCamera = CameraDevice.Rear,
                        });
                        if (file != null)
                        {
                            photoID = id;
                            isEdit = true;
                            UplodPhoto(file.Path);
                        }
                        else
                        {
                            // A cancelled capture does not set isEdit or photoID, and
                            // UplodPhoto(null) only shows its "No Camera Available!" alert.
                            UplodPhoto(null);
                        }
                    }
                    else
                    {
                        // A null path from TakeAttachFilePhoto still sets replace mode before
                        // UplodPhoto shows its alert, so isEdit stays true afterwards.
                        string file = await TakeAttachFilePhoto();

                        photoID = id;
                        isEdit = true;
                        UplodPhoto(file);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Frees a slot by hiding it and clearing its entry, at index id minus 1, in all three
        /// arrays. Because hidden slots count as free, the next capture can fill this slot again.
        /// </summary>
        void DeletePhoto(int id)
        {
            try
            {
                // Marks the images as changed even when id is not 1-3 and nothing is removed.
                noChangeImages = false;
                if (id == 1)
                {
                    ImgTestimonial1.IsVisible = false;
                    StkImgTestimonial1.IsVisible = false;

                    arr_filepath_testimonial[0] = null;
                    arr_base64_testimonial[0] = null;
                    fileNameArray[0] = null;
                }
                else if (id == 2)
                {
                    ImgTestimonial2.IsVisible = false;
                    StkImgTestimonial2.IsVisible = false;

                    arr_filepath_testimonial[1] = null;
                    arr_base64_testimonial[1] = null;
                    fileNameArray[1] = null;
                }
                else if (id == 3)
                {
                    ImgTestimonial3.IsVisible = false;
                    StkImgTestimonial3.IsVisible = false;

                    arr_filepath_testimonial[2] = null;
                    arr_base64_testimonial[2] = null;
                    fileNameArray[2] = null;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
