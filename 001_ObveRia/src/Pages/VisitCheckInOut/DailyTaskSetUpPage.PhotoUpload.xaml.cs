/*
 * Handles the photo attachments and status controls of the daily task page. Up to three photos are
 * captured into the cache folder, compressed, shown in the first free image slot (or the one being
 * edited) and, when isSave is set, uploaded at once; UploadPhoto later sends every stored path or
 * base64 photo and joins the returned server names into the visit's AttachFileName. The Close and
 * Reschedule check boxes clear each other and set the visit status, and choosing Reschedule copies
 * the form into the visit model, uploads the photos and reopens the page with that model.
 * EditCondition locks the form by the saved status and the login employee, the combo boxes copy
 * the picked product and location ids into the save object, and the employee search waits 1.5
 * seconds after the last keystroke before loading the list.
 */
using System.Threading;
using ObveRia.Controls;
using ObveRia.ViewModels.Visit;
using ObveRia.Models.Local;
using ObveRia.Util;
using Telerik.XamarinForms.Input;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ObveRia.Services;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using Acr.UserDialogs;
using Telerik.XamarinForms.Primitives;
using System.IO;
using Plugin.Multilingual;
using System.Resources;
using System.Collections.Generic;
using Newtonsoft.Json;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using System.Linq;
using System.Threading.Tasks;
using static ObveRia.Util.HttpGlobalFunction;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        /// <summary>
        /// Uploads one photo by path and writes the server file name into fileNameArray at
        /// photoIndex. A null path writes nothing, and a reply containing "Fail" writes an empty
        /// string, so the slot reads as empty instead of keeping an older name. Exceptions,
        /// including a null reply, are swallowed and leave the slot unchanged.
        /// </summary>
        private async Task UploadAfterTakePhoto(string mediaFile, int photoIndex)
        {
            try
            {
                string fileName = "";
                switch (mediaFile)
                {
                    case null:
                        break;
                    case var _ when mediaFile != null:
                        {
                            string photoPath = mediaFile;
                            string folderPath = "";
                            string result = await HttpGlobalFunction.UploadPhoto("Mobile_UploadVisitAttachFile", photoPath, 0, folderPath, true);
                            if (!result.Contains("Fail"))
                            {
                                // Double quotes become spaces and Trim drops the outer ones, so a
                                // reply of abc.jpg wrapped in double quotes yields abc.jpg; quotes
                                // inside a name would stay as spaces.
                                fileName = result.Replace('"', ' ').Trim();
                            }
                            else
                            {
                                //有網路，但是上傳失敗
                                fileName = "";
                            }
                            //寫入圖片名稱陣列
                            fileNameArray[photoIndex] = fileName;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
            }
        }
        //儲存圖片路徑
        private async void SavePhoto(string objPhoto)
        {
            // The message is read up front but is only shown in the null branch.
            message = resmgr.GetString("NoPhoto", ci);

            try
            {
                switch (objPhoto)
                {
                    case null:
                        // The step after the switch also runs in this case, so the stack is shown
                        // again once the alert closes.
                        StkTestimonialImage.IsVisible = false;
                        // The Material dialog is used when App._IsSupportXF is set, or on iOS when
                        // App._IsSupportXF_Ios is not set; otherwise the built-in alert is shown.
                        if (App._IsSupportXF ||
                    (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(
                            message: message,
                            title: "Media",
                            okButtonText: "Ok",
                            configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert("Media", message, "OK");
                        }
                        break;
                    case var s when objPhoto != null:
                        {
                            // && binds tighter than ||, so a slot is taken if its image is hidden,
                            // or if editing is on and photoID names it. Slots are tried 1 to 3 in
                            // order: with slot 1 shown and slot 2 hidden, the photo goes to slot
                            // 2. If all three are shown and there is no edit target, nothing is
                            // stored and the photo is dropped.
                            if (!ImgTestimonial1.IsVisible || isEdit == true && photoID == 1)
                            {
                                filepath_testimonial1 = objPhoto;
                                objPhoto = null;
                                // arr_filepath_testimonial holds the local paths that UploadPhoto
                                // sends later; index 0 matches slot 1.
                                arr_filepath_testimonial[0] = filepath_testimonial1;

                                byte[] imgBytes = await ConvertImageToByteArray(filepath_testimonial1);
                                // The factory makes a new MemoryStream over the same bytes each
                                // time the image asks for one, so the source can be read more than
                                // once.
                                ImgTestimonial1.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
                                ImgTestimonial1.IsVisible = true;
                                StkImgTestimonial1.IsVisible = true;
                                // Clearing isEdit sends the next photo to a free slot instead of
                                // replacing this one again.
                                isEdit = false;

                                // With isSave set, the photo is uploaded now and its server name
                                // lands in fileNameArray[0]; otherwise only the path is kept for
                                // UploadPhoto.
                                if (isSave)
                                {
                                    await UploadAfterTakePhoto(filepath_testimonial1, 0, imgBytes);
                                }
                            }
                            else if (!ImgTestimonial2.IsVisible || isEdit == true && photoID == 2)
                            {
                                // Slot 2 repeats the slot 1 steps with index 1; slot 3 below uses
                                // index 2.
                                filepath_testimonial2 = objPhoto;
                                objPhoto = null;
                                arr_filepath_testimonial[1] = filepath_testimonial2;

                                byte[] imgBytes = await ConvertImageToByteArray(filepath_testimonial2);
                                ImgTestimonial2.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
                                ImgTestimonial2.IsVisible = true;
                                StkImgTestimonial2.IsVisible = true;
                                isEdit = false;

                                if (isSave)
                                {
                                    await UploadAfterTakePhoto(filepath_testimonial2, 1, imgBytes);
                                }
                            }
                            else if (!ImgTestimonial3.IsVisible || isEdit == true && photoID == 3)
                            {
                                filepath_testimonial3 = objPhoto;
                                objPhoto = null;
                                arr_filepath_testimonial[2] = filepath_testimonial3;

                                byte[] imgBytes = await ConvertImageToByteArray(filepath_testimonial3);
                                ImgTestimonial3.Source = ImageSource.FromStream(() => new MemoryStream(imgBytes));
                                ImgTestimonial3.IsVisible = true;
                                StkImgTestimonial3.IsVisible = true;
                                isEdit = false;
                                if (isSave)
                                {
                                    await UploadAfterTakePhoto(filepath_testimonial3, 2, imgBytes);
                                }
                            }
                            break;
                        }
                }
                StkTestimonialImage.IsVisible = true;
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Captures a photo with the device camera, copies it into the app cache as IMG_ plus the
        /// local time to the second and .jpg, hands that file to the platform ICompressImage
        /// service, and returns its path. Returns null when the capture is cancelled or any step
        /// throws.
        /// </summary>
        private async Task<string> TakeAttachFilePhoto()
        {
            try
            {
                string todayDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var photo = await MediaPicker.CapturePhotoAsync();
                switch (photo)
                {
                    case null:
                        return null;
                    default:
                        photo.FileName = "IMG_" + todayDate + ".jpg";
                        string newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                        // Both using blocks close their streams before compression starts, so the
                        // compressor gets a fully written file.
                        using (var stream = await photo.OpenReadAsync())
                        using (var newStream = File.OpenWrite(newFile))
                            await stream.CopyToAsync(newStream);

                        await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                        return newFile;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Close, Reschedule and Doing act as one choice. Checking Close clears the other two and
        /// sets status 1, and unchecking it sets status 0. If Reschedule's handler runs when that
        /// box is cleared, it writes status 0, so the status 1 assignment has to stay after the
        /// clears.
        /// </summary>
        private void CloseCheckBox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            switch (CloseCheckBox.IsChecked)
            {
                case true:
                    RescheduleCheckBox.IsChecked = false;
                    DoingCheckBox.IsChecked = false;
                    visitViewModel.saveVisitObj.status = 1;
                    break;
                default:
                    visitViewModel.saveVisitObj.status = 0;
                    break;
            }
        }
        /// <summary>
        /// Checking Reschedule clears Close and Doing. Unless the visit already has status 2, it
        /// copies the remark, reason and chosen date and time into visitModel, uploads the photos,
        /// opens a fresh page for that model and removes this one. Any failure, including one
        /// rethrown by UploadPhoto, is swallowed and leaves the user on this page.
        /// </summary>
        private async void RescheduleCheckBox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            try
            {
                switch (RescheduleCheckBox.IsChecked)
                {
                    case true:
                        CloseCheckBox.IsChecked = false;
                        DoingCheckBox.IsChecked = false;
                        // This guard also stops EditCondition, which checks this box for a
                        // rescheduled visit, from triggering a re-upload and navigation.
                        if (visitModel.status != 2)
                        {
                            visitViewModel.saveVisitObj.status = 2;
                            visitModel.remark = txtRemark.Text;
                            visitModel.reason = txtReason.Text;
                            DateTime selectDate = DutySwapSelected_date.Date;
                            TimeSpan selectTime = TimeControl.Time;
                            // Adding the TimeSpan to DateTime's minimum value splits it into hour,
                            // minute and second; 14:30:00 picked on a given day gives that day at
                            // 14:30:00. Any whole-day part of the span is dropped.
                            DateTime tmpTime = default(DateTime).Add(selectTime);
                            DateTime date_time = new DateTime(selectDate.Year, selectDate.Month, selectDate.Day, tmpTime.Hour, tmpTime.Minute, tmpTime.Second);
                            visitModel.assign_date = date_time;
                            await UploadPhoto();
                            // Pushing first and then removing this page replaces it in place in
                            // the navigation stack.
                            await Navigation.PushAsync(new DailyTaskSetUpPage(false, visitModel));//更改當前頁面:多傳一個visitModel參數
                            Navigation.RemovePage(this);//移除現有頁面
                        }
                        break;
                    default:
                        // Unchecking Reschedule resets the status to 0, the same as unchecking
                        // Close.
                        visitViewModel.saveVisitObj.status = 0;
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Works like the path-only overload but passes bytes already read for display, so the file
        /// is not read again. SavePhoto calls it when isSave is set.
        /// </summary>
        private async Task UploadAfterTakePhoto(string mediaFile, int photoIndex, byte[] imgBytes)
        {
            try
            {
                string fileName = "";
                switch (mediaFile)
                {
                    case null:
                        break;
                    case var _ when mediaFile != null:
                        {
                            //有網路，直接先上傳
                            string photoPath = mediaFile;
                            var photoBytes = imgBytes;
                            string result = await HttpGlobalFunction.UploadPhoto("Mobile_UploadVisitAttachFile", photoPath, photoBytes, true);
                            if (!result.Contains("Fail"))
                            {
                                fileName = result.Replace('"', ' ').Trim();
                            }
                            else
                            {
                                //有網路，但是上傳失敗
                                fileName = "";
                            }
                            //寫入圖片名稱陣列
                            fileNameArray[photoIndex] = fileName;
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
            }
        }

        //照片上傳
        private async Task UploadPhoto()
        {
            try
            {
                // When no image was changed, "-1" is stored as AttachFileName instead of a name
                // list, and nothing is uploaded.
                if (noChangeImages)//沒有更換圖片
                {
                    attachFileName = "-1";
                    visitViewModel.saveVisitObj.AttachFileName = attachFileName;
                    return;
                }

                // Slots 0 to 2 are sent in turn, with a local path taking priority over a base64
                // photo. Each reply adds a name plus a comma; an empty slot adds nothing and a
                // failed upload adds an empty name. If slots 0 and 2 return a.jpg and c.jpg and
                // slot 1 is empty, the result is a.jpg,c.jpg; if slot 1 had failed instead, it is
                // a.jpg,,c.jpg. Names therefore do not line up with slot positions.
                string tmpName = "";
                attachFileName = "";
                for (int i = 0; i < 3; i++)
                {
                    if (arr_filepath_testimonial[i] != null)
                    {
                        string photoPath = arr_filepath_testimonial[i];//圖片路徑
                        // The file is read again here, and names already stored in fileNameArray
                        // by SavePhoto are not consulted.
                        var photoBytes = await ConvertImageToByteArray(photoPath);//圖片binary
                        string result = await HttpGlobalFunction.UploadPhoto("Mobile_UploadVisitAttachFile", photoPath, photoBytes, true);//上傳                         
                        if (!result.Contains("Fail"))
                        {
                            tmpName = result.Replace('"', ' ').Trim();
                        }
                        else
                        {
                            //有網路，但是上傳失敗
                            tmpName = "";
                        }
                        attachFileName = attachFileName + tmpName.ToString() + ",";
                    }
                    else if (arr_base64_testimonial[i] != null)
                    {
                        string base64Photo = arr_base64_testimonial[i];
                        string apiName = "Mobile_UploadVisitAttachFile";
                        // base64Extension is a single field, so every base64 slot is sent with the
                        // same extension.
                        string extension = base64Extension;
                        string result = await UploadBase64Photo(apiName, base64Photo, extension, true);//上傳                         
                        if (!result.Contains("Fail"))
                        {
                            tmpName = result.Replace('"', ' ').Trim();
                        }
                        else
                        {
                            //有網路，但是上傳失敗
                            tmpName = "";
                        }
                        attachFileName = attachFileName + tmpName.ToString() + ",";
                    }
                }

                // If no slot added anything, AttachFileName stays an empty string.
                if (attachFileName != "")
                {
                    //去除最後一個逗號
                    attachFileName = attachFileName.Remove(attachFileName.Length - 1);
                }

                visitViewModel.saveVisitObj.AttachFileName = attachFileName;
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, this one rethrows, so the Reschedule handler
                // stops before navigating.
                throw;
            }
        }
        //取得登入資料
        private void GetLoginData()
        {
            try
            {
                // The JSON is read dynamically. If the string is malformed or userName is missing,
                // the exception is swallowed, and the name keeps its earlier value.
                if (!string.IsNullOrEmpty(loginData_string))
                {
                    dynamic loginJsonData = JsonConvert.DeserializeObject<object>(loginData_string);
                    loginEmployeeId = loginJsonData.valEmpID;
                    loginEmployeeName = loginJsonData.userName.ToString();
                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Puts the page into edit mode: it shows the remark and check box areas, sets the title
        /// from the "Edit" resource and locks inputs by the saved status. Because
        /// visitModel.employeeid is compared with loginEmployeeId, GetLoginData needs to have
        /// loaded that id beforehand.
        /// </summary>
        private void EditCondition()
        {
            try
            {
                Edit = true;
                RemarkStk.IsVisible = true;
                CheckBoxStk.IsVisible = true;
                title = resmgr.GetString("Edit", ci);
                DailyTaskTitle.Text = title;
                // Anyone other than the visit's employee gets the check boxes and the remark
                // disabled.
                if (visitModel.employeeid != loginEmployeeId)//非當事人不可修改
                {
                    CheckBoxStk.IsEnabled = false;
                    RemarkStk.IsEnabled = false;
                }
                switch (visitModel.status)
                {
                    case 1:
                        // Checking Close can run its handler, which writes status 1 into the save
                        // object; closed and rescheduled visits both lock the employee, location
                        // and date.
                        CloseCheckBox.IsChecked = true;
                        EmployeeListView.IsReadOnly = true;
                        LocationListView.IsReadOnly = true;
                        DutySwapSelected_date.IsEnabled = false;
                        CheckBoxStk.IsEnabled = false;
                        break;
                    case 2:
                        RescheduleCheckBox.IsChecked = true;
                        CheckBoxStk.IsEnabled = false;
                        EmployeeListView.IsReadOnly = true;
                        LocationListView.IsReadOnly = true;
                        DutySwapSelected_date.IsEnabled = false;
                        break;
                    case 3:
                        DoingCheckBox.IsChecked = true;
                        // Status 3 checks Doing and re-enables MainStk; any other status leaves
                        // the form as set above.
                        MainStk.IsEnabled = true;
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {

            }
        }

        //品牌關鍵字搜尋
        private void RadComboBox_SelectionChanged(object sender, ComboBoxSelectionChangedEventArgs e)
        {
            try
            {
                // When the selection is cleared, AddedItems is empty and FirstOrDefault returns
                // null, so the earlier product id stays. An item of another type makes the cast
                // throw, and that exception is swallowed.
                Products products = (Products)e.AddedItems.FirstOrDefault();
                if (products != null)
                {
                    visitViewModel.saveVisitObj.prdouctID = products.ProductID;
                }
            }
            catch
            {
            }
        }
        //地點選擇
        private void LocationComboBox_SelectionChanged(object sender, ComboBoxSelectionChangedEventArgs e)
        {
            try
            {
                // Same pattern as the product box, copying ScheduleId into scheduleID.
                TaskLocation taskLocation = (TaskLocation)e.AddedItems.FirstOrDefault();
                if (taskLocation != null)
                {
                    visitViewModel.saveVisitObj.scheduleID = taskLocation.ScheduleId;
                }
            }
            catch
            {
            }
        }
        //監聽cutEntry
        private void ShowPopup(object sender, FocusEventArgs e)
        {
            // Focusing the entry opens the employee picker popup and takes focus off the list
            // view.
            popup.IsOpen = true;
            EmployeeListView.Unfocus();
        }
        //監聽TextChanged執行rest api
        private async void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            //取得搜尋keyword
            string keyword = e.NewTextValue;
            //如果是空值以空值的方式回傳，不然會報NULL錯誤
            if (string.IsNullOrWhiteSpace(keyword))
            {
                keyword = string.Empty;
            }
            //取得搜尋輸入值
            visitViewModel.EmpName = keyword;

            // Resetting currentRow starts the list from its first row for the new keyword.
            visitViewModel.currentRow = 0;

            try
            {
                //節流，等待使用者是否輸入完成才搜尋
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                // OnlyOnRanToCompletion skips the load when the delay is cancelled; the awaited
                // continuation then reports cancellation, which the catch swallows. The load runs
                // on the UI context captured here.
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(async task => await visitViewModel.ExecuteLoadTeamMemberListCommand(),
                        CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
            TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
            }
        }
    }
}
