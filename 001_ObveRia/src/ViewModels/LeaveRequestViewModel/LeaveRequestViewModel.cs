/*
 * Loads employee and leave-label lists one page at a time from the attendance request service and
 * the shared label API, for a leave request screen. It also sets whether the request button shows.
 * Each page is appended to an observable collection bound to the view. IsLoadOnDemand, IsEnabled
 * and isNodata tell the view whether to ask for another page, let the user act, or show an empty
 * state. ExecuteEmployeeListCommand and ExecuteLeavelabel both step the same currentRow counter,
 * so whichever runs first takes page 1. Employee photos are cached as base64 strings in
 * Preferences, keyed by the employee val.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Extensions;
using ObveRia.Models.Local;
using ObveRia.Services.AttendanceRequestService;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.ViewModels.LeaveRequestViewModel
{
    public class LeaveRequestViewModel : BaseViewModel
    {
        #region Variable
        /// <summary>
        /// Holds every label page loaded so far; ExecuteLeavelabel only appends to it and never
        /// clears it.
        /// </summary>
        public ObservableCollection<LabelModel> leaveLabelList { get; set; }
        public string filterValue = string.Empty;
        /// <summary>
        /// Holds only the most recent label page returned by the server, not the running total.
        /// </summary>
        public List<LabelModel> ret_Leave_label = new List<LabelModel>();
        /// <summary>
        /// Sent as LabelType on every label request, so it must be set before LoadLabelCommand
        /// runs.
        /// </summary>
        public int labelType;

        Page myPage;
        public bool _isLoading = true;
        public string _empName = "";
        /// <summary>
        /// The page counter shared by both paging methods; each call adds one before sending, so
        /// the first request asks for page or row 1.
        /// </summary>
        int _currentRow;
        bool _isNodata;
        #endregion

        #region Command
        public Command LoadGetEmpTypeCommand { get; set; }

        #endregion

        #region Variable
        JObject att_req_json;

        IAttendaceRequestService AttendanceReqService;
        #endregion
        #region Command
        public Command LoadLabelCommand { get; set; }
        #endregion
        #region Public Property
        public string employeeID { get; set; }
        public bool _requestButtonStatus = false;
        public string empName
        {
            get
            {
                return _empName;
            }

            set
            {
                SetProperty(ref _empName, value);
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                SetProperty(ref _isLoading, value);
            }
        }

        public int currentRow
        {
            get
            {
                return _currentRow;
            }

            set
            {
                SetProperty(ref _currentRow, value);
            }
        }


        private bool isLoadOnDemand = true;
        public bool IsLoadOnDemand
        {
            get { return isLoadOnDemand; }
            set
            {
                SetProperty(ref isLoadOnDemand, value);
            }
        }
        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                SetProperty(ref isEnabled, value);
            }
        }
        public bool isNodata
        {
            get
            {
                return _isNodata;
            }

            set
            {
                SetProperty(ref _isNodata, value);
            }
        }
        #endregion

        #region Command

        public Command LoadGetShiftCommand { get; set; }

        /// <summary>
        /// Serialized as a JSON array into RemoveEmployee, for example ids 3 and 7 become [3,7] and
        /// an empty list becomes [], so the server can leave those employees out.
        /// </summary>
        public List<int> RemoveEmpList { get; set; }
        public Command LoadEmployeeListCommand { get; set; }
        #endregion
        #region Datasrouce
        public ObservableCollection<LeaveRequest> employeeList { get; set; } // 資料ソース部分

        #endregion

        #region Constructor
        /// <summary>
        /// The service is resolved once here, and each command wraps an async method so a bound
        /// control can trigger it.
        /// </summary>
        public LeaveRequestViewModel()
        {
            RemoveEmpList = new List<int>();
            employeeList = new ObservableCollection<LeaveRequest>();
            AttendanceReqService = DependencyService.Get<IAttendaceRequestService>();
            LoadEmployeeListCommand = new Command(async () => await ExecuteEmployeeListCommand());
            LoadGetEmpTypeCommand = new Command(async () => await ExecuteGetEmpCommand());

            LoadLabelCommand = new Command(async () => await ExecuteLeavelabel());
            leaveLabelList = new ObservableCollection<LabelModel>();
        }

        #endregion

        #region Function

        /// <summary>
        /// Request Button Check
        /// </summary>
        public bool RequestButtonStatus
        {
            get
            {
                return _requestButtonStatus;
            }

            set
            {
                SetProperty(ref _requestButtonStatus, value);
            }
        }

        /// <summary>
        /// Asks the server whether the current user may make requests on page 3, and shows the
        /// request button when the returned data is anything other than "0". It never sets the
        /// button back to false, and any failure is swallowed so the button just keeps its last
        /// state.
        /// </summary>
        public async Task ExecuteGetEmpCommand()
        {
            try
            {
                JObject jObjectData = new JObject();
                jObjectData.Add("RequestPage", 3);

                string count = await AttendanceReqService.PostCheckUser(jObjectData);

                if (count != null && count != "false")
                {
                    JObject objectList = JObject.Parse(count);
                    count = objectList["data"].ToString();

                    if (count != "0")
                    {
                        RequestButtonStatus = true;
                    }
                }
            }

            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fetches the next page of 10 employees, filtered by empName and RemoveEmpList, and
        /// appends it to employeeList after their images are attached.
        /// </summary>
        public async Task ExecuteEmployeeListCommand()
        {

            try
            {
                // Load-on-demand stays off unless a non-empty page arrives, so a "False" reply or
                // an exception also stops further paging.
                IsLoadOnDemand = false;
                IsEnabled = false;
                currentRow += 1;
                int page = 3;
                var jObjectData = new JObject();
                jObjectData.Add("Cur_Row", currentRow);
                jObjectData.Add("limitRow", 10);
                jObjectData.Add("RequestPage", page);
                jObjectData.Add("EmployeeName", empName);
                // Round-trips the list through JSON text so the request carries a real JSON array
                // rather than a string.
                jObjectData.Add("RemoveEmployee", JToken.Parse(JsonConvert.SerializeObject(RemoveEmpList)));

                string ret2 = await AttendanceReqService.GetListShare("api", "AttendanceRequest", "GetEmployeeLists", jObjectData, true);
                if (ret2 != "False")
                {
                    att_req_json = JObject.Parse(ret2);
                    ret_object = JsonConvert.DeserializeObject<List<LeaveRequest>>(att_req_json["data"].ToString());
                    // An empty page means the list is exhausted; the finally block still
                    // re-enables the view after this return.
                    if (ret_object.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        return;

                    }
                    IsLoadOnDemand = true;
                    // Images must be set before AddRange so each row is added with its image
                    // already attached.
                    await GeEmployeeImage(ret_object);
                    employeeList.AddRange(ret_object);
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception)
            {

                return;
            }
            finally
            {
                IsEnabled = true;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Sets EmployeeImage on each entry, using the Preferences cache when it holds a value and
        /// the file service otherwise. An exception stops the loop silently, so the remaining
        /// entries keep whatever image they had.
        /// </summary>
        private async Task GeEmployeeImage(List<LeaveRequest> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count; i++)
                {
                    var jObj = new JObject();
                    string EmpID = ret_object[i].val;
                    string EmpIDForWrite = EmpID.ToString();
                    string Val = ret_object[i].val;
                    jObj.Add("Val", Val);
                    // An empty string means this employee has no cached image yet.
                    string val = Preferences.Get(EmpIDForWrite, "");
                    if (val == "")
                    {
                        var resp = await AttendanceReqService.GetList("File", "GetEmployeeImage", jObj);
                        // A null or empty reply falls back to the bundled default image; a reply
                        // whose data is null leaves EmployeeImage unchanged.
                        if (resp != null && resp != "")
                        {
                            JObject employeedata = JObject.Parse(resp);
                            if (employeedata["data"] != null)
                            {
                                string image = employeedata["data"].ToString();
                                Preferences.Set(EmpIDForWrite, image);
                                byte[] dataImg = Convert.FromBase64String(image);
                                // The factory creates a new MemoryStream over the same bytes on
                                // each call, so the image source can be read more than once.
                                ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(dataImg));
                            }
                        }
                        else
                        {
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }
                    }
                    else
                    {
                        byte[] dataImg = Convert.FromBase64String(val);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(dataImg));
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reused for each employee page, so it holds only the latest page.
        /// </summary>
        public List<LeaveRequest> ret_object = new List<LeaveRequest>();

        /// <summary>
        /// Loads the next page of 10 labels of labelType matching filterValue and appends them to
        /// leaveLabelList. For example, the first call sends pageNumber 1 and the next sends 2.
        /// </summary>
        public async Task ExecuteLeavelabel()
        {
            try
            {
                IsBusy = true;
                IsLoadOnDemand = false;
                IsEnabled = false;
                currentRow += 1;
                var jObjectData = new JObject();
              
                jObjectData.Add("LabelType", labelType);
                jObjectData.Add("Filter", filterValue);
                jObjectData.Add("pageNumber", currentRow);
                jObjectData.Add("pageSize", 10);

                var ret2 = await HttpGlobalFunction.HttpPostSharedApi("api", "Label", "GetLabelsByType", jObjectData);
              

                if (!string.IsNullOrEmpty(ret2))
                {

                    // This local shadows the att_req_json field, so label replies never overwrite
                    // the stored employee reply.
                    JObject att_req_json = JObject.Parse(ret2);

                    ret_Leave_label = JsonConvert.DeserializeObject<List<LabelModel>>(att_req_json["data"].ToString());
                    if (ret_Leave_label != null)
                    {
                        if (ret_Leave_label.Count == 0)
                        {
                            IsLoadOnDemand = false;

                            // The no-data state is shown only when the very first page is empty,
                            // not when a later page runs out.
                            if (currentRow == 1)
                            {
                                isNodata = true;
                            }
                            IsBusy = false;

                            return;
                        }

                        foreach (LabelModel leaveLabel in ret_Leave_label)
                        {
                            leaveLabelList.Add(leaveLabel);


                        }

                        IsLoadOnDemand = true;
                        isNodata = false;
                        IsBusy = false;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // IsEnabled and IsBusy are reset here so that every exit, including the early
                // returns and caught exceptions, leaves the view usable.
                IsEnabled = true;
                IsBusy = false;
            }
        }
        #endregion
    }
}
