/*
 * Backs the attendance request screen by loading employees in pages of ten, attaching each
 * employee's photo, fetching the shift for a chosen date and deciding whether the request button
 * is shown. ExecuteEmployeeListCommand advances the shared currentRow cursor, posts it with the
 * name filter and RemoveEmpList, and then passes each non-empty page to GeEmployeeImage before
 * appending it to employeeList. Photos are cached in Preferences as base64 text keyed by the
 * employee's val, so each employee is fetched from the server at most until a photo is stored.
 * ExecuteGetShiftCommand and ExecuteGetEmpCommand run on their own and only set bound display
 * properties. All three are exposed through commands built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using OBVERIA.ViewModels;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.Extensions;
using ObveRia.Services;
using ObveRia.Services.AttendanceRequestService;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.ViewModels.AttendanceRequestViewModel
{
    public class AttendanceRequestViewModel : BaseViewModel
    {
        public bool _search = false;
        /// <summary>
        /// Page cursor for the employee list; within this class it is only incremented, so
        /// successive loads continue from where the last one stopped.
        /// </summary>
        private int _currentRow = 0;
        private bool busyIndicator;
        private JObject att_req_json;
        /// <summary>
        /// Starts false; only ExecuteGetEmpCommand sets it, and only ever to true.
        /// </summary>
        public bool _requestButtonStatus = false;
        private IAttendaceRequestService AttendanceReqService;
        public int _selectedAttType = 0;
        private object throttleCts;


        public string employeeID { get; set; }
        public Boolean IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        public Boolean Searching
        {
            get { return _search; }
            set { SetProperty(ref _search, value); }
        }
        public Boolean IsLoadOnDemand
        {
            get { return isLoadOnDemand; }
            set { SetProperty(ref isLoadOnDemand, value); }
        }
        public Boolean IsEnabled
        {
            get { return isEnabled; }
            set { SetProperty(ref isEnabled, value); }
        }

        public int currentRow
        {
            get { return _currentRow; }
            set { SetProperty(ref _currentRow, value); }
        }
        public bool BusyIndicator
        {
            get { return busyIndicator; }
            set { SetProperty(ref busyIndicator, value); }
        }

        public Command LoadGetShiftCommand { get; set; }
        public Command EmployeeListCommand { get; set; }
        public string empName
        {
            get { return _empName; }
            set { SetProperty(ref _empName, value); }
        }

        public List<int> RemoveEmpList { get; set; }
        public Command LoadEmployeeListCommand { get; set; }
        public Command LoadGetEmpTypeCommand { get; set; }

        public ObservableCollection<AttendanceRequest> employeeList
        {
            get { return EmployeeList; }
            set { SetProperty(ref EmployeeList, value); }
        }
        public TimeSpan CurrentShiftTime
        {
            get => _currentShiftTime;

            set { SetProperty(ref _currentShiftTime, value); }
        }
        public string SelectedShiftTime
        {
            get => _selectedShiftTime;

            set { SetProperty(ref _selectedShiftTime, value); }
        }
        public bool RequestButtonStatus
        {
            get { return _requestButtonStatus; }
            set { SetProperty(ref _requestButtonStatus, value); }
        }

        public string ShiftColor
        {
            get => _shiftColor;

            set { SetProperty(ref _shiftColor, value); }
        }
        public string AMPM
        {
            get => _ampm;

            set { SetProperty(ref _ampm, value); }
        }

        /// <summary>
        /// Replaced on each successful shift fetch by the first entry of the returned list, with
        /// ShiftDate overwritten by the requested date.
        /// </summary>
        public ShiftInfoModel ShiftObj = new ShiftInfoModel();

        public bool _isLoading = true;
        private bool isLoadOnDemand = true;
        private bool isEnabled = true;
        public string _empName = "";
        /// <summary>
        /// Holds the most recently deserialized page, not the accumulated list.
        /// </summary>
        public List<AttendanceRequest> ret_object = new List<AttendanceRequest>();
        public ObservableCollection<AttendanceRequest> EmployeeList = new ObservableCollection<AttendanceRequest>();
        /// <summary>
        /// Formatting the clock to "HH:mm:ss" and parsing it back keeps whole seconds only; at
        /// 14:05:30.7 this yields 14:05:30.
        /// </summary>
        private TimeSpan _currentShiftTime = TimeSpan.Parse(DateTime.Now.ToString("HH:mm:ss"));
        public string _selectedShiftTime = "";
        public string _shiftColor = "#F96094";
        public string _ampm = "";
        public string _currentShiftName = "";

        /// <summary>
        /// The base receives null, and every command only wraps the matching async method so the
        /// view can bind to it.
        /// </summary>
        public AttendanceRequestViewModel() : base(null)
        {

            RemoveEmpList = new List<int>();
            employeeList = new ObservableCollection<AttendanceRequest>();

            AttendanceReqService = DependencyService.Get<IAttendaceRequestService>();

            LoadEmployeeListCommand = new Command(async () => await ExecuteEmployeeListCommand());
            LoadGetShiftCommand = new Command(async () => await ExecuteGetShiftCommand());
            LoadGetEmpTypeCommand = new Command(async () => await ExecuteGetEmpCommand());

            AttendanceReqService = DependencyService.Get<IAttendaceRequestService>();
        }

        public string CurrentShiftName
        {
            get => _currentShiftName;

            set { SetProperty(ref _currentShiftName, value); }
        }

        public int SelectedAttType
        {
            get { return _selectedAttType; }
            set { SetProperty(ref _selectedAttType, value); }
        }
        /// <summary>
        /// With no argument this uses today and the shift's DutyIn. AttendanceType 1 switches to
        /// DutyOut, and a non-null RequestFrom overrides both with the request's ApproveFromTime.
        /// Any failure, including an empty shift list, is reported through SendToAppCenter and
        /// leaves the previous display values in place.
        /// </summary>
        public async Task ExecuteGetShiftCommand(AttendanceRequest AttObj = null)
        {
            try
            {
                var selectedDate = DateTime.Now;
                int attType = 0;
                if (AttObj != null)
                {
                    // The cast throws when AttendanceFromDate has no value; the catch below
                    // reports it.
                    selectedDate = (DateTime)AttObj.AttendanceFromDate;
                    attType = AttObj.AttendanceType;
                }
                JObject pdata = new JObject();
                pdata.Add("AttendanceFromDate", selectedDate.ToString("yyyy-MM-dd"));
                pdata.Add("EmployeeId", employeeID);
                var getToken = await AttendanceReqService.PostTaskAsync(pdata);

                if (!string.IsNullOrEmpty(getToken))
                    if (getToken != null)
                    {
                        // The response's data field is expected to hold a JSON array of shifts,
                        // and only its first element is used.
                        var getToken2 = JObject.Parse(getToken)["data"];
                        getToken = getToken2.ToString();
                        ShiftObj = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(getToken)[0];
                        ShiftObj.ShiftDate = selectedDate;
                        string shifttime = ShiftObj.DutyIn;
                        if (attType == 1)
                        {
                            shifttime = ShiftObj.DutyOut;
                        }
                        if (AttObj != null && AttObj.RequestFrom != null)
                        {
                            shifttime = AttObj.ApproveFromTime;
                        }
                        DateTime Sftdate = Convert.ToDateTime(shifttime);

                        // A 24-hour setting yields e.g. "17:30"; otherwise the 12-hour text
                        // "05:30" is shown, with AMPM carrying the designator ("PM" in an English
                        // culture).
                        if (App.TimeFormat == "HH:mm")
                        {
                            SelectedShiftTime = Sftdate.ToString("HH:mm");
                        }
                        else
                        {
                            SelectedShiftTime = Sftdate.ToString("hh:mm");
                        }
                        CurrentShiftTime = Sftdate.TimeOfDay;
                        ShiftColor = ShiftObj.Color;
                        AMPM = Sftdate.ToString("tt");
                        // Built from the raw DutyIn and DutyOut strings rather than the formatted
                        // time, e.g. "Morning (08:00-17:00)".
                        CurrentShiftName = ShiftObj.Description + " (" + ShiftObj.DutyIn + "-" + ShiftObj.DutyOut + ")";
                    }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        /// <summary>
        /// Posts RequestPage 0 and enables the request button when the response's data is anything
        /// but "0". A null or "false" response, or an error, leaves the button state unchanged.
        /// </summary>
        public async Task ExecuteGetEmpCommand()
        {
            try
            {
                JObject pdata = new JObject();
                pdata.Add("RequestPage", 0);
                var response = await AttendanceReqService.PostCheckUser(pdata);
                if (response != null && response != "false")
                {
                    var result = JObject.Parse(response)["data"];
                    response = result.ToString();
                    if (response != "0")
                    {
                        RequestButtonStatus = true;
                    }
                }
            }
            catch (Exception e)
            {

            }


        }
        /// <summary>
        /// Loads the next page of up to ten employees and appends it to employeeList, so repeated
        /// calls accumulate rows rather than replacing them.
        /// </summary>
        public async Task ExecuteEmployeeListCommand()
        {
            BusyIndicator = true;
            try
            {

                // IsLoadOnDemand stays false unless a non-empty page arrives, so an empty page or
                // a failure leaves further loading switched off.
                IsLoadOnDemand = false;

                IsEnabled = false;



                int requestPg = 0;

                // Incremented before the request is built, so the first call sends Cur_Row 1 and
                // the second sends Cur_Row 2.
                currentRow = currentRow + 1;

                JObject pdata = new JObject();
                pdata.Add("Cur_Row", currentRow);
                pdata.Add("limitRow", 10);
                pdata.Add("RequestPage", requestPg);
                pdata.Add("EmployeeName", empName);
                // Serializing and then re-parsing turns the id list into a JSON array token, e.g.
                // [3,7], so it nests as an array in the request.
                pdata.Add("RemoveEmployee", Newtonsoft.Json.Linq.JToken.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(RemoveEmpList)));

                var response = await AttendanceReqService.GetListShare("api", "AttendanceRequest", "GetEmployeeLists", pdata, true);
                att_req_json = JObject.Parse(response);
                var att_req_data = att_req_json["data"];
                // The service signals no data by returning the literal False, which is why data is
                // compared as text.
                if (att_req_data.ToString() != "False")
                {
                    ret_object = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_json["data"].ToString());
                    if (ret_object.Count == 0)
                    {
                        IsLoadOnDemand = false;


                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        IsLoadOnDemand = true;

                        // Images are attached before AddRange, so rows enter the bound collection
                        // with their pictures already set.
                        await GeEmployeeImage(ret_object);

                        employeeList.AddRange(ret_object);


                        UserDialogs.Instance.HideLoading();
                    }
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
            // The catch swallows errors, so this also runs after a failed load.
            BusyIndicator = false;
        }


        /// <summary>
        /// For each employee this uses the cached base64 photo from Preferences if one exists, and
        /// otherwise requests it and caches it. A null or empty response sets the default picture,
        /// while a response without data leaves EmployeeImage unchanged. The try surrounds the
        /// whole loop, so an exception stops the remaining employees from getting images.
        /// </summary>
        public async Task GeEmployeeImage(List<AttendanceRequest> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count; i++)
                {
                    var pdata = new JObject();
                    string EmpIDForWrite = ret_object[i].val.ToString();
                    var EmployeeListID = ret_object[i].val;
                    pdata.Add("Val", EmployeeListID);
                    // An empty default marks an employee whose photo has not yet been cached.
                    string emppic = Preferences.Get(EmpIDForWrite, "");
                    if (emppic == "")
                    {
                        var waitobject = await AttendanceReqService.GetList("File", "GetEmployeeImage", pdata);
                        if (waitobject != null && waitobject != "")
                        {
                            var responseObj = JObject.Parse(waitobject);
                            if (responseObj["data"] != null)
                            {
                                string emp_img = responseObj["data"].ToString();
                                // The text is stored before decoding, so later loads skip the
                                // server request for this employee.
                                Preferences.Set(EmpIDForWrite, emp_img);
                                byte[] bytes = Convert.FromBase64String(emp_img);
                                // The lambda creates a fresh stream over the same bytes each time
                                // the image source is read.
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
                        byte[] bytes = Convert.FromBase64String(emppic);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes));
                    }
                }
            }
            catch (Exception ex)
            {

            }


        }

    }

}
