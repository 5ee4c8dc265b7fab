/*
 * Backs an overtime approval screen with three commands. One checks whether the user may make
 * requests. One fetches the check-in and check-out location and photo for one employee at given
 * times. One pages through an employee list and attaches cached photos. EmployeeID, CheckInTime
 * and CheckOutTime must be set before CheckInOutMapCommand runs, and its results land in inJobj
 * and outJobj. Each list call advances currentRow and appends to employeeList, with photos stored
 * in Preferences keyed by the employee's val. Exceptions in each command are caught and dropped,
 * so a failure leaves the bound state as it was.
 */
using ObveRia.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using Xamarin.Forms;
using ObveRia.Services.OvertimeApproveService;
using ObveRia.Util;
using ObveRia.Services.OvertimeRequests;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.IO;
using System.Text;
using System.Globalization;
using Acr.UserDialogs;
using OBVERIA.ViewModels;
using ObveRia.Services.AttendanceRequestService;
namespace ObveRia.ViewModels.OvertimeApproveViewModel
{
    class OvertimeApproveInOutMapViewModel: BaseViewModel
    {
        /// <summary>
        /// Resolved in the constructor; GetListShare serves the check-in lookup and GetListShareOut
        /// serves the check-out lookup.
        /// </summary>
        IOvertimeApproveService _DataClient;

        public OtApproveMap checkin_OtApproveMap { get; set; }
        public OtApproveMap checkout_OtApproveMap { get; set; }
        public Command LoadGetEmpTypeCommand { get; set; }
        /// <summary>
        /// Sent as the JSON array "RemoveEmployee" with every list page request.
        /// </summary>
        public List<Int32> RemoveEmpList { get; set; }
        private int _currentRow;
        public bool _isLoading = true;
        public bool IsLoading { get => _isLoading; set => SetProperty(ref _isLoading, value); }
        public ObservableCollection<OvertimeRequest> employeeList { get; set; }
        public Command LoadEmployeeListCommand { get; set; }
        /// <summary>
        /// Page counter that starts at 0 and is advanced before each list request.
        /// </summary>
        public int currentRow { get => _currentRow; set => SetProperty(ref _currentRow, value); }
        private bool isLoadOnDemand = true;
        /// <summary>
        /// Set false while a page loads and after an empty page, and true after a page with rows.
        /// </summary>
        public bool IsLoadOnDemand { get => isLoadOnDemand; set => SetProperty(ref isLoadOnDemand, value); }
        private bool isEnabled = true;
        public bool IsEnabled { get => isEnabled; set => SetProperty(ref isEnabled, value); }
        private string employeeID = string.Empty;

        private string empName ="";
        public string EmpName { get => empName; set => SetProperty(ref empName, value); }
        public string EmployeeID { get; set; }
        private JObject overtime_req_json;
        public bool _requestButtonStatus;
        public bool RequestButtonStatus { get => _requestButtonStatus; set => SetProperty(ref _requestButtonStatus, value); }
        private ObveRia.Services.AttendanceRequestService.IAttendaceRequestService AttendanceReqService;

