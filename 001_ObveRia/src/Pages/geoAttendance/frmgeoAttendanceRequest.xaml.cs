/*
 * Runs the check-in / check-out page, which lets the user check in or out by GPS position or by
 * nearby Bluetooth beacons. A repeating tick advances a clock seeded from the view model's server
 * time. Every second tick it refreshes the location, and it enables or disables the In/Out buttons
 * from the state of GPS and the Bluetooth adapter. Location events store lat/lng and recenter the
 * map once per change of position. The In button refuses to check in before the earliest allowed
 * time. In Bluetooth mode it records the action in checkInOutType and starts a scan, and
 * BeaconDeviceScanResult later runs CheckIn or CheckOut when a predefined beacon is seen.
 */
using ObveRia.ViewModels.geoAttendanceViewModel;
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.InputControls;
using Xamarin.Essentials;
using ObveRia.Models.Local;
using System.Linq.Expressions;
using ObveRia.Views;
using ObveRia.Services;
using ObveRia.Services.LocalNotificationService;
using ObveRia.Resources;
using ObveRia.Util.FaceDetectionUtil;
using ObveRia.Util.MapUtil;
using Mapsui.UI.Forms;
using Mapsui.Utilities;
using System.Collections.Generic;
using Mapsui.Geometries;
using Mapsui.Projection;
using Mapsui.Layers;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Util.GeoLocation;

