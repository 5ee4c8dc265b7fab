/*
 * Shows a popup where the user records a visit check-in: a remark, an optional photo and the
 * current GPS position are sent to the server as one photo upload. The camera handlers fill the
 * first testimonial slot and `strPhotoPath`, and `Save_Clicked` later reads that path. `lat` and
 * `lng` are written by the location service's `locationObtained` event, which is hooked up in
 * `PopupPage_Appearing`. `Save_Clicked` then reads them after asking the service for a fresh fix.
 * On success the bound `VisitViewModel` is reset and reloaded, the popup closes, and a
 * `MessagingCenter` message is sent.
 */
using Acr.UserDialogs;
using ObveRia.Controls;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.Visit;
using ObveRia.Util;
using ObveRia.Util.GeoLocation;
using ObveRia.ViewModels.Visit;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

using System.IO;
using System.Globalization;
using System.Threading.Tasks;
using Telerik.XamarinForms.Input;
using System.Resources;
using System.Reflection;
using ObveRia.Helpers;
using Rg.Plugins.Popup.Pages;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VisitRequestPopUpPage : PopupPage
    {
        /// <summary>
        /// Name of the embedded resource set that localized titles and messages come from; it is
        /// looked up in the assembly that holds `TranslateExtension`.
        /// </summary>
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Declared `dynamic`, so the `GetString(name, ci)` calls below bind at run time and their
        /// results are used directly as strings.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Culture taken from the Multilingual plugin when the page is created; every message
        /// lookup on this page uses it.
        /// </summary>
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;

        /// <summary>
        /// Set while an upload is in progress so that a second Save tap returns early instead of
        /// starting another upload.
        /// </summary>
        bool clicksave;
        /// <summary>
        /// Set as soon as `Save_Clicked` gets past its guard; it blocks re-entry while an alert or
        /// upload from an earlier tap is still awaited.
        /// </summary>
        bool IsRemark;
        string message = "";
        string titleMessage = "";
        string loadingMessage = "";
        /// <summary>
        /// Platform location service resolved once per page; it both raises `locationObtained` and
        /// returns positions from `ObtainMyLocation`.
        /// </summary>
        ILocation loc = DependencyService.Get<ILocation>();
        bool isMoved;
        /// <summary>
        /// Date the page was opened for; it is compared with today after a successful upload to
        /// decide whether the view model's date must move to today.
        /// </summary>
        DateTime Selectdate = DateTime.Now;
        public DateTime CurrentDate = DateTime.Now.Date;
        public List<VisitModel> visit = new List<VisitModel>();
        public List<VisitModel> assign = new List<VisitModel>();
        VisitViewModel visitviewmodel;
        public string maporList;
        public int assignID;
        string strPhotoPath;
        public string filepath;
        /// <summary>
        /// Three photo slots, but this code only ever writes and clears index 0.
        /// </summary>
        public string[] arr_filepath_testimonial = new string[3];
        public string[] arr_base64_testimonial = new string[3];
        public string filepath_testimonial1;
        public bool isEdit = false;
        public int photoID;
        /// <summary>
        /// Last latitude and longitude delivered by `GeoLocationObtained`; both stay 0 until the
        /// first event arrives, and `Save_Clicked` treats 0,0 as having no fix.
        /// </summary>
        double lat;
        double lng;
        /// <summary>
        /// `OnTimerTick` reads this flag and returns false once it is set.
        /// </summary>
        bool isTimerStop;
        /// <summary>
        /// Counts ticks so that `OnTimerTick` requests a location only on every second tick.
        /// </summary>
        int updateCurentLocationCount;
        /// <summary>
        /// Filled with the list returned by `ObtainMyLocation` on timer ticks; `Save_Clicked` does
        /// not read it and uses `lat`/`lng` instead.
        /// </summary>
        private List<double> CURRENT_LOCATION = new List<double>();
        IVisitService VisitService;
        JObject visit_json;

        /// <summary>
        /// `pages` is compared with "map" after a successful save, and `assignid` chooses between
        /// the two upload payload formats. The view model is created with a null argument and used
        /// as the binding context. The passed calendar is moved to display today's date.
        /// </summary>
        public VisitRequestPopUpPage(DateTime selecteddate, string pages, int assignid, RadCalendar calendar)
        {
            Selectdate = selecteddate;
            this.assignID = assignid;
            maporList = pages;
            InitializeComponent();
            this.BindingContext = visitviewmodel = new VisitViewModel(null);
            VisitService = DependencyService.Get<IVisitService>();
            calendar.DisplayDate = CurrentDate;
        }
        /// <summary>
        /// Runs only when check-in photos are enabled in `App`. A null result from
        /// `TakeGPSVisitPhoto` (cancelled or failed capture) shows the localized "no camera" alert.
        /// Otherwise the new file goes into slot 0, its thumbnail is shown, and the camera button
        /// is hidden.
        /// </summary>
        async void Camera_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (App._UseCheckInPhoto)
                {
                    var source = await TakeGPSVisitPhoto();
                    if (source == null)
                    {
                        titleMessage = resmgr.GetString("Media", ci);
                        message = resmgr.GetString("NoCamera", ci);
                        // Alert style is chosen in a fixed order, the same order used throughout
                        // this page: the Acr dialog when the XF iOS flag is set, otherwise the
                        // Material dialog when XF is supported or on iOS, and otherwise the page's
                        // own `DisplayAlert`.
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }

                    }
                    else
                    {
                        if (source != null)
                        {
                            filepath = source;
                            // The photo is stored only when no photo is shown yet (camera button
                            // visible) or when a retake of photo 1 was requested. `isEdit` is
                            // cleared afterwards, so a later capture with the button hidden is not
                            // stored.
                            if (btnCamera.IsVisible || (isEdit && this.photoID == 1))
                            {
                                this.filepath_testimonial1 = source;
                                source = null;
                                arr_filepath_testimonial[0] = this.filepath_testimonial1;
                                imgCamera.Source = ImageSource.FromFile(this.filepath_testimonial1);
                                imgCamera.IsVisible = true;
                                StkImgTestimonial1.IsVisible = true;
                                StkImgTestimonial1.HeightRequest = 50;
                                imgCamera.HeightRequest = 50;
                                this.isEdit = false;
                                btnCamera.IsVisible = false;
                                this.strPhotoPath = filepath_testimonial1;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Tapping the thumbnail offers a retake or a delete. The choice is matched against the
        /// literal button texts, so Cancel or dismissing the sheet does nothing.
        /// </summary>
        async void OnTappedTestimonialImage1(object sender, EventArgs e)
        {
            try
            {
                var result = await DisplayActionSheet("Action", "Cancel", null, "Retake Photo", "Delete Photo");
                if (result == "Retake Photo")
                {
                    EditPhoto(1);
                }
                else if (result == "Delete Photo")
                {
                    DeletePhoto(1);
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Marks the next capture as a retake of photo 1 so that the slot check in `Camera_Tapped`
        /// passes even though `btnCamera` is hidden, then starts the capture without awaiting it.
        /// </summary>
        async void EditPhoto(int id)
        {
            try
            {
                this.isEdit = true;
                this.photoID = 1;
                Camera_Tapped(null, null);

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// For id 1, clears the stored base64 and path in slot 0 and `strPhotoPath`, hides the
        /// thumbnail, and shows the camera button again. A later Save then uploads with a null
        /// photo path.
        /// </summary>
        async void DeletePhoto(int id)
        {
            try
            {
                if (id == 1)
                {
                    btnCamera.IsVisible = true;
                    StkImgTestimonial1.IsVisible = false;
                    this.arr_base64_testimonial[0] = null;
                    this.arr_filepath_testimonial[0] = null;
                    strPhotoPath = null;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Captures a photo with `MediaPicker`, copies it into the app cache directory, and
        /// compresses it in place through the platform `ICompressImage` service. It returns the
        /// full path, or null if the user cancels or any step throws.
        /// </summary>
        async Task<String> TakeGPSVisitPhoto()
        {
            try
            {
                // Seven fractional-second digits give each capture a distinct file name, so a
                // retake does not overwrite an earlier file in the cache.
                var todayDate = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff");
                var photo = await MediaPicker.CapturePhotoAsync();
                if (photo != null)
                {
                    photo.FileName = "IMG_" + todayDate + ".jpg";
                    var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
                    using (var stream = await photo.OpenReadAsync())
                    using (var newStream = File.OpenWrite(newFile))
                        await stream.CopyToAsync(newStream);

                    // Compression runs on the copied file after both streams are disposed, so the
                    // copy is complete before the platform code opens it.
                    await DependencyService.Get<ICompressImage>().CompressImage(newFile);
                    return newFile;
                }
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"CapturePhotoAsync THREW: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Validates the remark, then, if GPS check-in is enabled, gets a position and uploads the
        /// photo path with a payload of position, remark and optional assignment id. The result
        /// text decides the alert shown. The flags are reset at the end, so a failed or finished
        /// attempt can be retried.
        /// </summary>
        private async void Save_Clicked(object sender, EventArgs e)
        {
            string remark = Remark.Text;
            try
            {
                titleMessage = resmgr.GetString("Daily Tasks", ci);
                message = resmgr.GetString("Please enter your remark", ci);
                // An early return here also skips the reset at the end of the method, so the
                // earlier call's flags stay set until that call finishes.
                if (IsRemark)
                {
                    return;
                }
                IsRemark = true;
                // An empty or null remark only shows the "Please enter your remark" alert.
                // `IsRemark` is cleared right away so that the user can correct the text and tap
                // Save again.
                if (remark == null || remark == "")
                {
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }

                    IsRemark = false;
                }
                else
                {
                    if (clicksave == true)
                    {
                        return;
                    }
                    clicksave = true;

                    // When GPS check-in is disabled, no upload happens and the method falls
                    // through to the flag reset.
                    if (App._UseGPSCheckIn == true)
                    {
                        // The requested fix arrives through `GeoLocationObtained`, which updates
                        // `lat`/`lng`. This depends on `PopupPage_Appearing` having subscribed
                        // that handler first.
                        await loc.ObtainMyLocation();//Invoke platform implementation
                        // The upload runs only when a position other than 0,0 is known, so a
                        // zero position (no fix yet) falls through to the "Waiting GPS Signal"
                        // alert.
                        if (lat != 0 || lng != 0)
                        {
                            Position myLocation = new Position(lat, lng);
                            var parameters = new Dictionary<string, string> { { "currentMenu", "Daily Tasks" } };
                            if (assignID == 0)
                            {
                                // Payload format without an assignment: lat, lng, remark and
                                // "Intime" joined by underscores. For example, 3.1, 101.6 and "Met
                                // client" give "3.1_101.6_Met client_Intime". The invariant
                                // culture keeps the decimal point as '.' whatever the device
                                // language is.
                                var lat_lng_remark_inorout = lat.ToString(CultureInfo.InvariantCulture) + "_" + lng.ToString(CultureInfo.InvariantCulture) + "_" + remark + "_Intime";
                                string result = await HttpGlobalFunction.UploadPhoto("UploadVisitLogPhoto", strPhotoPath, 0, lat_lng_remark_inorout, true, parameters);
                                // Any result containing "Success" counts as success. The view
                                // model's paging counters and both lists are cleared before the
                                // reload, so old rows and pins do not remain next to the reloaded
                                // ones.
                                if (result.Contains("Success"))
                                {
                                    visitviewmodel.currentRow = 0;
                                    visitviewmodel.assiOrder = 0;
                                    visitviewmodel.VisitList.Clear();
                                    visitviewmodel.VisitPinList.Clear();

                                    // `Selectdate` normally carries a time of day, so it differs
                                    // from today's midnight in most cases. The view model's date
                                    // is then set to today in "yyyy-MM-dd" form, and `CurrentDate`
                                    // is set to today at midnight.
                                    if (Selectdate != DateTime.Now.Date)
                                    {
                                        Selectdate = DateTime.Now;
                                        visitviewmodel.CurrentDate = Selectdate.ToString("yyyy-MM-dd");
                                        DateTime MinDate = Convert.ToDateTime(Selectdate.ToString("yyyy/MM/dd"));
                                        CurrentDate = MinDate;
                                    }
                                    // In map mode `IsMap` is set before the reload; both branches
                                    // then run the same load command.
                                    if (maporList == "map")
                                    {
                                        visitviewmodel.IsMap = true;
                                        await visitviewmodel.ExecuteLoadVisitListCommand();
                                    }
                                    else
                                    {
                                        await visitviewmodel.ExecuteLoadVisitListCommand();
                                    }

                                    // The popup is closed before the success alert, so the alert
                                    // appears after this page is gone.
                                    await PopupNavigation.Instance.PopAsync(true);
                                    message = resmgr.GetString("IntimeSuccess", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                                    }
                                    else
                                    {
                                        await DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                                else if (result.ToLower().Contains("network is unreachable"))
                                {
                                    message = resmgr.GetString("ConnectionWeak", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                                else
                                {
                                    message = resmgr.GetString("IntimeFail", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                            }
                            else if (assignID > 0)
                            {
                                // Payload format with an assignment: the id sits between the
                                // position and the remark, followed by two underscores before
                                // "Intime". For example, lat 3.1, lng 101.6, id 42 and remark "Met
                                // client" give "3.1_101.6_42_Met client__Intime".
                                var lat_lng_remark_inorout = lat.ToString(CultureInfo.InvariantCulture) + "_" + lng.ToString(CultureInfo.InvariantCulture) + "_" + assignID.ToString() + "_" + remark + "__Intime";
                                string result = await HttpGlobalFunction.UploadPhoto("UploadVisitLogPhoto", strPhotoPath, 0, lat_lng_remark_inorout, true, parameters);
                                titleMessage = resmgr.GetString("Daily Tasks", ci);
                                if (result.Contains("Success"))
                                {
                                    visitviewmodel.currentRow = 0;
                                    visitviewmodel.assiOrder = 0;
                                    visitviewmodel.VisitList.Clear();
                                    visitviewmodel.VisitPinList.Clear();

                                    if (Selectdate != DateTime.Now.Date)
                                    {
                                        Selectdate = DateTime.Now;
                                        visitviewmodel.CurrentDate = Selectdate.ToString("yyyy-MM-dd");
                                        DateTime MinDate = Convert.ToDateTime(Selectdate.ToString("yyyy/MM/dd"));
                                        CurrentDate = MinDate;
                                    }

                                    if (maporList == "map")
                                    {
                                        visitviewmodel.IsMap = true;
                                        await visitviewmodel.ExecuteLoadVisitListCommand();
                                    }
                                    else
                                    {
                                        await visitviewmodel.ExecuteLoadVisitListCommand();
                                    }

                                    await PopupNavigation.Instance.PopAsync(true);
                                    clicksave = false;
                                    message = resmgr.GetString("IntimeSuccess", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogSuccessConfig);
                                    }
                                    else
                                    {
                                        await DisplayAlert(titleMessage, message, "OK");
                                    }
                                }
                                else if (result.ToLower().Contains("network is unreachable"))
                                {
                                    message = resmgr.GetString("ConnectionWeak", ci);

                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await DisplayAlert(titleMessage, message, "OK");
                                    }

                                    clicksave = false;
                                    IsRemark = false;
                                }
                                else
                                {
                                    message = resmgr.GetString("IntimeFail", ci);
                                    if (App._IsSupportXF_Ios)
                                    {
                                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                                    }
                                    else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                                    {
                                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogDangerConfig);
                                    }
                                    else
                                    {
                                        await DisplayAlert(titleMessage, message, "OK");
                                    }
                                }

                                // In this branch the flags are cleared as soon as the result alert
                                // closes, and again by the reset at the end of the method.
                                IsRemark = false;
                                clicksave = false;
                            }

                            // Sent whenever a position other than 0,0 was known, whatever the
                            // upload result was, and also when `assignID` is negative and nothing
                            // was uploaded.
                            MessagingCenter.Send<VisitRequestPopUpPage, string>(this, "true", "true");
                        }
                        else
                        {
                            // Reached when no location event has set a non-zero `lat` or `lng`
                            // yet; the user is told to wait for a GPS signal and can tap Save
                            // again.
                            string gpsTitle = resmgr.GetString("Daily Tasks", ci);
                            string gpsMessage = resmgr.GetString("Waiting GPS Signal", ci);
                            if (App._IsSupportXF_Ios)
                            {
                                await UserDialogs.Instance.AlertAsync(gpsMessage, gpsTitle, "OK");
                            }
                            else if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                            {
                                await MaterialDialog.Instance.AlertAsync(gpsMessage, gpsTitle, "Ok", App.alertDialogWarningConfig);
                            }
                            else
                            {
                                await DisplayAlert(gpsTitle, gpsMessage, "OK");
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {

            }
            // Runs after every path that passes the guards, including a caught exception, so the
            // next Save tap is never blocked by a stale flag.
            isMoved = false;//Reset moveing & saving function
            clicksave = false;
            IsRemark = false;
        }

        /// <summary>
        /// Closes the topmost popup without uploading anything; captured photo files stay in the
        /// cache directory.
        /// </summary>
        private async void Cancel_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
        /// <summary>
        /// Subscribes to location updates each time the page appears. Without this step `lat`/`lng`
        /// stay 0 and every Save ends in the GPS-waiting alert.
        /// </summary>
        private void PopupPage_Appearing(object sender, System.EventArgs e)
        {
            loc.locationObtained += GeoLocationObtained;
        }

        /// <summary>
        /// Stores the latest coordinates from the location service; `Save_Clicked` reads them after
        /// awaiting `ObtainMyLocation`.
        /// </summary>
        public void GeoLocationObtained(Object ss, ILocationEventArgs ee)
        {
            lat = ee.lat;
            lng = ee.lng;
        }

        /// <summary>
        /// Timer callback: it returns true to keep ticking and false once `isTimerStop` is set. The
        /// location work is posted to the main thread, so the tick itself returns at once.
        /// </summary>
        bool OnTimerTick()
        {
            if (isTimerStop)
                return false;

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (App._UseGPSCheckIn)
                    {
                        updateCurentLocationCount = updateCurentLocationCount + 1;
                        // The counter goes 1 and then 2 over two ticks. On the second tick it is
                        // above 1, so it is reset to 0 and a location is requested, which gives
                        // one request every other tick.
                        if (updateCurentLocationCount > 1)
                        {
                            updateCurentLocationCount = 0;

                            CURRENT_LOCATION = await loc.ObtainMyLocation();
                        }
                    }

                }
                catch (Exception ex)
                {
                }
            });

            return true;
        }
    }
}
