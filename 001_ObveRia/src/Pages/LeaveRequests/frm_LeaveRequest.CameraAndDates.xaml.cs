/*
 * Handles the photo attachments and the from/to date pickers of the leave request form. A camera
 * tap either opens the in-app CameraViewPage and waits for its "appcamera_photo" message, or
 * captures a photo through MediaPicker. The resulting cached, compressed file path goes to
 * UplodPhoto, which places it in one of three image slots. UploadAfterTakePhoto then stores the
 * server's returned file name in fileNameArray at that slot's index. Slot choice depends on which
 * images are visible and on the shared isEdit and photoID fields. The date handlers keep From no
 * later than To, refresh the day and month labels, and recompute the total with CalculatingDate.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Pages.geoAttendance;
using ObveRia.Services;
using ObveRia.Util;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        private async void btnCamera_Clicked(System.Object sender, System.EventArgs e)
        {
            // Capture is allowed while any of the three slots is still hidden, or when an existing
            // photo is being replaced (isEdit); otherwise the three-photo limit alert is shown.
            if (!imgCamera.IsVisible || !ImgTestimonial2.IsVisible || !ImgTestimonial3.IsVisible || isEdit
                )
            {
                    try
                    {
                        isPress_Camera = true;
                        

                        if (App.isUseInAppCamera)
                        {
                            // PushModalAsync completes once the page is shown, not when it closes,
                            // so the photo arrives later through MessagingCenter rather than as a
                            // return value.
                            await Navigation.PushModalAsync(new CameraViewPage());
                            // Removing any earlier subscription first keeps repeated taps from
                            // registering several handlers that would each receive and upload the
                            // same photo.
                            MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                            MessagingCenter.Subscribe<CameraViewPage, string>(this, "appcamera_photo", async (a, arg) =>
                            {
                                string newFile = arg;
                                await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                                // The handler unsubscribes itself after the first photo, so each
                                // camera session delivers at most one image to UplodPhoto.
                                MessagingCenter.Unsubscribe<CameraViewPage, string>(this, "appcamera_photo");
                                UplodPhoto(newFile);
                            });
                        }
                        else
                        {
                            // TakeAttachFilePhoto returns an already compressed cache path, or
                            // null when capture is cancelled or fails.
                            var photo = await TakeAttachFilePhoto();
                            
                            UplodPhoto(photo);
                        }
                    }
                    catch
                    {
                        
                    }
            }
            else
            {
                // The Material dialog is used when App._IsSupportXF is set, or on iOS when
                // App._IsSupportXF_Ios is not set; all other cases fall back to the built-in
                // DisplayAlert.
                if(App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("You Can Upload at most 3 photos!!!",
                    "Leave Request", "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert("Leave Request", "You Can Upload at most 3 photos!!!", "OK");
                }
                
            }
            

        }

        /// <summary>
        /// Any exception raised here is swallowed, and because the method is async void, callers
        /// cannot await it or observe its failures.
        /// </summary>
        private async void UplodPhoto(string objPhoto)
        {
            try
            {
                // A null path from any source, including a cancelled capture, produces the "No
                // Camera Available!" alert.
                if(objPhoto == null)
                {
                    if(App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync("No Camera Available!",
                        "Media", "Ok", App.alertDialogWarningConfig);
                    }
                    else { await DisplayAlert("Media", "No Camera Available!", "OK"); }
                    
                }

                if (objPhoto != null)
                {
                    filepath = objPhoto;

                    // Slots are tried in order 1, 2, 3, so a new photo fills the first hidden
                    // slot, while an edit targets the slot numbered by photoID; slot n maps to
                    // array index n-1.
                    if (!imgCamera.IsVisible || (isEdit && photoID == 1))
                    {
                        filepath_testimonial1 = objPhoto;
                        objPhoto = null;
                        arr_filepath_testimonial[0] = filepath_testimonial1;
                        // The bytes are read once, and the stream factory builds a fresh
                        // MemoryStream on each call, so the image source can be reloaded without
                        // reusing a consumed stream.
                        var bytes = await HttpGlobalFunction.ConvertImageToByteArray(filepath_testimonial1);
                        var imgBytes = bytes;
                        imgCamera.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
                        imgCamera.IsVisible = true; StkImgTestimonial1.IsVisible = true;
                        // Clearing isEdit before the upload means the next capture goes back to
                        // filling hidden slots.
                        isEdit = false;
                        await UploadAfterTakePhoto(filepath_testimonial1, 0);
                    }
                    else if (!ImgTestimonial2.IsVisible || (isEdit && photoID == 2))
                    {
                        filepath_testimonial2 = objPhoto;
                        objPhoto = null;
                        arr_filepath_testimonial[1] = filepath_testimonial2;
                        var bytes = await HttpGlobalFunction.ConvertImageToByteArray(filepath_testimonial2);
                        var imgBytes = bytes;
                        ImgTestimonial2.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
                        ImgTestimonial2.IsVisible = true; StkImgTestimonial2.IsVisible = true;
                        isEdit = false;
                        await UploadAfterTakePhoto(filepath_testimonial2, 1);
                    }
                    else if (!ImgTestimonial3.IsVisible || (isEdit && photoID == 3))
                    {
                        filepath_testimonial3 = objPhoto;
                        objPhoto = null;
                        arr_filepath_testimonial[2] = filepath_testimonial3;
                        var bytes = await HttpGlobalFunction.ConvertImageToByteArray(filepath_testimonial3);
                        var imgBytes = bytes;
                        ImgTestimonial3.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
                        ImgTestimonial3.IsVisible = true; StkImgTestimonial3.IsVisible = true;
                        isEdit = false;
                        await UploadAfterTakePhoto(filepath_testimonial3, 2);
                    }
                }
                // These lines run even when no photo was placed, so the testimonial stack becomes
                // visible after any attempt that did not throw.
                isPress_Camera = false;
                
                StkTestimonialImage.IsVisible = true;


            }
            catch
            {

            }
        }

        /// <summary>
        /// Gallery photos are checked for type and then for size. A valid photo is copied into the
        /// cache directory and compressed; otherwise the sentinels "Invalid_Type" or "Invalid_Size"
        /// are returned. Null means the picker was cancelled or an exception occurred.
        /// </summary>
        private async Task<string> PickPhoto()
        {
            try
            {
                // This timestamp only has one-second resolution, so two picks within the same
                // second map to the same cache file name.
                var todayDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");

                var photo = await MediaPicker.PickPhotoAsync();

                if (photo != null)
                {
                    var newFile = "";
                    imagetypecheck = GlobalFunctions.CheckImageFileType(photo);
                    if (imagetypecheck)
                    {
                        imagesizecheck = GlobalFunctions.CheckImageFileSize(photo);

                        if (imagesizecheck)
                        {
                            photo.FileName = "IMG_" + todayDate + ".jpg";
                            newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                            using (var stream = await photo.OpenReadAsync())
                            using (var newStream = File.OpenWrite(newFile))
                                await stream.CopyToAsync(newStream);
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
                   return newFile;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uploads one attachment and records its server file name at photoIndex. A failed or
        /// thrown upload leaves an empty string or the previous value in fileNameArray.
        /// </summary>
        private async Task UploadAfterTakePhoto(string mediaFile, int photoIndex)
        {
            try
            {
                string fileName = "";
                string xfilepath = mediaFile;

                if (xfilepath != null)
                {

                    string dataPath = xfilepath;
                    string tkApplnID = "";

                    var base64photo = await HttpGlobalFunction.UploadPhoto("Mobile_UploadLeaveAttachFile", dataPath, 0, tkApplnID, true);

                    // Any response containing "Fail" is treated as an error, and its slot name is
                    // set to empty.
                    if (!(base64photo.Contains("Fail")))
                    {
                        // Quotes become spaces and Trim removes them from the ends; for example,
                        // "\"abc.jpg\"" becomes "abc.jpg".
                        fileName = base64photo.Replace('"', ' ').Trim();
                    }
                    else
                    {
                        fileName = "";
                    } 
                    fileNameArray[photoIndex] = fileName;
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task<string> TakeAttachFilePhoto()
        {
            try
            {
                // The seven fractional-second digits make each capture's cache file name distinct
                // even for quick successive shots.
                var todayDate = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff");
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo != null)
                {
                    photo.FileName = "IMG_" + todayDate + ".jpg";
                    var newFile = System.IO.Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                    using (var stream = await photo.OpenReadAsync())
                    using (var newStream = System.IO.File.OpenWrite(newFile))
                        await stream.CopyToAsync(newStream);
                    await DependencyService.Get<ICompressImage>().CompressImage(newFile);

                    return newFile;
                }
                return null;
            }
            catch (Exception ex)
            {
                // Cancellation and errors both return null, and the caller reports that null as an
                // unavailable camera.
                Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
                return null;
            }
        }
        private void dtpTo_Clicked(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            try
            {
                // The integer "d" format gives the plain day number, for example 5 for the fifth.
                ToSelectDay.Text = dtpTo.Date.Day.ToString("d");
                // A fixed en-GB culture keeps the month abbreviation in English whatever the
                // device locale is.
                ToSelectMonth.Text = dtpTo.Date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));

                // Moving From back to To keeps the range non-negative before the total is
                // recomputed.
                if (dtpFrom.Date > dtpTo.Date)
                {
                    dtpFrom.Date = dtpTo.Date;
                }

                CalculatingDate();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The count is inclusive of both ends: the 10th to the 12th gives 2 + 1 = 3 days. Either
        /// half-day box halves the total, so 3 becomes 1.5, and a single day becomes 0.5.
        /// </summary>
        public void CalculatingDate()
        {
            TimeSpan dt = dtpTo.Date - dtpFrom.Date;
            double days = dt.TotalDays + 1;
            if (checkboxEveningLeave.IsChecked == true || checkboxMorningLeave.IsChecked == true)
            {
                days = days - (days * 0.5);
            }

            // The double is formatted with the current culture, so the decimal separator of half
            // days follows the device locale.
            Total.Text = days.ToString();
        }

        private void dtpFrom_Clicked(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {

            try
            {
                selectedDay.Text = dtpFrom.Date.Day.ToString("d");
                selectedMonth.Text = dtpFrom.Date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));

                if (dtpFrom.Date > dtpTo.Date)
                {
                    // Pushing To forward keeps From no later than To.
                    dtpTo.Date = dtpFrom.Date;
                }

                // While the update button is visible, To is always reset to From, which limits the
                // request to a single day, giving a total of 1 or 0.5.
                if (btnUpdate.IsVisible == true)
                {
                    dtpTo.Date = dtpFrom.Date;
                }

                CalculatingDate();
            }
            catch (Exception)
            {

            }
        }
    }
}