namespace ObveRia.Pages.geoAttendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        /// <summary>
        /// Manifest name of the string resources; resmgr looks up localized alert texts with the
        /// culture in ci, and both are dynamic so GetString is bound at runtime.
        /// </summary>
        private const string ResourceId = "ObveRia.Resources.AppResources";
        private dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        private dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

        public bool IsIn;
        public bool IsOut;
        private string titleMessage = "";
        private string message = "";
        private string loadingMessage = "";

        IGetLocation _getLocation;

        private geoAttendanceViewModel geoAttendanceViewModel;
        /// <summary>
        /// Latest known coordinates, written by both location paths; a value of 0 for either is
        /// treated as having no GPS fix yet.
        /// </summary>
        private double lat;
        private double lng;
        private int direction;
        /// <summary>
        /// Stays at default(DateTime), whose Year is 1, until the first tick copies the view
        /// model's ServerTime; after that it is advanced locally by one second per tick.
        /// </summary>
        private DateTime _servertime;
        private Newtonsoft.Json.Linq.JToken predefined_locations;
        private List<GpsLog> lstLog = new List<GpsLog>();
        /// <summary>
        /// Counts ticks so that the location is refreshed only on every second tick.
        /// </summary>
        private int updateCurentLocationCount;
        /// <summary>
        /// True once the map has been recentered on the current position, so later events with the
        /// same coordinates don't move it again.
        /// </summary>
        private bool isMoved;
        /// <summary>
        /// When set, OnTimerTick returns false instead of true.
        /// </summary>
        private bool isTimerStop;
        /// <summary>
        /// Set once a matching beacon is found; BluetoothScanTimer then returns false and stops
        /// restarting iOS scans.
        /// </summary>
        private bool isBluetoothTimerStop;
        private List<Notifications> objNotification = new List<Notifications>(); 
        private Shift objSelectedShift;
        public GpsLog InOutImage { get; set; }
        ILocation loc = DependencyService.Get<ILocation>();
        private Services.IMinewBeacon BeconSDK = DependencyService.Get<Services.IMinewBeacon>();

        /// <summary>
        /// Coordinates at which the map was last recentered, compared in GeoLocationObtained to
        /// decide whether isMoved is cleared.
        /// </summary>
        private double lastLat = 0d;
        private double lastLng = 0d;
        /// <summary>
        /// Beacon identifiers from the latest scan, matched against predefined serial numbers with
        /// colons removed and lowercased.
        /// </summary>
        private string[] scanResult;

        /// <summary>
        /// Set by the button handler before a scan starts, because the scan result arrives later in
        /// BeaconDeviceScanResult and must know which action to run.
        /// </summary>
        private int checkInOutType = 0;// checkin 0 , checkout 1

        private Dictionary<string, string> headers = new Dictionary<string, string>();

        private bool _isfirsttimeNavigate = false;

        private Random random;

        ILocalNotificationService notificationManager;

        /// <summary>
        /// Holds [latitude, longitude] from the last location request; an empty list means no fix,
        /// and any non-empty list must have at least two elements.
        /// </summary>
        private List<double> CURRENT_LOCATION = new List<double>();
        private string strCurrentZoneID = "0";
        private bool bluetoothCheck = true;

        /// <summary>
        /// On Android at or above this OS version, Bluetooth mode also requires GPS to be on before
        /// the buttons are enabled.
        /// </summary>
        private readonly double AndroidVersion = 10d;

        private string searchingMessage = string.Empty;
        private string RestrictedSelectShift = string.Empty;

        private ICheckFaceDetection _checkFace = DependencyService.Get<ICheckFaceDetection>();

        public frmgeoAttendanceRequest()
        {
            // The same instance serves as binding context and as the field, so code-behind reads
            // the values the bindings show.
            this.BindingContext = geoAttendanceViewModel = new geoAttendanceViewModel();
            notificationManager = DependencyService.Get<ILocalNotificationService>();

            random = new Random();
            InitializeComponent();

            _getLocation = new GetLocation();

            // Starts as the opposite of the current map setting, so the first OnAppearing on
            // Android sees a mismatch and builds the matching map control.
            _changeMapControl = !App._UseCustomOpenStreetMap;
            
            EventLog("0");
            if (!App._UseGPSCheckIn)
            {
                CloseMapUI();
            }

            headers.Add("currentMenu", "Mobile CheckIn/Out");

            if (Device.RuntimePlatform == Device.iOS)
            {
                Icon = "list.png";

            }

            try
            {
                // On iOS this replaces the icon set just above, so the page ends up with map.png.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Icon = "map.png";
                }
            }
            catch (Exception ex)
            {
            }
        }

        private bool _changeMapControl = false;
        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // The map controls are rebuilt only when the OpenStreetMap setting differs from
                // the one used last time.
                if (Device.RuntimePlatform == Device.Android && _changeMapControl != App._UseCustomOpenStreetMap)
                {
                    _changeMapControl = App._UseCustomOpenStreetMap;

                    if (App._UseCustomOpenStreetMap)
                    {

                        customMap.IsVisible = false;
                        // Makes the next location event call MoveToRegion with true for the first
                        // navigation on the new map.
                        _isfirsttimeNavigate = true;

                        // Existing layers are cleared first so that repeated switches don't stack
                        // several tile layers.
                        MapSui.Map.Layers.Clear();
                        MapSui.Map.Layers.Add(OpenStreetMap.CreateTileLayer());
                        MapSui.IsVisible = true;
                    }
                    else
                    {
                        MapSui.IsVisible = false;
                        customMap.IsVisible = true;
                    }
                }

                if (App._UseCustomOpenStreetMap)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MapSui.MyLocationLayer.Enabled = true;
                        MapSui.MyLocationEnabled = true;
                    });
                }
                else
                {
                    if (App.isDarkMode)
                    {
                        // Reuses the stored lat/lng, which are still 0 if no location has arrived
                        // yet.
                        MoveToRegion(lat, lng, false);
                    }
                }
            }
            catch (Exception e)
            {
            }

        }

        /// <summary>
        /// Each call advances the clock by exactly one second, so it expects a one-second interval.
        /// The work is posted to the main thread, and true is returned at once whatever that work
        /// does, unless isTimerStop is set.
        /// </summary>
        private bool OnTimerTick()
        {

            if (isTimerStop) return false;

            Device.BeginInvokeOnMainThread(async () =>
            {

                try
                {
                    // Year 1 means the clock has not been seeded from the server yet.
                    if (_servertime.Year == 1) _servertime = geoAttendanceViewModel.ServerTime;

                    _servertime = _servertime.AddSeconds(1);
                    txtServerTime.Text = _servertime.ToString("HH:mm:ss");
                    txtServerDate.Text = _servertime.ToString("dddd, dd-MMMM-yyyy");


                    if (App._UseGPSCheckIn)
                    {
                        // Example: the counter goes 0→1 with no refresh, then 1→2, which is above
                        // 1, so the location is refreshed and the counter resets to 0.
                        updateCurentLocationCount++;
                        if (updateCurentLocationCount > 1)
                        {
                            updateCurentLocationCount = 0;

                            // With the Xamarin GPS option, the location is requested only while
                            // GPS is enabled, so CURRENT_LOCATION keeps its old value otherwise;
                            // the other path always asks loc.
                            if (App._UseXamarinGPS)
                            {
                                if (loc.IsGPsEnabled())
                                {
                                    CURRENT_LOCATION = await _getLocation.ObtainMyLocation();
                                }
                            }
                            else
                            {
                                CURRENT_LOCATION = await loc.ObtainMyLocation();
                            }

                            AddCurrentLocationPin();
                        }

                        // In Bluetooth mode the buttons require a powered-on adapter and, on
                        // Android at or above AndroidVersion, GPS as well. Each failing check
                        // disables both buttons and returns early, skipping the remaining checks.
                        if (bluetoothcheckbox.IsChecked == true)
                        {
                            if (geoAttendanceViewModel.adapter == null)
                            {
                                geoAttendanceViewModel.adapter = Plugin.BluetoothLE.CrossBleAdapter.Current;
                            }
                            if (Plugin.BluetoothLE.CrossBleAdapter.Current.Status != Plugin.BluetoothLE.AdapterStatus.PoweredOn)
                            {
                                btnInTime.IsEnabled = false;
                                btnOutTime.IsEnabled = false;
                                lblBluetooth.Text = "Please open Bluetooth to CheckIn/Out.";
                                lblBluetooth.TextColor = Color.OrangeRed;
                                lblBluetooth.IsVisible = true;

                                return;
                            }

                            if (loc.IsGPsEnabled() == false && Device.RuntimePlatform == Device.Android && App.OSVersion >= AndroidVersion)
                            {
                                btnInTime.IsEnabled = false;
                                btnOutTime.IsEnabled = false;
                                lblBluetooth.Text = "Please open GPS to CheckIn/Out.";
                                lblBluetooth.TextColor = Color.OrangeRed;
                                lblBluetooth.IsVisible = true;
                                return;
                            }
                            EnableInOutButton();
                            lblNoti.IsVisible = false;
                            return;

                        }

                    }
                    else
                    {
                        // Same Bluetooth checks when GPS check-in is off, except that iOS enables
                        // the buttons without checking GPS.
                        if (bluetoothcheckbox.IsChecked == true)
                        {
                            if (geoAttendanceViewModel.adapter == null)
                            {
                                geoAttendanceViewModel.adapter = Plugin.BluetoothLE.CrossBleAdapter.Current;
                            }
                            if (Plugin.BluetoothLE.CrossBleAdapter.Current.Status != Plugin.BluetoothLE.AdapterStatus.PoweredOn)
                            {
                                btnInTime.IsEnabled = false;
                                btnOutTime.IsEnabled = false;
                                lblBluetooth.Text = "Open Bluetooth to CheckIn/Out!";
                                lblBluetooth.TextColor = Color.OrangeRed;
                                lblBluetooth.IsVisible = true;


                                return;
                            }
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                EnableInOutButton();
                                return;
                            }
                            else
                            {
                                if (App.OSVersion >= AndroidVersion)
                                {
                                    if (loc.IsGPsEnabled() == false)
                                    {
                                        btnInTime.IsEnabled = false;
                                        btnOutTime.IsEnabled = false;
                                        lblBluetooth.Text = "Open GPS to CheckIn/Out!";
                                        lblBluetooth.TextColor = Color.OrangeRed;
                                        lblBluetooth.IsVisible = true;
                                        return;
                                    }
                                    EnableInOutButton();
                                }
                                else
                                {
                                    EnableInOutButton();
                                }
                            }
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
        /// On iOS it restarts the beacon scan on every tick until a match sets
        /// isBluetoothTimerStop; on other platforms it only keeps returning true.
        /// </summary>
        private bool BluetoothScanTimer()
        {


            if (isBluetoothTimerStop)
                return false;

            if (Device.RuntimePlatform == Device.iOS)
            {
                BeconSDK.StartScan();
            }
            return true;
        }








        public void BeaconDeviceScanResult(object ss, IBeaconList ee)
        {
            scanResult = ee.BeaconList;
            // Example: a serial "AB:CD:EF" becomes "abcdef" and must appear exactly in scanResult.
            // The first matching predefined device wins; with no match nothing happens and
            // scanning goes on.
            var tmp_device = geoAttendanceViewModel.PredefineBluetoothDevices.Where(x => scanResult.Contains(x.SerialNo.Replace(":", "").ToLower())).FirstOrDefault();
            if (tmp_device != null)
            {
                geoAttendanceViewModel.detectedBLE = tmp_device;
                // Scanning is stopped both through the view model command and in the SDK, and the
                // flag also stops the iOS restart timer, before the check-in or check-out runs.
                geoAttendanceViewModel.StopScanCommand.Execute(null);
                isBluetoothTimerStop = true;
                BeconSDK.StopScan();

                EnableInOutButton();
                lblBluetoothStatus.IsVisible = false;

                if (checkInOutType == 0)
                {
                    CheckIn();
                }
                else
                {
                    CheckOut();
                }


            }
        }


        public void GeoLocationObtained(object ss, ILocationEventArgs ee)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // The coordinates are stored even in Bluetooth mode, before the early return
                    // below.
                    lat = ee.lat;
                    lng = ee.lng;

                    if (bluetoothcheckbox.IsChecked == true)
                    { // checkin/out via bluetooth
                      // see this.OnTimerTick()
                        return;
                    }

                    // This branch does not return, so the coordinate checks below still run after
                    // the GPS warning is shown.
                    if (loc.IsGPsEnabled() == false)
                    {
                        btnInTime.IsEnabled = false;
                        btnOutTime.IsEnabled = false;
                        lblNoti.TextColor = Color.OrangeRed;
                        lblNoti.Text = "Open GPS to CheckIn/Out!";
                        lblNoti.IsVisible = true;
                    }

                    if (lat != 0 && lng != 0)
                    {
                        if (bluetoothcheckbox.IsChecked == false)
                        {
                            btnInTime.IsEnabled = true;
                            btnOutTime.IsEnabled = true;
                            lblNoti.IsVisible = false;
                        }
                    }
                    else
                    {
                        btnInTime.IsEnabled = false;
                        btnOutTime.IsEnabled = false;
                        lblNoti.TextColor = Color.Green;
                        lblNoti.Text = "Waiting GPS Signal...";
                        lblNoti.IsVisible = true;
                    }

                    if (Device.RuntimePlatform == Device.Android)
                    {
                        if (App._UseCustomOpenStreetMap)
                        {
                            // Pins are copied with ToList so the collection is not changed while
                            // it is being enumerated.
                            foreach (var pin in MapSui.Pins.ToList())
                                MapSui.Pins.Remove(pin);
                        }


                        // isMoved is cleared only when both latitude and longitude differ from the
                        // last recenter point. For example, a change in latitude alone leaves it
                        // set.
                        if (lat != lastLat && lng != lastLng)
                        {
                            isMoved = false;
                        }
                    }

                    if (lat != 0 && lng != 0 && isMoved == false)
                    {
                        lastLat = lat;
                        lastLng = lng;

                        // The first event after the map switch in OnAppearing passes true to
                        // MoveToRegion, and later events pass false.
                        if (_isfirsttimeNavigate)
                        {

                            MoveToRegion(lat, lng, true);
                            _isfirsttimeNavigate = false;
                        }
                        else
                        {
                            MoveToRegion(lat, lng, false);
                        }

                        isMoved = true;
                    }

                }
                catch (Exception ex)
                {
                }

            });
        }

        /// <summary>
        /// Reads the coordinates the tick stored in CURRENT_LOCATION, updates the buttons, and
        /// recenters the map if it has not moved yet. All of this runs on the main thread.
        /// </summary>
        private void AddCurrentLocationPin()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (bluetoothcheckbox.IsChecked == true)
                    {  // checkin/out via bluetooth
                       // see this.OnTimerTick()
                        return;
                    }

                    // Unlike GeoLocationObtained, this path returns right after the GPS warning,
                    // so the buttons stay disabled.
                    if (loc.IsGPsEnabled() == false)
                    {
                        btnInTime.IsEnabled = false;
                        btnOutTime.IsEnabled = false;
                        lblNoti.TextColor = Color.OrangeRed;
                        lblNoti.Text = "Open GPS to CheckIn/Out!";
                        lblNoti.IsVisible = true;

                        return;
                    }

                    if (CURRENT_LOCATION.Count > 0)
                    {
                        lat = CURRENT_LOCATION[0];
                        lng = CURRENT_LOCATION[1];
                        // Here the buttons are enabled for any non-zero coordinates, as 0,0 is
                        // treated as "no fix yet".
                        if (lat != 0 && lng != 0)
                        {
                            btnInTime.IsEnabled = true;
                            btnOutTime.IsEnabled = true;
                            lblNoti.IsVisible = false;
                        }
                    }
                    else
                    {
                        btnInTime.IsEnabled = false;
                        btnOutTime.IsEnabled = false;
                        lblNoti.TextColor = Color.Green;
                        lblNoti.Text = "Waiting GPS Signal...";
                        lblNoti.IsVisible = true;

                        return;
                    }


                    // isMoved is cleared only in GeoLocationObtained, so this recenters at most
                    // once between two such clears.
                    if (lat != 0 && lng != 0 && isMoved == false)
                    {
                        MoveToRegion(lat, lng, false);
                        isMoved = true;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine("###");
                    System.Diagnostics.Debug.WriteLine(ex.StackTrace);
                    System.Diagnostics.Debug.WriteLine("###");

                }

            });
        }

        /// <summary>
        /// Chooses the duty-in and earliest-in times from the selected shift if there is one, else
        /// from the view model. It refuses check-in before the earliest time; otherwise it checks
        /// in at once or, in Bluetooth mode, after a beacon match.
        /// </summary>
        private async void btnInTimeClicked(System.Object sender, System.EventArgs args)
        {
            DateTime dutyinTime = DateTime.Now;
            DateTime earliestIntime = DateTime.Now;
            EventLog("1");

            if (objSelectedShift != null)
            {
                dutyinTime = Convert.ToDateTime(objSelectedShift.DutyIn);
                earliestIntime = Convert.ToDateTime(objSelectedShift.EarliestInTime);
            }
            else
            {
                dutyinTime = geoAttendanceViewModel.DutyInTime;
                earliestIntime = geoAttendanceViewModel.EarliestInTime;
            }

            // Handles an earliest-in time later than duty-in. For example, with duty-in 06:00 and
            // earliest-in 22:00, the earliest time becomes the start of yesterday, so the check
            // below passes at any later server time.
            if (dutyinTime < earliestIntime)
            {
                var tDate = DateTime.Now.Date;
                earliestIntime = tDate.AddDays(-1);
            }

            // Compared against the locally ticking server clock, not the device's DateTime.Now.
            if (earliestIntime > _servertime)
            {
                this.titleMessage = resmgr.GetString("Check In / Out", ci);
                this.message = resmgr.GetString("cannot check in before", ci);

                // Selects one of three dialog styles from the app's support flags, showing the
                // same localized title and message.
                if (App._IsSupportXF_Ios)
                {
                    await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                }
                else
                {
                    // && binds tighter than ||, so this means _IsSupportXF, or iOS while
                    // _IsSupportXF_Ios is false.
                    if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false)
                    {
                        await MaterialDialog.Instance.AlertAsync(message: message,
                                           title: titleMessage,
                                           confirmingText: "Ok", configuration: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                }
            }
            else
            {
                if (bluetoothcheckbox.IsChecked == true)
                {
                    // Only the scan starts here; CheckIn runs later in BeaconDeviceScanResult once
                    // a predefined beacon is matched.
                    checkInOutType = 0; // checkin
                    await StartScan(0);
                }
                else
                {
                    CheckIn();
                }
            }
        }

    }
}