        /// <summary>
        /// Posts RequestPage 1 to the user check. RequestButtonStatus becomes true only when the
        /// reply is non-null, is not "false", and its "data" is not "0". This method never sets it
        /// back to false.
        /// </summary>
        public async Task ExecuteGetEmpCommand()
        {
            try
            {
                JObject PostData = new JObject();
                PostData.Add("RequestPage", 1);

                string getCheckUser = await AttendanceReqService.PostCheckUser(PostData);

                if (getCheckUser != null && getCheckUser != "false")
                {
                    getCheckUser = JObject.Parse(getCheckUser)["data"].ToString();
                    if (getCheckUser != "0")
                    {
                        RequestButtonStatus = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        private string checkInTime = string.Empty;
        public string CheckInTime { get => checkInTime; set => SetProperty(ref checkInTime, value); }
        private string checkOutTime = string.Empty;
        public string CheckOutTime { get => checkOutTime; set => SetProperty(ref checkOutTime, value); }
        public Command CheckInOutMapCommand { get; set; }
        /// <summary>The attendance check-in and check-out the approve detail page found for the day.</summary>
        public string ActualCheckInTime { get; set; }
        public string ActualCheckOutTime { get; set; }
        /// <summary>
        /// A fixed "0" appended as the last segment of every photo key.
        /// </summary>
        private string Index = "0";
        /// <summary>
        /// Both objects are reused across calls. They are emptied and refilled only when the
        /// response has non-empty coordinates; otherwise they keep what an earlier call put there.
        /// </summary>
        public JObject inJobj = new JObject(), outJobj = new JObject();

        /// <summary>
        /// Resolved on every access, with a new OvertimeRequestService created when
        /// DependencyService returns null.
        /// </summary>
        public IOvertimeRequestService OvertimeRequestService => DependencyService.Get<IOvertimeRequestService>() ?? new OvertimeRequestService();
        public List<OvertimeRequest> ret_object = new List<OvertimeRequest>();

        public OvertimeApproveInOutMapViewModel() : base(null)
        {
            _DataClient = DependencyService.Get<IOvertimeApproveService>();
            CheckInOutMapCommand = new Command(async () => await ExecuteCheckInOutMapCommand());
            LoadGetEmpTypeCommand = new Command(async () => await ExecuteGetEmpCommand());
            LoadEmployeeListCommand = new Command(async () => await ExecuteEmployeeListCommand());
            AttendanceReqService = DependencyService.Get<IAttendaceRequestService>();
            RemoveEmpList = new List<int>();
            employeeList = new ObservableCollection<OvertimeRequest>();
        }

        public async Task ExecuteCheckInOutMapCommand()
        {
            try
            {
                // EmployeeID must be non-null, because GetBytes throws on null and the catch below
                // then ends the whole lookup silently.
                var EmpIDForPhotoWriting = Convert.ToBase64String(Encoding.UTF8.GetBytes(EmployeeID));
                var Headers = new Dictionary<string, string>();
                var ControllerName = "OTApprove";
                var ControllerType = "api";
                var PostDataObject = (JObject)null;
                var AllowToken = true;

                if (!string.IsNullOrEmpty(CheckInTime))
                {
                    DateTime date = System.Convert.ToDateTime(CheckInTime);
                    // Convert.ToDateTime reads CheckInTime with the current culture. A time of
                    // 8:05:09 then builds "yyyy/MM/dd/08:05:09", because TimeSpan.ToString gives
                    // "08:05:09".
                    String datetime = date.Date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "/" + TimeSpan.Parse(date.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).ToString();


                    // Splitting on '/' and ':' gives exactly six tokens; the space separator never
                    // matches, because the built string has no space.
                    String[] token = datetime.Split(new Char[] { '/', ':' ,' '});

                    String year = token[0];
                    String month = token[1];
                    String day = token[2];
                    String hour = token[3];
                    String minute = token[4];
                    String second = token[5];
                    
                    // The key is Base64(EmployeeID) + "/" + yyyyMMdd080509-style digits + "/" +
                    // Index. That whole string is Base64-encoded again and placed in the route
                    // path.
                    string DataObject = GlobalFunctions.Base64Encode(EmpIDForPhotoWriting + "/" + year + month + day + hour + minute + second + "/" + Index);

                    string route = "GetOTEmployeePhoto/" + DataObject;
                    var response = await _DataClient.GetListShare(ControllerType, ControllerName, route, PostDataObject, AllowToken, Headers);

                    JObject obj = JObject.Parse(response);
                    checkin_OtApproveMap = JsonConvert.DeserializeObject<OtApproveMap>(obj["data"].ToString());

                    // Coordinates are kept only when both are non-empty, and the pair "0","0" is
                    // stored as "0-0" for both.
                    if (checkin_OtApproveMap.latitude != "" && checkin_OtApproveMap.longitude != "")
                    {
                        if (checkin_OtApproveMap.latitude == "0" && checkin_OtApproveMap.longitude == "0")
                        {
                            checkin_OtApproveMap.latitude = "0-0";
                            checkin_OtApproveMap.longitude = "0-0";
                        }
                        inJobj.RemoveAll();
                        inJobj.Add("CheckInLatitude", checkin_OtApproveMap.latitude);
                        inJobj.Add("CheckInLongitude", checkin_OtApproveMap.longitude);
                        inJobj.Add("InEmployeeDefaultImage", checkin_OtApproveMap.EmployeeDefaultImage);

                    }
                }
                // Mirrors the check-in branch, but uses GetListShareOut and outJobj; either branch
                // is skipped when its time string is empty.
                if (!string.IsNullOrEmpty(CheckOutTime))
                {

                    DateTime date = System.Convert.ToDateTime(CheckOutTime);
                    String datetime = date.Date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) + "/" + TimeSpan.Parse(date.ToString("HH:mm:ss", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).ToString();

                    String[] token = datetime.Split(new Char[] { '/', ':', ' ' });

                    String year = token[0];
                    String month = token[1];
                    String day = token[2];
                    String hour = token[3];
                    String minute = token[4];
                    String second = token[5];
                    EmpIDForPhotoWriting = Convert.ToBase64String(Encoding.UTF8.GetBytes(EmployeeID));
                    string DataObject = GlobalFunctions.Base64Encode(EmpIDForPhotoWriting + "/" + year + month + day + hour + minute + second + "/" + Index);

                    string route = "GetOTEmployeePhoto/" + DataObject;

                    var response = await _DataClient.GetListShareOut(ControllerType, ControllerName, route, PostDataObject, AllowToken, Headers);

                    JObject obj = JObject.Parse(response);
                    checkout_OtApproveMap = JsonConvert.DeserializeObject<OtApproveMap>(obj["data"].ToString());

                    if (checkout_OtApproveMap.latitude != "" && checkout_OtApproveMap.longitude != "")
                    {
                        if (checkout_OtApproveMap.latitude == "0" && checkout_OtApproveMap.longitude == "0")
                        {
                            checkout_OtApproveMap.latitude = "0-0";
                            checkout_OtApproveMap.longitude = "0-0";
                        }
                        outJobj.RemoveAll();
                        outJobj.Add("CheckOutLatitude", checkout_OtApproveMap.latitude);
                        outJobj.Add("CheckOutLongitude", checkout_OtApproveMap.longitude);
                        outJobj.Add("OutEmployeeDefaultImage", checkout_OtApproveMap.EmployeeDefaultImage);

                    }
                }
              
            }
            catch (System.Exception ex)
            {
            }
        }
        
        public async Task ExecuteEmployeeListCommand()
        {

            try
            {
                IsLoadOnDemand = false;
                IsEnabled = false;
                // This is a post-increment, so the value posted as Cur_Row is the new one: from 0
                // the first request sends 1 and leaves currentRow at 1.
                int RequestPage = currentRow++;
                int flags = 1;

                var PostDataObject = new JObject();

                PostDataObject.Add("Cur_Row", currentRow);
                // Ten rows are asked for per page.
                PostDataObject.Add("limitRow", 10);
                PostDataObject.Add("RequestPage", flags);
                PostDataObject.Add("EmployeeName", EmpName);
                PostDataObject.Add("RemoveEmployee", JToken.Parse(JsonConvert.SerializeObject(RemoveEmpList)));


                var ret = await OvertimeRequestService.GetListShare("api", "AttendanceRequest", "GetEmployeeLists", PostDataObject, true, null);

                // The service signals failure with the literal "False"; nothing is appended in
                // that case.
                if (ret != "False")
                {
                    overtime_req_json = JObject.Parse(ret);

                    ret_object = JsonConvert.DeserializeObject<List<OvertimeRequest>>(overtime_req_json["data"].ToString());

                    // An empty page stops on-demand loading, and the early return still runs
                    // finally, which re-enables the view.
                    if (ret_object.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        UserDialogs.Instance.HideLoading();
                        return;
                    }
                    else
                    {
                        IsLoadOnDemand = true;
                    }

                    // Images are attached before the rows enter the bound collection, so each row
                    // appears with its picture already set.
                    await GeEmployeeImage(ret_object);
                    employeeList.AddRange(ret_object);

                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // IsEnabled ends as true on every path.
                IsEnabled = true;
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// For each row, a Base64 photo cached in Preferences under the row's val string is reused;
        /// otherwise the photo is fetched and cached. An empty or null reply gives
        /// "maleDefault.png", and a reply without "data" leaves the image unset. An exception on
        /// one row ends the loop, so later rows get no image.
        /// </summary>
        private async Task GeEmployeeImage(List<OvertimeRequest> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count; i++)
                {
                    //Get Employee Picture
                    var JsonForImage = new JObject();
                    string EmpIDForWrite = ret_object[i].val.ToString();
                    JsonForImage.Add("Val", ret_object[i].val);
                    // An empty string means no cached photo exists for this employee.
                    string image_result2 = Preferences.Get(EmpIDForWrite, "");
                    if (image_result2 == "")
                    { 
                        var response2 = await this.OvertimeRequestService.GetList("File", "GetEmployeeImage", JsonForImage, true, null);

                        if (response2 != null && response2 != "")
                        {
                            var responseObj2 = JObject.Parse(response2);
                            if (responseObj2["data"] != null)
                            {
                                var image = responseObj2["data"].ToString();
                                Preferences.Set(EmpIDForWrite, image);
                                byte[] bytes = Convert.FromBase64String(image);
                                // The factory builds a new stream from the captured bytes on each
                                // read, so the image can be loaded more than once.
                                ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes));
                            }
                        }
                        else
                        {
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }
                    }
                    else
                    {
                        byte[] bytes = Convert.FromBase64String(image_result2);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes));
                    }
                }

                
            }
            catch (System.Exception ex)
            {

            }
        }
    }
}
