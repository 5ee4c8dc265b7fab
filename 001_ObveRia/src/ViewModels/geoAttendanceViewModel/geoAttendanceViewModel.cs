/*
 * Drives a mobile check-in/check-out screen by loading the employee's attendance logs, predefined
 * locations, assigned Bluetooth devices and shift, and by exposing commands the UI binds to.
 * ExecuteGetAllLocationandShiftAssignList fills the map circles, the Bluetooth list, the server
 * times and the shift fields from a single response, while ExecuteLoadItemCommand reloads only the
 * logs. Both hand the logs to GetGpsLogsWithImage, which waits for GetLogImage to fetch one photo
 * per log before filling InOutLogSource. Check-in and check-out upload the photo described by
 * StrPhotoPath and DestFileName, show a result dialog and reload the logs. The Bluetooth scan runs
 * on adapter and stops at the first device whose address matches a SerialNo in
 * PredefineBluetoothDevices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using ObveRia.Util;
using ObveRia.Services;
using ObveRia.Services.geoAttendanceService;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Plugin.BluetoothLE;
using ObveRia.Models.Local;
using SkiaSharp;
using ObveRia.Util.MapUtil;
using Mapsui.UI.Forms;
using System.Drawing;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.ViewModels.geoAttendanceViewModel
{
    public class geoAttendanceViewModel : BaseViewModel
    {
        public string employeeID { get; set; }
        /// <summary>
        /// Set by the scan callback to the first predefined device whose SerialNo equals a scanned
        /// address; nothing in this class clears it.
        /// </summary>
        public BluetoothInfo detectedBLE;
        /// <summary>
        /// Sent as the request body when logs are reloaded; this class never assigns it, so the
        /// request carries whatever was put into PostDataObject, or null.
        /// </summary>
        private JObject postDataObject;
        public JObject PostDataObject {
            get { return postDataObject; }
            set { SetProperty(ref postDataObject, value); }
        }

        private ObservableCollection<GpsLog> _inOutLogSource;
        public ObservableCollection<GpsLog> InOutLogSource {
            get { return _inOutLogSource; }
            set { SetProperty(ref _inOutLogSource, value); }
        }

        private string _destFileName;
        public string DestFileName {
            get { return _destFileName; }
            set { SetProperty(ref _destFileName, value); }
        }
        /// <summary>
        /// Local path of the photo that both check-in and check-out upload, paired with
        /// DestFileName as the upload's file name.
        /// </summary>
        private string _strPhotoPath;
        public string StrPhotoPath
        {
            get { return _strPhotoPath; }
            set { SetProperty(ref _strPhotoPath, value); }
        }
        /// <summary>
        /// Holds the response's GpsLocationList array; every child is read for Lat, Lng and Radius
        /// when the map circles are built.
        /// </summary>
        JToken predefined_location;
        public JToken Predefined_Locations
        {
            get { return predefined_location; }
            set { SetProperty(ref predefined_location, value); }
        }
        /// <summary>
        /// Duty time in 12-hour "hh:mm" form; the AM/PM designator is kept separately in AMPM.
        /// </summary>
        public string SelectedShiftTime
        {
            get { return _selectedShiftTime; }
            set { SetProperty(ref _selectedShiftTime, value); }
        }
        public TimeSpan CurrentShiftTime
        {
            get { return _currentShiftTime; }
            set { SetProperty(ref _currentShiftTime, value); }
        }
        public string ShiftColor
        {
            get { return _shiftColor; }
            set { SetProperty(ref _shiftColor, value); }
        }
        /// <summary>
        /// ServerTime, EarliestInTime and DutyInTime are all read from the first element of the
        /// location/shift response's data.
        /// </summary>
        private DateTime _serverTime;
        public DateTime ServerTime
        {
            get { return _serverTime; }
            set { SetProperty(ref _serverTime, value); }
        }
        private DateTime _earliestInTime;
        public DateTime EarliestInTime
        {
            get { return _earliestInTime; }
            set { SetProperty(ref _earliestInTime, value); }
        }
        private DateTime _dutyInTime;
        public DateTime DutyInTime
        {
            get { return _dutyInTime; }
            set { SetProperty(ref _dutyInTime, value); }
        }
        public string AMPM
        {
            get { return _ampm; }
            set { SetProperty(ref _ampm, value); }
        }
        public string CurrentShiftName
        {
            get { return _currentShiftName; }
            set { SetProperty(ref _currentShiftName, value); }
        }
        public Command LoadItemsCommand { get; set; }
        public Command ClickCheckInCommand { get; set; }
        public Command ClickCheckOutCommand { get; set; }

        public Command StartScanCommand { get; set; }
        public Command StopScanCommand { get; set; }
        public Command ClearCommand { get; set; }

        /// <summary>
        /// Used by both scan methods and dereferenced directly; this class does not assign it.
        /// </summary>
        public IAdapter adapter;
        /// <summary>
        /// Filled by the location/shift load; scanned Bluetooth addresses are compared against each
        /// entry's SerialNo.
        /// </summary>
        public List<BluetoothInfo> PredefineBluetoothDevices { get; set; }

        /// <summary>
        /// Only one of these two lists gets entries on a load, chosen by
        /// App._UseCustomOpenStreetMap; the other stays empty.
        /// </summary>
        public List<CustomCircle> CustomCirclesSource { get; set; }
        public List<Circle> MapsuiCirclesSource { get; set; }

        /// <summary>
        /// Replaced by both ExecuteGetShiftCommand and SetShiftTime, so whichever finishes last
        /// decides the shown shift.
        /// </summary>
        public ShiftInfoModel ShiftObj = new ShiftInfoModel();
        public string _selectedShiftTime = "";
        /// <summary>
        /// Formatting the current time and parsing it back drops fractions of a second, so
        /// 14:30:05.678 starts as 14:30:05.
        /// </summary>
        private TimeSpan _currentShiftTime = TimeSpan.Parse(DateTime.Now.ToString("HH:mm:ss"));
        public string _shiftColor = "#F96094";
        public string _ampm = "";
        public string _currentShiftName = "";
        /// <summary>
        /// Holds the success or danger configuration picked from the upload result and passed to
        /// the Material dialog.
        /// </summary>
        dynamic alertDialogConfig;
        public string str_message = "";
        public string str_title = "";
        IgeoAttendanceService _DataClient;

        public geoAttendanceViewModel() : base()
        {
            InOutLogSource = new ObservableCollection<GpsLog>();

            _DataClient = DependencyService.Get<IgeoAttendanceService>();
            // Command runs these lambdas without observing the tasks, so the async methods catch
            // their own exceptions.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemCommand());
            ClickCheckInCommand = new Command(async () => await ExecuteClickCheckIn());
            ClickCheckOutCommand = new Command(async () => await ExecuteClickCheckOut());
            StartScanCommand = new Command(() => ExecuteStartScan());
            StopScanCommand = new Command(() => ExecuteStopScan());
        }

        /// <summary>
        /// Posts postDataObject to GpsLocation/RetrieveGPSLogs; a "false" reply or one containing
        /// "ERROR_" leaves the list untouched. On success the "data" array becomes GpsLog objects
        /// for GetGpsLogsWithImage, which is not awaited, so this method returns before images and
        /// rows appear.
        /// </summary>
        async Task ExecuteLoadItemCommand()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("currentMenu", "Mobile CheckIn/Out");
                var ret = await _DataClient?.GetList("GpsLocation", "RetrieveGPSLogs", postDataObject, true, dic);
                if (ret != "false" && !ret.Contains("ERROR_"))
                {
                    var ret_json = JObject.Parse(ret);
                    InOutLogSource.Clear();
                    List<GpsLog> ret_object = JsonConvert.DeserializeObject<List<GpsLog>>((ret_json["data"]).ToString());
                    GetGpsLogsWithImage(ret_object);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Fetches one photo per log, one request at a time, and stores it in EmployeeLogImage on
        /// the same objects the caller later adds to InOutLogSource.
        /// </summary>
        async Task GetLogImage(List<GpsLog> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    //API-api/attendancelogreport
                    var token = GlobalFunctions.PreferencesGetLoginData();
                    string UserID = "";
                    if (token != null && token != "")
                    {
                        var nativeObj = JsonConvert.DeserializeObject(token);
                        UserID = Convert.ToString(((dynamic)nativeObj).UserID);
                    }
                    DateTime dt = Convert.ToDateTime(ret_object[i].CheckInTime);

                    // The date comes from CheckInDate and the time from CheckInTime, joined into
                    // yyyyMMddHHmmss; a check-in at 08:05:09 contributes "080509" as the last six
                    // digits.
                    var time_converted = dt.ToString("HH:mm:ss").Split(':', ' ');
                    var date_converted = ret_object[i].CheckInDate.ToString("yyyy-MM-dd").Split('-', ':', ' ');
                    var tempUTCTime = date_converted[0] + date_converted[1] + date_converted[2] + time_converted[0] + time_converted[1] + time_converted[2];
                    // The key "UserID/stamp/0" is Base64-encoded and appended to "GetAttEmpPhoto/"
                    // as the request path.
                    var dataToSend = UserID + "/" + tempUTCTime + "/0";
                    var base64Data = GlobalFunctions.Base64Encode(dataToSend);
                    var url = "GetAttEmpPhoto/" + base64Data;

                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    var ret = await HttpGlobalFunction.HttpPostSharedApi("api", "attendancelogreport", url, null, true, dic);
                    // Only the literal "false" counts as failure; a reply whose InOutImage is null
                    // leaves that log without an image.
                    if (ret != "false")
                    {
                        GpsLog ret_object2 = JsonConvert.DeserializeObject<GpsLog>(ret);
                        if (ret_object2.InOutImage != null)
                        {
                            byte[] bytes = Convert.FromBase64String(ret_object2.InOutImage);
                            // The byte array is captured, and each call of the stream factory
                            // wraps it in a new MemoryStream, so the image source can be read more
                            // than once.
                            ret_object[i].EmployeeLogImage = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(bytes));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Uploads the photo and treats any reply containing "Success" as a successful check-in; it
        /// uses the same endpoint and arguments as check-out, and only the messages differ.
        /// </summary>
        async Task ExecuteClickCheckIn()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("currentMenu", "Mobile CheckIn/Out");
                var _isSuccess = await HttpGlobalFunction.UploadPhoto("UploadAttendanceLogPhoto", StrPhotoPath, 0, DestFileName, true, dic);
                if (_isSuccess.Contains("Success"))
                {
                    alertDialogConfig = App.alertDialogSuccessConfig;
                    str_message = "Intime Success";
                    str_title = "Mobile CheckIn/Out";
                }
                else
                {
                    alertDialogConfig = App.alertDialogDangerConfig;

                    str_message = "Intime Fail";
                    str_title = "Mobile CheckIn/Out";
                }
                // The Material dialog is used when App._IsSupportXF is set, or on iOS when
                // App._IsSupportXF_Ios is not set; every other case uses Acr UserDialogs.
                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    // AlertAsync is not awaited, so the log reload below starts while the dialog
                    // is still open.
                    MaterialDialog.Instance.AlertAsync(message: str_message,
                                   title: str_title,                                   
                                    acknowledgementText: "Ok",
                                    configuration: alertDialogConfig);

                }
                else
                {
                    UserDialogs.Instance.Alert(message: str_message, title: str_title, okText: "OK");
                }
                await ExecuteLoadItemCommand();
            }
            catch (Exception ex)
            {
                // On any exception a plain failure alert is shown and the logs are still reloaded.
                UserDialogs.Instance.Alert(message: "Intime Fail", title: "Mobile CheckIn/Out", okText: "OK");
                await ExecuteLoadItemCommand();
            }
        }
        /// <summary>
        /// Mirrors check-in with "Outtime" messages; unlike check-in, its catch block shows the
        /// alert without reloading the logs.
        /// </summary>
        async Task ExecuteClickCheckOut()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("currentMenu", "Mobile CheckIn/Out");          
                string _isSuccess = await HttpGlobalFunction.UploadPhoto("UploadAttendanceLogPhoto", StrPhotoPath, 0, DestFileName, true, dic);               
                if (_isSuccess.Contains("Success"))
                {
                    alertDialogConfig = App.alertDialogSuccessConfig;                     
                    str_message = "Outtime Success";                    
                    str_title = "Mobile CheckIn/Out";
                }
                else
                {
                    alertDialogConfig = App.alertDialogDangerConfig;

                    str_message = "Outtime Fail";                    
                    str_title = "Mobile CheckIn/Out";
                }

                if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {                   
                    MaterialDialog.Instance.AlertAsync(message: str_message,
                                   title: str_title,
                                    acknowledgementText: "Ok",
                                    configuration: alertDialogConfig);
                }
                else
                {
                    UserDialogs.Instance.Alert(message: str_message, title: str_title, okText: "OK");
                }
                await ExecuteLoadItemCommand();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.Alert(message: "Outtime Fail", title: "Mobile CheckIn/Out", okText: "OK");
            }
        }

        /// <summary>
        /// Without AttObj it uses today and the shift's DutyIn; AttendanceType 1 switches to
        /// DutyOut, and a non-null RequestFrom overrides both. A null AttendanceFromDate throws at
        /// .Value and the catch leaves every shift field unchanged.
        /// </summary>
        public async Task ExecuteGetShiftCommand(AttendanceRequest AttObj = null)
        {
            try
            {
                DateTime selectedDate = DateTime.Now;
                int attType = 0;
                if (AttObj != null)
                {
                    selectedDate = AttObj.AttendanceFromDate.Value;
                    attType = AttObj.AttendanceType;
                }
                JObject new_obj = new JObject();
                new_obj.Add("AttendanceFromDate", selectedDate.ToString("yyyy-MM-dd"));
                new_obj.Add("EmployeeId", employeeID);
                var list_section_items = await _DataClient.PostTaskAsync(new_obj);
                if (!string.IsNullOrEmpty(list_section_items))
                {
                    var str = JObject.Parse(list_section_items);
                    list_section_items = (str["data"]).ToString();
                    // Only the first shift in data is used; an empty list throws here and is
                    // swallowed.
                    ShiftObj = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(list_section_items)[0];
                    ShiftObj.ShiftDate = selectedDate;
                    var dutyin = ShiftObj.DutyIn;
                    if (attType == 1)
                    {
                        dutyin = ShiftObj.DutyOut;
                    }
                    if (AttObj != null)
                    {
                        if (AttObj.RequestFrom != null)
                        {
                            dutyin = AttObj.RequestFrom;
                        }
                    }
                    var date_dutyin = Convert.ToDateTime(dutyin);
                    // "hh" is the 12-hour clock, so 14:30 becomes "02:30" with AMPM "PM";
                    // CurrentShiftTime holds the 24-hour time of day.
                    SelectedShiftTime = date_dutyin.ToString("hh:mm");
                    CurrentShiftTime = new TimeSpan(date_dutyin.Hour, date_dutyin.Minute, 0);
                    ShiftColor = ShiftObj.Color;
                    AMPM = date_dutyin.ToString("tt");
                    // The name always shows the DutyIn-DutyOut range, whichever time was chosen
                    // above, e.g. "Day (08:00-17:00)".
                    CurrentShiftName = ShiftObj.Description + " (" + ShiftObj.DutyIn + "-" + ShiftObj.DutyOut + ")";

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The circle lists are replaced before the request, so after a failed or empty response
        /// both stay empty rather than keeping old circles.
        /// </summary>
        public async Task ExecuteGetAllLocationandShiftAssignList()
        {
            try
            {
                CustomCirclesSource = new List<CustomCircle>();
                MapsuiCirclesSource = new List<Circle>();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("currentMenu", "Mobile CheckIn/Out");          
                JObject new_obj = new JObject();                
                var list_section_items = await HttpGlobalFunction.HttpPostMobileApi("GpsLocation", "GetAllLocationandShiftAssignList", null, true, dic);                
                
                if (!string.IsNullOrEmpty(list_section_items) && list_section_items != "false")
                {
                    var str = JObject.Parse(list_section_items);                    
                    InOutLogSource.Clear();
                    // Only the first data element is read; it must carry WebServerTime,
                    // ShiftAssignList, GpsLocationList, GpsLogsList and BluetoothAssignList, and a
                    // missing one throws into the catch.
                    var valObject = str.GetValue("data").First;
                    this.ServerTime = (DateTime)valObject["WebServerTime"];
                    this.EarliestInTime = (DateTime)valObject["ShiftAssignList"].First["EarliestInTIme"];
                    this.DutyInTime = (DateTime)valObject["ShiftAssignList"].First["DutyIn"];
                    Predefined_Locations = valObject["GpsLocationList"];
                    List<GpsLog> ret_object = JsonConvert.DeserializeObject<List<GpsLog>>(valObject["GpsLogsList"].ToString());
                    // Not awaited, so the log list fills after this method has moved on to the
                    // devices and circles.
                    GetGpsLogsWithImage(ret_object);

                    PredefineBluetoothDevices = new List<BluetoothInfo>();
                    PredefineBluetoothDevices = JsonConvert.DeserializeObject<List<BluetoothInfo>>(valObject["BluetoothAssignList"].ToString());

                    // Each predefined location becomes exactly one circle, in the Mapsui list or
                    // the custom list, never both.
                    foreach (JToken item in Predefined_Locations.Children())
                    {
                        if (App._UseCustomOpenStreetMap)
                        {
                            // The Mapsui circle takes Radius as whole meters through
                            // Distance.FromMeters.
                            var pin = new Mapsui.UI.Forms.Position((double)item["Lat"], (double)item["Lng"]);
                            var circle = new Circle
                            {
                                Center = pin,
                                Radius = Distance.FromMeters((int)item["Radius"]),
                                Quality = 50,
                                FillColor = Xamarin.Forms.Color.FromUint(1727987712)
                           }; MapsuiCirclesSource.Add(circle);

                            
                        }
                        else
                        {
                            // The Xamarin.Forms.Maps circle keeps Radius as the raw integer from
                            // the location entry.
                            Xamarin.Forms.Maps.Position center = new Xamarin.Forms.Maps.Position((double)item["Lat"], (double)item["Lng"]);
                            CustomCircle c = new CustomCircle
                            {
                                Position = center,

                                Radius = (int)item["Radius"]
                            };

                            CustomCirclesSource.Add(c);


                        }
                       
                        
                    }
                    // The first shift assignment drives the displayed shift; an empty
                    // ShiftAssignList has already thrown at EarliestInTIme above.
                    ShiftInfoModel predefine_Shift = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(valObject["ShiftAssignList"].ToString())[0];
                    SetShiftTime(predefine_Shift);
                }

               
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Clears the list, waits for every image request, then clears again before adding, so the
        /// list holds only this batch even if another load added rows during the wait. Rows stay
        /// hidden until all images are fetched.
        /// </summary>
        private async void GetGpsLogsWithImage(List<GpsLog> gpsLogs)
        {
            try
            {
                List<GpsLog> gpsLogsList = gpsLogs;
                InOutLogSource.Clear();
                if (gpsLogsList.Count() > 0)
                {

                    await GetLogImage(gpsLogsList);
                    InOutLogSource.Clear();
                    foreach (GpsLog model in gpsLogsList)
                    {
                        InOutLogSource.Add(model);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Applies the same formatting as ExecuteGetShiftCommand, but always for today and from
        /// DutyIn; DutyIn "08:15" gives SelectedShiftTime "08:15", the AM designator for the
        /// current culture, and CurrentShiftTime 08:15:00.
        /// </summary>
        private void SetShiftTime(ShiftInfoModel shiftObj)
        {
            try
            {
                DateTime selectedDate = DateTime.Now;
                ShiftObj = shiftObj;
                ShiftObj.ShiftDate = selectedDate;
                DateTime date_dutyin = Convert.ToDateTime(ShiftObj.DutyIn);
                SelectedShiftTime = date_dutyin.ToString("hh:mm");
                CurrentShiftTime = new TimeSpan(date_dutyin.Hour, date_dutyin.Minute, 0);
                ShiftColor = ShiftObj.Color;
                AMPM = date_dutyin.ToString("tt");
                CurrentShiftName = ShiftObj.Description + " (" + ShiftObj.DutyIn + "-" + ShiftObj.DutyOut + ")";
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Returns quietly when the adapter is not powered on or a scan is already running, so
        /// repeated start commands do not stack subscriptions.
        /// </summary>
        private void  ExecuteStartScan()
        {
            if (adapter.Status != AdapterStatus.PoweredOn)
            {
                return;
            }

            if (adapter.IsScanning)
                return;

            // Each scan result's address is read by reflection from the platform device's Address
            // property and matched against SerialNo; the first match is stored and the scan
            // stopped.
            adapter.Scan().Subscribe(scanResult =>
            {
                try
                {
                    var peripheral = scanResult;
                    var deviceName = peripheral.Device.Name;
                    var deviceGawat = peripheral.Device.NativeDevice;
                    // GetProperty returns null when the platform object has no Address property,
                    // and the following GetValue call then throws into the per-result catch.
                    var devicePropertyInfo = deviceGawat.GetType().GetProperty("Address");
                    string valResult = devicePropertyInfo.GetValue(deviceGawat).ToString();
                    Console.WriteLine("Device Name: " + deviceName + "Bluetooth Address: " + valResult);
                    var result = PredefineBluetoothDevices.Where(x => x.SerialNo == valResult).FirstOrDefault();
                    if (result != null)
                    {
                        detectedBLE = result;
                        ExecuteStopScan();
                    }
                }
                catch
                {

                }
            });
        }
        /// <summary>
        /// Stops the adapter's scan and swallows any exception StopScan raises.
        /// </summary>
        private void ExecuteStopScan()
        {
            try
            {
                var scanResult = adapter.Status;
                adapter.StopScan();
            }
            catch (Exception e)
            {
            }
        }
    }
}
