/*
 * Lets the user edit a visit's remark and up to three attached photos, then sends them to the
 * server. When the page appears it downloads the visit's stored images as base64 strings and fills
 * the hidden image slots, while camera captures fill the first hidden slot, or a chosen slot when
 * retaking. Each slot's content is kept at index 0 to 2 of two parallel arrays, one holding local
 * file paths and one holding base64 strings. On update each filled slot is uploaded, the returned
 * names are sent comma-joined with the remark, the remark is broadcast through MessagingCenter and
 * the page pops. Tapping an image offers retake, which sets isEdit and photoID before opening the
 * camera, or delete, which clears both arrays at that index.
 */
using Acr.UserDialogs;
using ObveRia.ViewModels.Visit;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitCheckInOutDetailPage : ContentPage
    {
        /// <summary>
        /// Resource base name that, together with the assembly holding Helpers.TranslateExtension,
        /// is used to look up the localized dialog and loading texts.
        /// </summary>
        private const string ResourceId = "ObveRia.Resources.AppResources";
        //
        //  Will attempt to load the translated resource related to the current culture
        //  on this platform.
        //
        private readonly dynamic resmgr =
            new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Culture passed to every resmgr.GetString call so messages follow the language chosen
        /// through the multilingual plugin; both fields are dynamic, so those calls are bound at
        /// run time.
        /// </summary>
        private readonly dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Set together with photoID by EditPhoto, so the next capture replaces slot photoID (1 to
        /// 3) instead of filling the first hidden slot; btnCamera_Clicked clears it once the photo
        /// is placed.
        /// </summary>
        public bool isEdit = false;
        public int photoID = 0;
        /// <summary>
        /// Last captured file path; the three fields below hold the capture for slots 1, 2 and 3.
        /// </summary>
        public string filepath = "";
        public string filepath_testimonial1 = "";
        public string filepath_testimonial2 = "";
        public string filepath_testimonial3 = "";
        /// <summary>
        /// Set true just before a capture starts and back to false after it finishes.
        /// </summary>
        bool isPress_Camera = false;
        /// <summary>
        /// Base64 images downloaded from the server for slots 1, 2 and 3.
        /// </summary>
        public string base64_testimonial1 = "";
        public string base64_testimonial2 = "";
        public string base64_testimonial3 = "";

        string message = "";
        string titleMessage = "";
        string loadingMessage = "";
        string self_rek = "";
        string assign_rek = "";
        /// <summary>
        /// Passed to every HTTP call on this page; nothing here adds entries to it.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Index 0, 1 and 2 map to imgCamera, ImgTestimonial2 and ImgTestimonial3, and a null entry
        /// means the slot has no content of that kind. When updating, a file path at an index is
        /// used before the base64 string at the same index.
        /// </summary>
        public string[] arr_filepath_testimonial = new string[3];
        public string[] arr_base64_testimonial = new string[3];
        /// <summary>
        /// Comma-joined upload results built in btnUpdateClicked and sent as AttachFileName.
        /// </summary>
        public string str_uploadjson = "";
        /// <summary>
        /// Extension returned with the downloaded images, reused when those base64 images are
        /// uploaded again.
        /// </summary>
        string base64Extension = "";
        string attname = "";
        int empID = 0;
        int VisitId = 0;
        /// <summary>
        /// Set to 1 after each camera attempt.
        /// </summary>
        int NeedAttachFile = 0;
        string LoadingMessage = string.Empty;
        /// <summary>
        /// Created by the four-argument constructor and used both as binding context and as the
        /// source of EmployeeId for the download request.
        /// </summary>
        VisitViewModel visitviewmodel;
        JObject request_json;
        string strPhotoPath;
        /// <summary>
        /// Builds only the UI; the view model and visit fields keep their defaults.
        /// </summary>
        public VisitCheckInOutDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prepares the page for one visit by storing the remark, visit id and attachment name;
        /// CurrentDate is not stored. The remark box is prefilled only when the remark is
        /// non-empty.
        /// </summary>
        public VisitCheckInOutDetailPage(string self_remark, int visitid, string CurrentDate, string attfilename)
        {
            InitializeComponent();

            // Chained assignment, so the same instance is the binding context and the field read
            // in ContentPage_Appearing.
            BindingContext = visitviewmodel = new VisitViewModel(null);
            self_rek = self_remark;
            VisitId = visitid;
            attname = attfilename;

            if(self_rek != null && self_rek != "")
            {
                this.txtRemark.Text = self_rek;
            }
        }


        /// <summary>
        /// Runs on every appearance and loads the visit's stored attachments into the slots. The
        /// response is expected to be JSON with a "data" list of base64 strings and an "extension"
        /// value. The loading indicator is hidden both on success and on any exception, and
        /// failures show no message.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (attname != null || attname != "")
            {
                try
                {
                    JObject _par = new JObject();
                    _par.Add("VisitID", VisitId);
                    _par.Add("EmployeeID", visitviewmodel.EmployeeId);
                    LoadingMessage = resmgr.GetString("Loading", ci);
                    UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.None);
                    // Posts VisitID and EmployeeID to the File controller; a reply that is not
                    // JSON makes JObject.Parse throw, which is caught below.
                    string getAttFile = await Util.HttpGlobalFunction.HttpPostMobileApi("File", "GetVisitAttachDownloadImage", _par, true, headers);

                    List<string> testimonialImageList = null;
                    JObject json_a = JObject.Parse(getAttFile);
                    if (json_a["data"] != null)
                    {
                        testimonialImageList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(json_a["data"].ToString());
                        base64Extension = json_a["extension"].ToString();

                        if (testimonialImageList == null)
                        {
                            StkTestimonialImage.IsVisible = false;
                        }
                        else if (testimonialImageList != null)
                        {
                            // Slots already visible are never overwritten. For example, with all
                            // slots hidden, four non-blank strings fill slots 1, 2 and 3 and the
                            // fourth is dropped.
                            for (int i = 0; i < testimonialImageList.Count; i++)
                            {
                                string testimonialImage = testimonialImageList[i];
                                if (!string.IsNullOrWhiteSpace(testimonialImage))
                                {
                                    if (imgCamera.IsVisible == false)
                                    {
                                        base64_testimonial1 = testimonialImage;
                                        // The stored image is shown in the first image that is
                                        // still hidden and kept at that slot's position in the
                                        // upload array. A null or blank entry is skipped.
                                        arr_base64_testimonial[0] = base64_testimonial1;
                                        // The bytes are captured by the lambda, so each time the
                                        // image opens its source it gets a fresh MemoryStream over
                                        // the same array. A string that is not valid base64 throws
                                        // FormatException, which ends the loop but keeps the slots
                                        // already filled.
                                        byte[] imageAsBytes = Convert.FromBase64String(testimonialImage);
                                        imgCamera.Source = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                                        imgCamera.IsVisible = true;
                                        StkImgTestimonial1.IsVisible = true;
                                    }
                                    else if (ImgTestimonial2.IsVisible == false)
                                    {
                                        base64_testimonial2 = testimonialImage;
                                        arr_base64_testimonial[1] = base64_testimonial2;
                                        byte[] imageAsBytes = Convert.FromBase64String(testimonialImage);
                                        ImgTestimonial2.Source = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                                        ImgTestimonial2.IsVisible = true;
                                        StkImgTestimonial2.IsVisible = true;
                                    }
                                    else if (ImgTestimonial3.IsVisible == false)
                                    {
                                        base64_testimonial3 = testimonialImage;
                                        arr_base64_testimonial[2] = base64_testimonial3;
                                        byte[] imageAsBytes = Convert.FromBase64String(testimonialImage);
                                        ImgTestimonial3.Source = ImageSource.FromStream(() => new MemoryStream(imageAsBytes));
                                        ImgTestimonial3.IsVisible = true;
                                        StkImgTestimonial3.IsVisible = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            StkTestimonialImage.IsVisible = false;
                        }

                        // The image container is shown after the loop whenever "data" is present
                        // in the response.
                        StkTestimonialImage.IsVisible = true;
                    }

                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
        }

        /// <summary>
        /// Validates the remark, uploads the attachments, posts the remark with the upload names,
        /// reports the result, broadcasts the remark and pops. The page and button are disabled
        /// while this runs so that repeated taps cannot start a second update.
        /// </summary>
        private async void btnUpdateClicked(object sender, EventArgs e)
        {
            VisitDetailPage.IsEnabled = false;

            try
            {
                titleMessage = resmgr.GetString("Daily Tasks", ci);
                message = resmgr.GetString("Please enter your remark", ci);

                string str_pic_base64 = "";

                btnUpdate.IsEnabled = false;

                // An empty remark shows a warning, re-enables the controls and returns before any
                // network call.
                if (this.txtRemark.Text == null || this.txtRemark.Text == "")
                {
                    // Dialog choice, repeated throughout this page: the _IsSupportXF_Ios flag uses
                    // Acr UserDialogs, the _IsSupportXF flag or iOS uses the Material dialog, and
                    // otherwise the built-in DisplayAlert is used.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS"))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }

                    VisitDetailPage.IsEnabled = true;
                    btnUpdate.IsEnabled = true;

                    return;
                }

                loadingMessage = resmgr.GetString("Updating", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, Acr.UserDialogs.MaskType.None);

                JObject _par = new JObject();

                _par.Add("VisitID", VisitId);
                _par.Add("Remark", this.txtRemark.Text);

                if (filepath_testimonial1 == null && filepath_testimonial2 == null && filepath_testimonial3 == null && base64_testimonial1 == null && base64_testimonial2 == null && base64_testimonial3 == null)
                {
                    _par.Add("AttachFileName", null);
                }
                else
                {
                    str_uploadjson = "";

                    // Indexes with neither a file path nor a base64 string are skipped and add
                    // nothing. For example, if slot 1 has a file whose upload returns "\"a.jpg\"",
                    // slot 2 is empty and slot 3 has base64 returning "\"b.jpg\"", quotes become
                    // spaces that Trim removes, giving "a.jpg,b.jpg," before the trailing comma is
                    // cut.
                    for (int i = 0; i < 3; i++)
                    {
                        if (arr_filepath_testimonial[i] != null)
                        {
                            string filepath;
                            filepath = arr_filepath_testimonial[i];

                            var filetype = "Mobile_UploadVisitAttachFile"; ;
                            string fileextension = "";

                            var uploadresult = await Util.HttpGlobalFunction.UploadPhoto(filetype, filepath, VisitId, fileextension, true, null, null);
                            // Any result containing "Fail" adds an empty entry, so a failed upload
                            // between two good ones gives "a.jpg,,b.jpg".
                            if (!uploadresult.Contains("Fail"))
                            {
                                str_pic_base64 = uploadresult.Replace('"', ' ').Trim();
                            }
                            else
                            {
                                str_pic_base64 = "";
                            }

                            str_uploadjson = str_uploadjson + str_pic_base64.ToString() + ",";
                        }
                        else if (arr_base64_testimonial[i] != null)
                        {
                            string base64;
                            base64 = arr_base64_testimonial[i];

                            var filetype = "Mobile_UploadVisitAttachFile"; ;
                            // Re-uploaded server images carry the downloaded extension, while
                            // camera files are uploaded with an empty extension.
                            string fileextension = base64Extension;

                            var uploadresult = await Util.HttpGlobalFunction.UploadBase64Photo(filetype, base64, VisitId, fileextension, true, null);
                            if (!uploadresult.Contains("Fail"))
                            {
                                str_pic_base64 = uploadresult.Replace('"', ' ').Trim();
                            }
                            else
                            {
                                str_pic_base64 = "";
                            }

                            str_uploadjson = str_uploadjson + str_pic_base64.ToString() + ",";
                        }
                    }

                    // Removes the trailing comma; when no slot had content the string stays empty
                    // and is still sent as AttachFileName.
                    if (str_uploadjson != "")
                    {
                        str_uploadjson = str_uploadjson.Remove(str_uploadjson.Length - 1);
                    }
                    _par.Add("AttachFileName", str_uploadjson);
                }

                JObject jtask_json = new JObject();

                // Success is decided only by the substring "Success" in the response body, and any
                // other reply shows UpdateFail.
                string htmlContent = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "Visit", "UpdateVisit", _par, true, headers);
                if (htmlContent.Contains("Success"))
                {
                    message = resmgr.GetString("UpdateSuccess", ci);

                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                }
                else
                {
                    message = resmgr.GetString("UpdateFail", ci);

                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                }

                // After either outcome the loading indicator is hidden, and then the remark is
                // sent under the "detail" message as the array [remark, "detail"], with this page
                // as sender, before popping back.
                UserDialogs.Instance.HideLoading();
                btnUpdate.IsEnabled = true;

                string[] objArray;
                objArray = new string[] { this.txtRemark.Text, "detail" };
                MessagingCenter.Send(this, "detail", objArray);

                await Shell.Current.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                btnUpdate.IsEnabled = true;
                VisitDetailPage.IsEnabled = true;

                message = resmgr.GetString("UpdateFail", ci);

                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, message, "OK");
                }
            }

            VisitDetailPage.IsEnabled = true;
        }

        /// <summary>
        /// Returns to the previous page without saving.
        /// </summary>
        async void BackButton(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// The chosen action is compared with the literal option texts, so labels and checks must
        /// change together; cancelling or dismissing the sheet does nothing. The handlers for slots
        /// 2 and 3 work the same way.
        /// </summary>
        private async void OnTappedTestimonialImage1(object sender, EventArgs e)
        {
            try
            {
                var action = await DisplayActionSheet("Action", "Cancel", null, "Retake Photo", "Delete Photo");
                if (action == "Retake Photo")
                {
                    EditPhoto(1);
                }
                else if (action == "Delete Photo")
                {
                    DeletePhoto(1);
                }
            }
            catch (Exception ex)
            {
            }
        }
        private async void OnTappedTestimonialImage2(object sender, EventArgs e)
        {
            try
            {
                var action = await DisplayActionSheet("Action", "Cancel", null, "Retake Photo", "Delete Photo");

                if (action == "Retake Photo")
                {
                    EditPhoto(2);
                }
                else if (action == "Delete Photo")
                {
                    DeletePhoto(2);
                }
            }
            catch (Exception ex)
            {
            }
        }
        private async void OnTappedTestimonialImage3(object sender, EventArgs e)
        {
            try
            {
                var action = await DisplayActionSheet("Action", "Cancel", null, "Retake Photo", "Delete Photo");
                if (action == "Retake Photo")
                {
                    EditPhoto(3);
                }
                else if (action == "Delete Photo")
                {
                    DeletePhoto(3);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Maps slot numbers 1 to 3 to isEdit and photoID and opens the camera, while other ids do
        /// nothing. btnCamera_Clicked is async void, so this returns before the capture finishes.
        /// </summary>
        private async void EditPhoto(int id)
        {
            try
            {
                if (id == 1)
                {
                    isEdit = true;
                    photoID = 1;
                    btnCamera_Clicked(null, null);
                }
                else if (id == 2)
                {
                    isEdit = true;
                    photoID = 2;
                    btnCamera_Clicked(null, null);
                }
                else if (id == 3)
                {
                    isEdit = true;
                    photoID = 3;
                    btnCamera_Clicked(null, null);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Captures a photo, copies it into the cache directory and compresses it in place through
        /// the platform ICompressImage service. The name uses the time down to ten-millionths of a
        /// second, so each capture gets its own file. Returns the path, or null on cancel or on any
        /// exception.
        /// </summary>
        private async Task<string> TakeAttachFilePhoto()
        {
            try
            {
                string todayDate = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff");
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo != null)
                {
                    photo.FileName = "IMG_" + todayDate + ".jpg";
                    var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                    // The using blocks close both streams before compression, so the copied file
                    // is complete and released first.
                    using (var stream = await photo.OpenReadAsync())
                    using (var newStream = File.OpenWrite(newFile))
                        await stream.CopyToAsync(newStream);
                    // compress image
                    await DependencyService.Get<Services.ICompressImage>().CompressImage(newFile);

                    return newFile;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"CapturePhotoAsync THREW: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Proceeds when any slot is hidden or a retake is pending, and otherwise shows the
        /// Uploadlimit warning. NoCamera is loaded first because a null path, from cancel or
        /// failure, is reported with it.
        /// </summary>
        private async void btnCamera_Clicked(object sender, EventArgs e)
        {
            if (imgCamera.IsVisible == false || ImgTestimonial2.IsVisible == false || ImgTestimonial3.IsVisible == false || isEdit)
            {
                titleMessage = resmgr.GetString("Media", ci);
                message = resmgr.GetString("NoCamera", ci);

                try
                {
                    string filepath;
                    isPress_Camera = true;

                    filepath = await TakeAttachFilePhoto();

                    if (filepath == null)
                    {
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                        {
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }
                    }
                    else if (filepath != null)
                    {
                        this.filepath = filepath;
        
                        // && binds tighter than ||, so each test reads "slot hidden, or retaking
                        // this slot", checked in slot order. For example, with all three slots
                        // visible and photoID 3, the first two tests fail and the third replaces
                        // slot 3.
                        if (imgCamera.IsVisible == false || isEdit && photoID == 1)
                        {
                            this.filepath_testimonial1 = filepath;
                            filepath = null;
                            // The file path now takes precedence over any base64 string still
                            // stored at this index when updating.
                            arr_filepath_testimonial[0] = filepath_testimonial1;
                            this.imgCamera.Source = ImageSource.FromFile(filepath_testimonial1);
                            imgCamera.IsVisible = true;
                            StkImgTestimonial1.IsVisible = true;
                            isEdit = false;

                        }
                        else if (ImgTestimonial2.IsVisible == false || isEdit && photoID == 2)
                        {
                            this.filepath_testimonial2 = filepath;
                            filepath = null;
                            arr_filepath_testimonial[1] = filepath_testimonial2;
                            this.ImgTestimonial2.Source = ImageSource.FromFile(filepath_testimonial2);
                            ImgTestimonial2.IsVisible = true;
                            StkImgTestimonial2.IsVisible = true;
                            isEdit = false;
                        }
                        else if (ImgTestimonial3.IsVisible == false || isEdit && photoID == 3)
                        {
                            this.filepath_testimonial3 = filepath;
                            filepath = null;
                            arr_filepath_testimonial[2] = filepath_testimonial3;
                            this.ImgTestimonial3.Source = ImageSource.FromFile(filepath_testimonial3);
                            ImgTestimonial3.IsVisible = true;
                            StkImgTestimonial3.IsVisible = true;
                            isEdit = false;
                        }
                    }

                    // Also reached when no photo was taken, so the container is shown and
                    // NeedAttachFile is set either way.
                    isPress_Camera = false;

                    StkTestimonialImage.IsVisible = true;

                    NeedAttachFile = 1;
                }
                catch (Exception ex)
                {

                }
            }
            else
            {
                message = resmgr.GetString("Uploadlimit", ci);
                titleMessage = resmgr.GetString("Daily Tasks", ci);
                
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await DisplayAlert(titleMessage, message, "OK");
                }
            }
        }

        /// <summary>
        /// Hides the slot and clears both array entries at that index, so btnUpdateClicked skips it
        /// and the slot becomes a target for the next capture. The filepath_testimonialN and
        /// base64_testimonialN fields keep their old values.
        /// </summary>
        private async void DeletePhoto(int id)
        {
            try
            {
                if (id == 1)
                {
                    imgCamera.IsVisible = false;
                    StkImgTestimonial1.IsVisible = false;
                    arr_filepath_testimonial[0] = null;
                    arr_base64_testimonial[0] = null;
                }
                else if (id == 2)
                {
                    ImgTestimonial2.IsVisible = false;
                    ImgTestimonial2.IsVisible = false;
                    arr_filepath_testimonial[1] = null;
                    arr_base64_testimonial[1] = null;
                }
                else if (id == 3)
                {
                    ImgTestimonial3.IsVisible = false;
                    ImgTestimonial3.IsVisible = false;
                    arr_filepath_testimonial[2] = null;
                    arr_base64_testimonial[2] = null;
                }

            }
            catch (Exception ex)
            {

            }
        }

        // ------------------------------- Cancel
        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Leaves the page without sending the remark or any photos.
            await Shell.Current.Navigation.PopAsync();
        }
    }
}
