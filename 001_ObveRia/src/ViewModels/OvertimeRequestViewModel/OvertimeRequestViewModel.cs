/*
 * Drives an overtime attendance page through three flows. The first posts a check-in or check-out
 * payload (location, photo path, in/out flag, request id) through the overtime request service,
 * shows a localized alert and leaves the page on success. The second fetches page one of an
 * employee list filtered by EmpName and RemoveEmpList, and attaches each employee's picture from a
 * Preferences cache or from the server. The third appends overtime labels ten per call to
 * otLabelList, using currentRow as a page counter that persists across calls. Callers set the
 * bound inputs (Lat, Lng, PhotoPath, Isin, AttendanceRequestIDval, EmpName, RemoveEmpList,
 * labelType, filterValue) before running a flow.
 */
using Acr.UserDialogs;
using global::ObveRia.Helpers;
using global::ObveRia.Models.Local;
using global::ObveRia.Resources;
using global::ObveRia.Services;
using global::ObveRia.Services.AttendanceRequestService;
using global::ObveRia.Services.OvertimeRequests;
using global::ObveRia.Util;
using global::ObveRia.ViewModels;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.ViewModels.OvertimeRequestViewModel
{
    class OvertimeRequestViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Filled from the constructor arguments, which default to 0 when the page supplies no
        /// position.
        /// </summary>
        private double lat;
        private double lng;
       
        /// <summary>
        /// Sent as LabelType by ExecuteOTlabel to pick which kind of label the server returns.
        /// </summary>
        public int labelType;

        /// <summary>
        /// A public field, not a property, that runs the check-in/check-out post when executed.
        /// </summary>
        public Command LoadExecuteCommand;
        public Command LoadEmployeeListCommand { get; set; }
        private DateTime Servertime = DateTime.Now;


        /// <summary>
        /// Holds the last parsed employee list response, replaced on each successful list load.
        /// </summary>
        JObject overtime_req_json;

        private OvertimeRequest OvertimeRequestModel;
        /// <summary>
        /// Uses the registered service when DependencyService has one, otherwise a direct instance
        /// created once with this view model.
        /// </summary>
        private IAttendaceRequestService AttendanceReqService = DependencyService.Get<IAttendaceRequestService>() ?? new AttendanceRequestService();
		
		/// <summary>
		/// Expression-bodied, so the lookup runs again on every access, and each access can build a
		/// new service when none is registered.
		/// </summary>
		public IOvertimeRequestService OvertimeRequestService => DependencyService.Get<IOvertimeRequestService>() ?? new OvertimeRequestService();

        /// <summary>
        /// Starts true and is posted unchanged as "isin" unless the page changes it first.
        /// </summary>
        private bool isin = true;
        private string _AttendanceRequestIDval ;
        private Page myPage;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        

        /// <summary>
        /// Serialized into the "RemoveEmployee" array of the list request; if left null it is sent
        /// as a JSON null.
        /// </summary>
        public List<int> RemoveEmpList { get; set; }

        public ObservableCollection<OvertimeRequest> employeeList { get; set; }
        public ObservableCollection<LabelModel> otLabelList { get; set; }


        /// <summary>
        /// Both commands are created here, so they exist before the page can bind or execute them.
        /// </summary>
        public OvertimeRequestViewModel(Page myPage, double lat = 0, double lng = 0) : base(null)
        {
            this.myPage = myPage;
            this.lat = lat;
            this.lng = lng;

            LoadExecuteCommand = new Command( async () => await ExecuteLoadItemsCommand());

            LoadEmployeeListCommand = new Command(async () => await ExecuteEmployeeListCommand());

            employeeList = new ObservableCollection<OvertimeRequest>();
            otLabelList = new ObservableCollection<LabelModel>();
        }

        
        public double Lat
        {
            get => lat;
            set => SetProperty(ref lat, value);
        }

         public double Lng
        {
            get => lng;
            set => SetProperty(ref lng, value);
        }
        public string AttendanceRequestIDval
        {
            get => _AttendanceRequestIDval;
            set => SetProperty(ref _AttendanceRequestIDval, value);
        }
        public DateTime ServerTime
        {
            get => Servertime;
            set => SetProperty(ref Servertime, value);
        }
        public string EmpName
        {
            get => empName;
            set => SetProperty(ref empName, value);
        }

        public string PhotoPath
		{
            get => photoPath;
            set => SetProperty(ref photoPath, value);
		}

        public bool Isin
        {
            get => isin;
            set => SetProperty(ref isin, value);
        }
        public bool IsLoadOnDemand
        {
            get => isLoadOnDemand;
            set => SetProperty(ref isLoadOnDemand, value);
        }
        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }
        public bool isNodata
        {
            get => _isNodata;
            set => SetProperty(ref _isNodata, value);
        }
        public int currentRow
        {
            get => _currentRow;
            set => SetProperty(ref _currentRow, value);
        }
        public string filterValue = string.Empty;
        public List<OvertimeRequest> ret_object = new List<OvertimeRequest>();
        public List<LabelModel> ret_otlabel = new List<LabelModel>();
        private string empName = "";
        private string photoPath = "";
        private bool isLoadOnDemand = true;
        private bool isEnabled = true;
        private bool _isNodata;
        private int _currentRow;
        /// <summary>
        /// Dialog style passed to the Material alert; it starts as the warning style and keeps
        /// whatever style the last post chose.
        /// </summary>
        private dynamic T = App.alertDialogWarningConfig;
        /// <summary>
        /// Resolves localized titles and messages from the resource set in the assembly holding
        /// TranslateExtension.
        /// </summary>
        private dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Captured once at construction, so a later language change does not affect messages from
        /// this instance.
        /// </summary>
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string titleMessage = "";
        private string message = "";
        private string loadingMessage = "";

        /// <summary>
        /// Builds the post body from the current bound values, shows one alert per non-null result,
        /// then pops the page only for a success text; a null result shows nothing.
        /// </summary>
        async Task ExecuteLoadItemsCommand()
        {
            try
            {
                JObject jTobj = new JObject();
                jTobj.Add("lat", Lat);
                jTobj.Add("lng", Lng);
                jTobj.Add("photoPath", PhotoPath);
                jTobj.Add("isin", Isin);
                jTobj.Add("AttendanceRequestIDval", AttendanceRequestIDval);
                // The service reads the members as plain values (bool, string), as an object's.
                var result = await OvertimeRequestService.PostTaskAsync(jTobj.ToObject<System.Dynamic.ExpandoObject>());

                if (result != null)
                {
                    var result_obj = JObject.Parse(result);
                    // When "data" is present, the outcome is chosen by searching the raw response
                    // text for a success phrase, not by reading the data value.
                    if (result_obj.GetValue("data") != null)
                    {
                        if (result.Contains("CheckIn Success"))
                        {
                            titleMessage = resmgr.GetString("OvertimeCheckIn", ci);
                            message = resmgr.GetString("CheckInSuccess", ci);
                            T = App.alertDialogSuccessConfig;
                        }
                        else if (result.Contains("CheckOut Success"))
                        {
                            titleMessage = resmgr.GetString("OvertimeCheckOut", ci);
                            message = resmgr.GetString("CheckOutSuccess", ci);
                            T = App.alertDialogSuccessConfig;
                        }
                        else
                        {
                            // Any other response with data is shown in full as the error message.
                            titleMessage = "Error";
                            message = result;
                            T = App.alertDialogDangerConfig;
                        }

                    }
                    else
                    {
                        titleMessage = "Error";
                        // A response with neither "data" nor "error" makes this throw, and the
                        // catch below shows the exception message instead.
                        message = result_obj.GetValue("error").ToString();
                        T = App.alertDialogDangerConfig;
                    }
                    // iOS-flagged builds use Acr dialogs; otherwise the styled Material dialog is
                    // used when _IsSupportXF is set or the platform is iOS, and Acr dialogs in the
                    // remaining cases.
                    if (App._IsSupportXF_Ios)
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    else
                        if (App._IsSupportXF == true || (Device.RuntimePlatform == "iOS" && App._IsSupportXF_Ios == false))
                    {
                        _ = await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", T);

                    }
                    else
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");

                    // Runs after the awaited alert is dismissed, so the user sees the result
                    // before the page closes.
                    if (result.Contains("CheckIn Success") || result.Contains("CheckOut Success"))
                        await Shell.Current.Navigation.PopAsync(true);

                }
            }
            catch (Exception ea)
            {
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(ea.Message, "Error", "OK");

            }


        }
        /// <summary>
        /// Always requests page one, so each call replaces the list rather than extending it; any
        /// exception is swallowed and leaves the list as it was.
        /// </summary>
        public async Task ExecuteEmployeeListCommand()
        {
            try
            {
                int pageno = 1;
                JObject jobjLoadMore = new JObject();
                jobjLoadMore.Add("RequestPage", pageno);
                jobjLoadMore.Add("EmployeeName", EmpName);
                jobjLoadMore.Add("RemoveEmployee", JToken.Parse(JsonConvert.SerializeObject(RemoveEmpList)));

                var responseRequest = await AttendanceReqService.GetListShare("api", "AttendanceRequest", "GetEmployeeLists", jobjLoadMore);

                // The service reports failure with the text "False" rather than null.
                if (responseRequest != "False")
                {
                    overtime_req_json = JObject.Parse(responseRequest);
                    ret_object = JsonConvert.DeserializeObject<List<OvertimeRequest>>(overtime_req_json["data"].ToString());

                    // An empty result leaves the previously shown employees in place.
                    if (ret_object.Count > 0)
                    {
                        employeeList.Clear();

                        // Images are attached before the items are added, so each row enters the
                        // collection with its picture set.
                        await GeEmployeeImage(ret_object);

                        foreach (var requestType in ret_object)
                            employeeList.Add(requestType);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Works through the employees one at a time, with at most one server request per employee
        /// missing from the cache.
        /// </summary>
        private async Task GeEmployeeImage(List<OvertimeRequest> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count; i++)
                {
                    JObject jobjImage = new JObject();

                    var EmployeeID = ret_object[i].val;

                    string EmpIDForWrite = EmployeeID.ToString();
                    var EmpID = ret_object[i].val;

                    jobjImage.Add("Val", EmpID);
                    // Cache key is the employee id as text and the value is the base64 image; ""
                    // means no cached picture.
                    string getEmpimg = Preferences.Get(EmpIDForWrite, "");

                    if (getEmpimg == "")
                    {
                        var responseRequest = await AttendanceReqService.GetList("File", "GetEmployeeImage", jobjImage);
                        if (responseRequest != null && responseRequest != "")
                        {
                            var responseResult = JObject.Parse(responseRequest);

                            // Without "data" the employee's image is left unset.
                            if (responseResult["data"] != null)
                            {
                                string Imgresult = responseResult["data"].ToString();
                                // Stored before decoding, and because the catch wraps the whole
                                // loop, a decoding exception stops images for every later
                                // employee.
                                Preferences.Set(EmpIDForWrite, Imgresult);
                                byte[] bytes = Convert.FromBase64String(Imgresult);

                                // The factory opens a fresh stream over the same bytes each time
                                // the image is read.
                                ret_object[i].EmployeeImage =
                 ImageSource.FromStream(() => new MemoryStream(bytes));
                            }
                        }
                        else
                        {
                            // An empty or null response falls back to the bundled default picture.
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }
                    }
                    else
                    {
                        byte[] bytes = Convert.FromBase64String(getEmpimg);

                        ret_object[i].EmployeeImage =
         ImageSource.FromStream(() => new MemoryStream(bytes));

                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Each call fetches the next page of ten labels and appends it. Clearing otLabelList and
        /// resetting currentRow for a new filter is left to the caller.
        /// </summary>
        public async Task ExecuteOTlabel()
        {
            try
            {
                
                // Loading is disabled while the request runs, so a second call cannot fetch the
                // same page twice.
                IsBusy = true;
                IsLoadOnDemand = false;
                IsEnabled = false;
                // Incremented before the request, so from 0 the first call asks for page 1; after
                // two full pages currentRow is 2 and the next call asks for page 3.
                currentRow++;
                var jTobj = new JObject();

                jTobj.Add("LabelType", labelType);
                jTobj.Add("Filter", filterValue);
                jTobj.Add("pageNumber", currentRow);
                jTobj.Add("pageSize", 10);

                var responseRequest = await HttpGlobalFunction.HttpPostSharedApi("api", "Label", "GetLabelsByType", jTobj);

                if (!string.IsNullOrEmpty(responseRequest))
                {
                    var finalresult = JObject.Parse(responseRequest);
                    ret_otlabel = JsonConvert.DeserializeObject<List<LabelModel>>(finalresult["data"].ToString());
                    if (ret_otlabel != null)
                    {
                        // An empty page ends on-demand loading; isNodata is raised only when the
                        // very first page is empty.
                        if (ret_otlabel.Count == 0)
                        {
                            IsLoadOnDemand = false;

                            if (currentRow == 1)
                            {
                                isNodata = true;
                            }
                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            foreach (var labelObj in ret_otlabel)
                                otLabelList.Add(labelObj);
                            // Loading stays enabled after any non-empty page, so a final page with
                            // fewer than ten items still allows one more call, which returns
                            // empty.
                            IsLoadOnDemand = true;
                            isNodata = false;
                            IsBusy = false;
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                // Rolls the counter back so a retry requests the same page instead of skipping it.
                currentRow--;
                IsLoadOnDemand = true;
            }
            finally
            {
                // Runs on every path, including the early return, so the controls are re-enabled
                // even after a failure.
                IsEnabled = true;
                IsBusy = false;
            }
        }


    }
}
