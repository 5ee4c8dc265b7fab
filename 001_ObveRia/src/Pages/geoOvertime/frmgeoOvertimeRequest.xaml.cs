/*
 * Runs an overtime check-in or check-out screen for one request: it shows a clock seeded from the
 * server time, keeps a map on the device's location, and on a button tap may capture a photo
 * before handing coordinates, photo path and request ID to the view model's LoadExecuteCommand.
 * The constructor fetches the server time, resets whichever map is in use and checks location
 * permission or GPS. OnAppearing and OnDisappearing start and stop the one-second OnTimerTick and
 * attach or detach GeoLocationObtained on the location source chosen by App._UseXamarinGPS.
 * Location events write the shared lat and lng fields, which UploadCheckInOutPhoto later reads, so
 * a check uses the last fix received. App flags choose between two map controls, three alert
 * styles and two cameras.
 */
using ObveRia.Helpers;
using ObveRia.Util;
using ObveRia.Util.GeoLocation;
using ObveRia.Util.MapUtil;
using ObveRia.ViewModels.OvertimeRequestViewModel;
using Mapsui.Geometries;
using Newtonsoft.Json.Linq;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.geoOvertime
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmgeoOvertimeRequest : ContentPage
    {
        /// <summary>
        /// Request ID from the constructor, sent to the view model as AttendanceRequestIDval on
        /// each check-in or check-out.
        /// </summary>
        private string _CurrentRequestID;

        private OvertimeRequestViewModel OvertimeRequestViewModel;

        /// <summary>
        /// Latest fix from GeoLocationObtained; UploadCheckInOutPhoto reads these for the pin and
        /// the submitted coordinates, so they stay 0 until the first location event arrives.
        /// </summary>
        private double lat, lng;
        private ILocation loc = DependencyService.Get<ILocation>();
        private ObveRia.Util.FaceDetectionUtil.ICheckFaceDetection _checkFace = DependencyService.Get<ObveRia.Util.FaceDetectionUtil.ICheckFaceDetection>();
        /// <summary>
        /// Displayed clock; starts as device time, is replaced by the server time if that fetch
        /// succeeds, then advances one second per tick.
        /// </summary>
        private DateTime _servertime = DateTime.Now;
        private List<double> CURRENT_LOCATION = new List<double>();
        /// <summary>
        /// Looked up with the culture in ci for alert titles, messages and button texts; both
        /// fields are dynamic, so GetString is bound at run time.
        /// </summary>
        private dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        private dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        private JToken predefined_locations;
        /// <summary>
        /// Counts ticks between location refreshes in OnTimerTick.
        /// </summary>
        private int updateCurentLocationCount = 0;
        private bool isMoved = false;
        /// <summary>
        /// Guard flags that stop a second tap from starting another check-in or check-out while the
        /// first is still capturing its photo.
        /// </summary>
        public bool IsOvertimeIn = false;
        public bool IsOvertimeOut = false;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Shared by the constructor's GPS prompt and UploadCheckInOutPhoto; each sets them just
        /// before showing an alert.
        /// </summary>
        private string titleMessage = "";
        private string message = "";
        /// <summary>
        /// Last fix that moved the map, compared against new fixes on Android to decide whether to
        /// move again.
        /// </summary>
        private double lastLat = 0.0;
        private double lastLng = 0.0;
        /// <summary>
        /// Set in OnAppearing for the Mapsui map so the first accepted fix also recentres the view;
        /// cleared after that move.
        /// </summary>
        private bool _isfirsttimeNavigate = false;
        private bool _isDetail = false;
        /// <summary>
        /// _timerRunning is true while a Device.StartTimer loop is live, _stopTimer asks that loop
        /// to end at its next tick, and _pausedAt records when the page was hidden so the clock can
        /// catch up.
        /// </summary>
        private bool _timerRunning = false;
        private bool _stopTimer = false;
        private DateTime _pausedAt = DateTime.Now;

        private IGetLocation _getLocation;
        public frmgeoOvertimeRequest(string RequestID, bool Is_in, bool Detail)
        {
            InitializeComponent();

            _getLocation = new GetLocation();
                                   
            // Only one of the two buttons is shown, so the page acts as either a check-in or a
            // check-out screen.
            if (Is_in)
            {
                btnInTime.IsVisible = true;
                btnOutTime.IsVisible = false;
            }
            else
            {
                btnInTime.IsVisible = false;
                btnOutTime.IsVisible = true;
            } 

            _isDetail = Detail;
            // Detail mode disables both buttons; OnTimerTick keeps them disabled through
            // _isDetail.
            if (Detail)
            {
                btnInTime.IsEnabled = false;
                btnOutTime.IsEnabled = false;
            }
           
            _CurrentRequestID = RequestID;           
            // The view model is both the binding context and the object that performs the
            // submission.
            this.BindingContext = OvertimeRequestViewModel = new OvertimeRequestViewModel(this, 0,0);

            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    IconImageSource = "map.png";
                }

                // Marked running before starting so OnAppearing, which follows the constructor,
                // does not start a second timer.
                _timerRunning = true;
                Device.StartTimer(TimeSpan.FromSeconds(1), OnTimerTick);

                // Posted to the UI thread so the server-time fetch, map reset and GPS prompts can
                // await without blocking construction.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        Dictionary<string, string> HeaderInfo = new Dictionary<string, string>();
                        HeaderInfo.Add("currentMenu", "Overtime CheckIn/Out");

                        // A response of "false" keeps the device time; any other response must be
                        // JSON with a "data" date, and a parse error jumps to the empty catch,
                        // skipping the map reset and GPS checks below.
                        var response_servertime = await HttpGlobalFunction.HttpPostMobileApi("GpsLocation", "GetWebServerTime", null, true, HeaderInfo);
                        if (response_servertime != "false")
                        {
                            DateTime _server_datetime = JObject.Parse(response_servertime).GetValue("data").Value<DateTime>();
                            _servertime = _server_datetime;
                        }

                        // Clears leftovers from either map control; the built-in map also gets
                        // fresh pin and circle collections and a fixed starting view with a
                        // 0.05-degree span.
                        if (App._UseCustomOpenStreetMap)
                        {
                            MapSui.Drawables.Clear();
                            MapSui.Pins.Clear();
                        } else
                        {
                            customMap.IsNew = true;
                            customMap.Pins.Clear();
                            customMap.CustomPins = null;
                            customMap.CustomCircles = null;
                            customMap.CustomCircles = new List<CustomCircle>();
                            customMap.CustomPins = new System.Collections.ObjectModel.ObservableCollection<CustomPin>();
                            customMap.IsShowingUser = true;
                            Position _center_position = new Position(16.7983477, 96.1490031);
                            customMap.MoveToRegion(new MapSpan(_center_position, 0.05, 0.05));
                        }

                        await System.Threading.Tasks.Task.Delay(1000);

                        if (App._UseOTGPSCheckIn)
                        {
                            // On iOS the location permission is requested and, if granted, a first
                            // location is fetched from the source picked by App._UseXamarinGPS; a
                            // refusal leaves the page running with no fix.
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                var status_permission = await CheckPermissionsUtil.CheckAndAskPermission(Permission.LocationWhenInUse);
                                if (status_permission == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                                {
                                    if (App._UseXamarinGPS)
                                    {
                                        CURRENT_LOCATION = await _getLocation.ObtainMyLocation();
                                    } else
                                    {
                                        CURRENT_LOCATION = await loc.ObtainMyLocation();
                                    }
                                }
                            } else
                            {
                                if (Device.RuntimePlatform == Device.Android)
                                {
                                    titleMessage = ((string)resmgr.GetString("Location", ci));

                                    // On Android with GPS off the user can open the location
                                    // settings; declining shows a second notice, shows lblGPS,
                                    // disables both buttons and ends this setup.
                                    if (!loc.IsGPsEnabled())
                                    {
                                        message = ((string)resmgr.GetString("CheckGPS", ci));
                                        var answer = await DisplayAlert(titleMessage, message, ((string)resmgr.GetString("Yes", ci)), ((string)resmgr.GetString("No", ci)));
                                        if (answer) { await loc.ShowGPSLocationSetting(); }
                                        if (!answer)
                                        {
                                            message = ((string)resmgr.GetString("OpenGPSCheckInOut", ci));
                                            await DisplayAlert(titleMessage, message, "OK");

                                            lblGPS.IsVisible = true;
                                            btnInTime.IsEnabled = false;
                                            btnOutTime.IsEnabled = false;
                                            
                                            return;
                                        }
                                    }

                                    await System.Threading.Tasks.Task.Delay(1000);
                                }
                            }
                        }
                    }
                    catch (Exception exapp)
                    {

                    }
                });
            }
            catch (Exception ex)
            {
               
            }
        }

        /// <summary>
        /// Restarts the clock and location subscription after the page was hidden, and lays the
        /// page out for map or no-map mode.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Clearing the stop request first means a page that returns before the pending tick
            // fires keeps its existing timer, so only one loop runs.
            _stopTimer = false;
            if (!_timerRunning)
            {
                // Catches the clock up by the hidden time: hidden at 10:00:00 device time and
                // shown again at 10:00:30 adds 30 seconds to the displayed server time.
                _servertime = _servertime.Add(DateTime.Now - _pausedAt);
                _timerRunning = true;
                Device.StartTimer(TimeSpan.FromSeconds(1), OnTimerTick);
            }
     
            // Subscribes to the same source OnDisappearing unsubscribes from, so
            // App._UseXamarinGPS must not change while the page is shown.
            if (App._UseXamarinGPS)
            {
                _getLocation.locationObtained += GeoLocationObtained;
            }
            else
            {
                loc.locationObtained += GeoLocationObtained;
            }

            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                if (App._UseOTGPSCheckIn)
                {
                    stkMap.IsVisible = true;
                    if (App._UseCustomOpenStreetMap)
                    {
                        // Each visit with the Mapsui map adds an OpenStreetMap tile layer, turns
                        // on its own location layer and arms a first navigation to the next fix.
                        _isfirsttimeNavigate = true;
                        customMap.IsVisible = false;
                        MapSui.Map.Layers.Add(Mapsui.Utilities.OpenStreetMap.CreateTileLayer());
                        MapSui.IsVisible = true;
                        MapSui.MyLocationLayer.Enabled = true;
                        MapSui.MyLocationEnabled = true;
                    } else
                    {
                        customMap.IsVisible = true;
                    }

                    
                }
                else
                {
                    // Without GPS check-in the map is hidden and the clock, date and buttons move
                    // into the first three rows, with margins that pull them together.
                    stkMap.IsVisible = false;
                    Grid.SetRow(ServerTime, 0);
                    Grid.SetRow(ServerDate, 1);
                    Grid.SetRow(InAndOut, 2);
                    ServerTime.Margin = new Thickness(0, 70, 0, 0);
                    ServerDate.Margin = new Thickness(0, -130, 0, 0);
                    InAndOut.Margin = new Thickness(0, -150, 0, 0);
                }             
            }));
        }

        /// <summary>
        /// Stores the fix at once, then updates the map on the UI thread.
        /// </summary>
        public void GeoLocationObtained(object ss, ILocationEventArgs ee)
        {
            lat = ee.lat;
            lng = ee.lng;
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        // Only a change in both coordinates re-arms the map move; a change in just
                        // one keeps isMoved set. On other platforms isMoved is not cleared here,
                        // so after the first accepted fix later events do not move the map.
                        if (lat != lastLat && lng != lastLng)
                        {
                            isMoved = false;
                        }
                    }

                    // Fixes at 0,0 are ignored. isMoved keeps a repeated fix from moving the map
                    // again until the position changes.
                    if ((lat != 0 || lng != 0) && !isMoved)
                    {
                        lastLat = lat;
                        lastLng = lng;
                       
                        // The first fix after an OpenStreetMap appearance also recentres the view;
                        // later fixes only move that map's location marker, while the built-in map
                        // is recentred every time.
                        if (_isfirsttimeNavigate)
                        {
                            MoveToRegion(lat, lng, true);
                            _isfirsttimeNavigate = false;
                        } else
                        {
                            MoveToRegion(lat, lng, false);
                        }

                        isMoved = true;
                    }
                }
                catch (Exception ooo)
                {

                }
            });
        }

        /// <summary>
        /// Starts a check-in: takes a photo when both photo flags are on, otherwise submits at once
        /// when GPS check-in is on; with neither flag nothing is submitted.
        /// </summary>
        private async void btnInTimeClicked(object sender, EventArgs args)
        {
            if (IsOvertimeIn) return;
            IsOvertimeIn = true;

            try
            {
                if (App._UseOTCheckInPhoto && App._UseMobileOTCheckInOutPhoto)
                {
                    string objPhoto = string.Empty;
                    if (App.isUseInAppCamera)
                    {
                        // With the in-app camera the photo arrives later through the
                        // appcamera_photo message from CameraViewPage; removing any earlier
                        // subscription first keeps a repeat tap from running the handler twice.
                        await Navigation.PushModalAsync(new Pages.geoAttendance.CameraViewPage());

                        MessagingCenter.Unsubscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo");
                        MessagingCenter.Subscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo", async (a, arg) =>
                        {
                            string newFile = arg;

                            await Xamarin.Forms.DependencyService.Get<Services.ICompressImage>().CompressImage(newFile);
                            // The handler unsubscribes itself after the first photo, so each
                            // camera visit submits at most once.
                            MessagingCenter.Unsubscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo");

                            objPhoto = newFile;
                            UploadCheckInOutPhoto(objPhoto, true);
                        }, null);

                    } else
                    {
                        // A null result from a cancelled or failed capture is passed on, and
                        // UploadCheckInOutPhoto then shows the no-camera alert.
                        objPhoto = await TakeGPSAttendancePhoto();
                        UploadCheckInOutPhoto(objPhoto, true);
                    }
                } else {

                    if (App._UseOTGPSCheckIn)
                    {
                        UploadCheckInOutPhoto(null, true);
                    }                    
                }
                // UploadCheckInOutPhoto is async void and not awaited, so the guard is released
                // once the photo is taken or the camera page is pushed, before the submission
                // finishes.
                IsOvertimeIn = false;
            }
            catch (Exception ex)
            {
                // Picks one of three alert styles from the App flags, then frees the guard and
                // restores the check-in button.
                if (App._IsSupportXF_Ios) { await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Intime Fail", "Overtime CheckIn/Out", "OK"); }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS)) { await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: "Intime Fail", title: "Overtime CheckIn/Out", acceptButtonText: "Ok", configuration: App.alertDialogDangerConfig); }
                else { await DisplayAlert("Overtime CheckIn/Out", "Intime Fail", "OK"); }
                IsOvertimeIn = false;
                btnInTime.IsVisible = true;
                btnOutTime.IsVisible = false;
            }
        }

        /// <summary>
        /// Fills the view model with the check direction, photo path, request ID and coordinates,
        /// then runs LoadExecuteCommand to submit.
        /// </summary>
        private async void UploadCheckInOutPhoto(string objPhoto, bool isCheckIn)
        {
            try
            {
                titleMessage = ((string)resmgr.GetString("Media", ci));
                message = ((string)resmgr.GetString("NoCamera", ci));

                string PHOTO_PATH = null;
                if (App._UseOTCheckInPhoto && App._UseMobileOTCheckInOutPhoto)
                {
                    // When photos are required, a missing photo stops the submission after an
                    // alert.
                    if (objPhoto == null)
                    {
                        if (App._IsSupportXF_Ios) { await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK"); }
                        else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS)) { await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: message, title: titleMessage, acceptButtonText: "Ok", configuration: App.alertDialogWarningConfig); }
                        else { await DisplayAlert(titleMessage, message, "OK"); }
                        IsOvertimeIn = false;
                        return;
                    }
                    PHOTO_PATH = objPhoto;
                }

                if (App._UseOTGPSCheckIn)
                {
                    try
                    {
                        // Pins and centres on the last fix in lat and lng and submits those same
                        // values; without GPS check-in the coordinates are sent as 0.
                        AddPinToMap(lat, lng, PHOTO_PATH);
                        MoveToRegion(lat, lng);
                        OvertimeRequestViewModel.Lat = lat;
                        OvertimeRequestViewModel.Lng = lng;
                    }
                    catch (Exception o)
                    {

                    }
                } else
                {
                    OvertimeRequestViewModel.Lat = 0;
                    OvertimeRequestViewModel.Lng = 0;
                }

                OvertimeRequestViewModel.Isin = isCheckIn;
                OvertimeRequestViewModel.PhotoPath = PHOTO_PATH;
                OvertimeRequestViewModel.AttendanceRequestIDval = _CurrentRequestID;               
                // Exceptions thrown up to this point go to the empty catch, so this method shows
                // no alert for them.
                OvertimeRequestViewModel.LoadExecuteCommand.Execute(null);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Mirror of btnInTimeClicked for check-out, guarded by IsOvertimeOut and submitting with
        /// isCheckIn false.
        /// </summary>
        private async void btnOutTimeClicked(object sender, EventArgs args)
        {
            if (IsOvertimeOut) return; IsOvertimeOut = true;

            try
            {
                if (App._UseOTCheckInPhoto && App._UseMobileOTCheckInOutPhoto)
                {
                    string objPhoto = string.Empty;

                    if (App.isUseInAppCamera)
                    {
                        await Navigation.PushModalAsync(new Pages.geoAttendance.CameraViewPage());

                        MessagingCenter.Unsubscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo");
                        MessagingCenter.Subscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo", async (a, arg) =>
                        {
                            string newFile = arg;

                            await Xamarin.Forms.DependencyService.Get<Services.ICompressImage>().CompressImage(newFile);
                            MessagingCenter.Unsubscribe<Pages.geoAttendance.CameraViewPage, string>(this, "appcamera_photo");

                            objPhoto = newFile;
                            UploadCheckInOutPhoto(objPhoto, false);
                        }, null);
                    } else
                    {
                        objPhoto = await TakeGPSAttendancePhoto();
                        UploadCheckInOutPhoto(objPhoto, false);
                    }

                } else {

                    if (App._UseOTGPSCheckIn)
                    {
                        UploadCheckInOutPhoto(null, false);
                    }                    
                }
                IsOvertimeOut = false;
            }
            catch (Exception ex)
            {
                // On failure it shows the out-time alert, frees the guard and restores the
                // check-out button.
                if (App._IsSupportXF_Ios) { await Acr.UserDialogs.UserDialogs.Instance.AlertAsync("Outtime Fail", "Overtime CheckIn/Out", "OK"); }
                else if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS)) { await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message: "Outtime Fail", title: "Overtime CheckIn/Out", acceptButtonText: "Ok", configuration: App.alertDialogDangerConfig); }
                else { await DisplayAlert("Overtime CheckIn/Out", "Outtime Fail", "OK"); }
                IsOvertimeOut = false;
                btnOutTime.IsVisible = true;
                btnInTime.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns the name of the first predefined location whose radius contains the current lat
        /// and lng, "anywhere" when the list is empty, and an empty string when none match or on
        /// any error, including a null list.
        /// </summary>
        private string CheckCurrentLocationWithPredefinedLocations(int parCheckInType, int parCheckInOrder)
        {
            string locationName = "";
            try
            {
                if (predefined_locations.Count() == 0)
                {
                    return "anywhere";
                }

                foreach (JToken location in predefined_locations.Children())
                {
                    Position predefinedPosition = new Position((double)location["Lat"], (double)location["Lng"]);
                    Position currentPosition = new Position(lat, lng);

                    // DistanceTo is asked for kilometres and scaled to metres to compare with
                    // Radius: 0.05 km becomes 50 m, which falls inside a radius of 100.
                    double distanceInMeters = new Coordinates(predefinedPosition.Latitude, predefinedPosition.Longitude)
                        .DistanceTo(new Coordinates(currentPosition.Latitude, currentPosition.Longitude), UnitOfLength.Kilometers) * 1000;

                    // The test is strict, so a point exactly on the radius does not match, and the
                    // first match in list order wins.
                    if (distanceInMeters < (double)location["Radius"])
                    {
                        locationName = (string)location["LocationName"];
                        break;
                    }
                    locationName = "";
                }
            }
            catch (Exception)
            {
                locationName = "";
            }
            return locationName;
        }

        /// <summary>
        /// Runs every second for as long as it returns true. It returns false once the page has
        /// disappeared, and OnAppearing starts it again. The clock starts from the server time (or the device
        /// time if that fetch failed) and adds one second per tick, so it drifts if ticks are
        /// delayed.
        /// </summary>
        bool OnTimerTick()
        {
            // A stop request from OnDisappearing ends the loop here and clears _timerRunning so
            // OnAppearing knows to start a new one.
            if (_stopTimer)
            {
                _timerRunning = false;
                return false;
            }
            // The tick returns at once; the work below runs on the UI thread, and its awaited
            // location fetch can overlap the next tick's.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    _servertime = _servertime.AddSeconds(1);
                    txtServerTime.Text = _servertime.ToString("HH:mm:ss");
                    // Formats follow the current culture: a 24-hour time such as 14:05:09 and a
                    // full weekday and month name.
                    txtServerDate.Text = _servertime.ToString("dddd, dd-MMMM-yyyy");

                    if (App._UseOTGPSCheckIn)
                    {
                        // The counter reaches 2 on every second tick and resets to 0, so a
                        // location fetch starts about every two seconds.
                        updateCurentLocationCount = updateCurentLocationCount + 1;
                        if(updateCurentLocationCount > 1)
                        {
                            updateCurentLocationCount = 0;
                            if (App._UseXamarinGPS)
                            {
                                // With the Xamarin GPS source a fetch starts only while GPS is on;
                                // the other source is always asked.
                                if (loc.IsGPsEnabled())
                                {
                                    CURRENT_LOCATION = await _getLocation.ObtainMyLocation();
                                }
                            } else
                            {
                                CURRENT_LOCATION = await loc.ObtainMyLocation();
                            }
                        }

                        // The buttons follow the GPS state on every tick. This overrides the
                        // disabling done in the constructor when the user declines to open GPS,
                        // but keeps the buttons disabled in detail mode.
                        if (loc.IsGPsEnabled())
                        {
                            btnInTime.IsEnabled = !_isDetail;
                            btnOutTime.IsEnabled = !_isDetail;
                            lblGPS.IsVisible = false;
                        }
                        else {
                            btnInTime.IsEnabled = false;
                            btnOutTime.IsEnabled = false;
                            lblGPS.IsVisible = true;
                        }
                        
                    }
                }
                catch (Exception ex)
                {
                   
                }
            });
            
            return true;
        }

        /// <summary>
        /// Captures a photo with MediaPicker, copies it into the cache folder as IMG_ plus a
        /// yyyyMMdd_HHmmss timestamp, compresses it in place and returns the path; a cancelled
        /// capture or any error returns null.
        /// </summary>
        private async System.Threading.Tasks.Task<string> TakeGPSAttendancePhoto()
        {
            try
            {
                string todayDate = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var photo = await MediaPicker.CapturePhotoAsync();

                if (photo != null)
                {
                    photo.FileName = "IMG_" + (todayDate) + ".jpg";
                    string newFile = System.IO.Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                    // Both streams are disposed before compression, so the compressor works on the
                    // fully written file.
                    using (var stream = await photo.OpenReadAsync())
                    using (var newStream = System.IO.File.OpenWrite(newFile))
                        await stream.CopyToAsync(newStream);

                    await Xamarin.Forms.DependencyService.Get<Services.ICompressImage>().CompressImage(newFile);
                    return newFile;
                } else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// On the OpenStreetMap control the location marker is always updated but the view
        /// recentres only when isNavigate is true; the built-in map is recentred with a 200 m
        /// radius on every call.
        /// </summary>
        private void MoveToRegion(double lat, double lon, bool isNavigate = false)
        {
            try
            {
                if (App._UseCustomOpenStreetMap)
                {
                    MapSui.MyLocationLayer.UpdateMyLocation(new Mapsui.UI.Forms.Position(lat, lng));

                    if (isNavigate)
                    {
                        // FromLonLat takes longitude first and converts to the spherical Mercator
                        // coordinates the navigator uses.
                        MapSui.Navigator.NavigateTo(Mapsui.Projection.SphericalMercator.FromLonLat(lng, lat));
                    }
                } else
                {
                    customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(lat, lng), Distance.FromMeters(200)));
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Marks the check position on whichever map is in use, with the displayed server time and
        /// the photo path attached to the pin.
        /// </summary>
        private void AddPinToMap(double lat, double lon, string photoPath)
        {
            try
            {
                if (App._UseCustomOpenStreetMap)
                {
                    Mapsui.UI.Forms.Pin pmpin = new Mapsui.UI.Forms.Pin()
                    {
                        Label = "Current Location",
                        Address = "Arrived at",
                        Position = new Mapsui.UI.Forms.Position(lat, lon),
                        Color = Xamarin.Forms.Color.FromHex("#F63207"),
                        Type = Mapsui.UI.Forms.PinType.Pin,
                        Scale = 1
                    };

                    // The callout is drawn to an image stream and registered in Mapsui's
                    // BitmapRegistry, and the returned id becomes the callout content; pins added
                    // here are not removed, so each check adds another.
                    pmpin = MapsuiUtilFunctions.GetMasuiPinCalloutDesign(pmpin);
                    CustomOpenStreetPin cus_pin = new CustomOpenStreetPin
                    {
                        Pin = pmpin,
                        Address = txtServerTime.Text,
                        ImgPath = photoPath,
                        AddressColor = new SkiaSharp.SKColor(0, 0, 0)
                    };
                    cus_pin.CallOut = new CustomCallOut { Height = 120, Width = 100 };
                    var imgStreamCO = MapsuiUtilFunctions.GetCallOutMemoryStream(cus_pin);

                    var bitmapIdCO = Mapsui.Styles.BitmapRegistry.Instance.Register(imgStreamCO);
                    cus_pin.Pin.Callout.Content = bitmapIdCO;

                    MapSui.Pins.Add(pmpin);
                    cus_pin.Pin.ShowCallout();
                } else
                {
                    // The built-in map keeps one current-location pin: the first earlier pin with
                    // that label is removed before the new one is added.
                    CustomPin pin_delete = (from x in customMap.CustomPins
                                            where x.Pin.Label == "Current Location"
                                            select x).FirstOrDefault();

                    if (pin_delete != null)
                    {
                        customMap.CustomPins.Remove(pin_delete);
                    }

                    Position position = new Position(lat, lng);

                    CustomPin pin = new CustomPin();
                    pin.Pin = new Pin()
                    {
                        Type = PinType.Place,
                        Position = position,
                        Label = "Current Location",
                        Address = "Arrived at " + txtServerTime.Text
                    };
                    pin.Id = "UserMapInfo"; pin.IsAutoShow = true; pin.IsShowed = false; pin.ImgPath = photoPath;
                    customMap.IsNew = true;
                    customMap.CustomPins.Add(pin);
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Asks the timer to stop at its next tick, records when the page was hidden for
        /// OnAppearing's catch-up, and detaches the location handler.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _stopTimer = true;
            _pausedAt = DateTime.Now;
            if (App._UseXamarinGPS)
            {
                _getLocation.locationObtained -= GeoLocationObtained;
            } else
            {
                loc.locationObtained -= GeoLocationObtained;
            }            
        }

    }
}
