/*
 * Backs a searchable, paged employee directory and a single-employee profile lookup.
 * ExecuteLoadPeopleDirectoryCommand builds a request from the bindable filter properties, posts it
 * to the PeopleDirectory list endpoint, fills each page's images through GeEmployeeImage and
 * appends the page to employeeList; currentRow, IsLoadOnDemand and newlist together control
 * paging. ExecuteLoadEmployeeInfo fetches one employee into infoList and EmployeeCode, and
 * PeopleDirectoryFilters runs a Designation-only query against the same list endpoint. ret_object
 * and dir_req_json are shared fields overwritten by whichever call ran last, and BusyIndicator is
 * both the UI busy flag and the paged load's re-entrancy guard.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using ObveRia;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.PeopleDirectoryService;
using ObveRia.Util;
using ObveRia.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Local = ObveRia.Models.Local;
using OBVERIA.ViewModels;
using Acr.UserDialogs;

namespace ObveRia.ViewModels.PeopleDirectoryViewModel
{
    public class PeopleDirectoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the most recent page or filter result; each load replaces it before its items are
        /// copied into employeeList.
        /// </summary>
        public List<PeopleDirectory> ret_object = new List<PeopleDirectory>();
        public List<DataforFilter> dataforfitler;
        public ObservableCollection<PeopleDirectory> EmployeeList = new ObservableCollection<PeopleDirectory>();
        /// <summary>
        /// The EmployeeList field and this property share one collection; replacing it through the
        /// property goes through SetProperty, while assigning the field directly does not.
        /// </summary>
        public ObservableCollection<PeopleDirectory> employeeList { get { return EmployeeList; }  set { SetProperty(ref EmployeeList, value); } }
        public ObservableCollection<EmployeeProfileInfo> InfoList = new ObservableCollection<EmployeeProfileInfo>();
        public ObservableCollection<EmployeeProfileInfo> infoList { get { return InfoList; }  set { SetProperty(ref InfoList, value); } }
        /// <summary>
        /// Latest result of ExecuteLoadEmployeeInfo; when a later response cannot be deserialized
        /// it keeps the earlier list, which is then appended to infoList again.
        /// </summary>
        public List<EmployeeProfileInfo> EmployeeProfileInfo = new List<EmployeeProfileInfo>();
        JObject dir_req_json;
        IPeopleDirectoryService PeopledirectoryService;
        public Command LoadPeopleDirecotryCommand { get; set; }

       

        /// <summary>
        /// Checked at the start of ExecuteLoadPeopleDirectoryCommand to drop overlapping calls;
        /// PeopleDirectoryFilters sets it without checking it first.
        /// </summary>
        bool busyIndicator;
        public bool BusyIndicator
        {
            get { return busyIndicator; }
            set { SetProperty(ref busyIndicator, value); }
        }
        /// <summary>
        /// When true, each paged load clears employeeList before fetching. Nothing in this class
        /// sets it false, so appending further pages relies on a caller changing it.
        /// </summary>
        private bool NewList = true;
        public bool newlist { get { return NewList; } set { SetProperty(ref NewList, value); } }


        /// <summary>
        /// The four Include flags all start true and are sent on every paged load as
        /// Include_Resign, Include_Active, Include_Inactive and Include_ResignMonthOnly.
        /// </summary>
        private bool IncludeResign = true;
        public bool includeresign { get { return IncludeResign; } set { SetProperty(ref IncludeResign, value); } }
        private bool IncludeActive = true;
        public bool includeactive { get { return IncludeActive; } set { SetProperty(ref IncludeActive, value); } }
        private bool IncludeInactive = true;
        public bool includeinactive { get { return IncludeInactive; } set { SetProperty(ref IncludeInactive, value); } }
        private bool IncludeResignThismonth = true;
        private bool _LblNoRecordVisible;
        public bool includeresignthismonth { get { return IncludeResignThismonth; } set { SetProperty(ref IncludeResignThismonth, value); } }
        public bool LblNoRecordVisible { get { return _LblNoRecordVisible; } set { SetProperty(ref _LblNoRecordVisible, value); } }
        private bool _VisibleList;
        public bool VisibleList { get { return _VisibleList; } set { SetProperty(ref _VisibleList, value); } }
        
        /// <summary>
        /// The string filters below start empty and are sent verbatim in the paged request;
        /// searchvalue goes out under the key EmpData.
        /// </summary>
        private string SearchValue = String.Empty;
        public string searchvalue { get { return SearchValue; } set { SetProperty(ref SearchValue, value); } }

        private string SearchWith = String.Empty;
        public string searchwith { get { return SearchWith; } set { SetProperty(ref SearchWith, value); } }

        private string Department = String.Empty;
        public string department { get { return Department; } set { SetProperty(ref Department, value); } }

        private string employeecode = String.Empty;
        public string EmployeeCode { get { return employeecode; } set { SetProperty(ref employeecode, value); } }

        private string OrderBy = String.Empty;
        public string orderby { get { return OrderBy; } set { SetProperty(ref OrderBy, value); } }

        private string SortBy = String.Empty;
        public string sortby { get { return SortBy; } set { SetProperty(ref SortBy, value); } }

        private string Designation = String.Empty;
        public string designation { get { return Designation; } set { SetProperty(ref Designation, value); } }

        private string Gender = String.Empty;
        public string gender { get { return Gender; } set { SetProperty(ref Gender, value); } }

        private string Location = String.Empty;
        public string location { get { return Location; } set { SetProperty(ref Location, value); } }

        private int EmployeeID;
        public int employeeid { get { return EmployeeID; } set { SetProperty(ref EmployeeID, value); } }

        private string Shift = String.Empty;
        public string shift { get { return Shift; } set { SetProperty(ref Shift, value); } }

        private DateTime FromDoe;
        public DateTime fromdoe { get { return FromDoe; } set { SetProperty(ref FromDoe, value); } }

        private DateTime ToDoe;
        public DateTime todoe { get { return ToDoe; } set { SetProperty(ref ToDoe, value); } }

        private DateTime FromDor;
        public DateTime fromdor { get { return FromDor; } set { SetProperty(ref FromDor, value); } }

        private DateTime ToDor;
        public DateTime todor { get { return ToDor; } set { SetProperty(ref ToDor, value); } }

        private string Company = String.Empty;
        public string company { get { return Company; } set { SetProperty(ref Company, value); } }

        /// <summary>
        /// Cleared while a page is fetched, set true after a page with items and left false after
        /// an empty page, so it tells the list whether more pages can be requested.
        /// </summary>
        private bool isLoadOnDemand = true;
        public bool IsLoadOnDemand
        {
            get { return isLoadOnDemand; }
            set { SetProperty(ref isLoadOnDemand, value); }
        }
       
        /// <summary>
        /// Incremented before each paged request, so the first request asks for 1; clearing the
        /// list through newlist does not reset it.
        /// </summary>
        private int _currentRow;
        public int currentRow { get { return _currentRow; } set { SetProperty(ref _currentRow, value); } }

        public bool SortAssending = true;
        public bool sortassending { get { return SortAssending; } set { SetProperty(ref SortAssending, value); } }


        public int ServiceMonth;
        public int ServiceMstatus;
        public int serviceMonth { get { return ServiceMonth; } set { SetProperty(ref ServiceMonth, value); } }
        public int serviceMstatus { get { return ServiceMstatus; } set { SetProperty(ref ServiceMstatus, value); } }



        public PeopleDirectoryViewModel()
        {
            PeopledirectoryService = DependencyService.Get<IPeopleDirectoryService>();
        }

        int EmpID;
        public System.Collections.ObjectModel.ObservableCollection<PeopleDirectoryTeams> _Teams = new System.Collections.ObjectModel.ObservableCollection<PeopleDirectoryTeams>();

        public ObservableCollection<PeopleDirectoryTeams> Teams
        {
            get
            {
                return _Teams;
            }
            set
            {
                SetProperty(ref _Teams, value);
                OnPropertyChanged("Teams");
            }
        }

        

        /// <summary>
        /// Posts the ID to GetEmployeeByID, deserializes the data array into EmployeeProfileInfo,
        /// appends it to infoList without clearing, and copies the first entry's code into
        /// EmployeeCode. A null response does nothing.
        /// </summary>
        public async Task ExecuteLoadEmployeeInfo(int id)
        {
            JObject req_json = new JObject();
            int EmployeeID = id;
            req_json.Add("EmployeeID", EmployeeID);

            string result = await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "GetEmployeeByID", req_json, true);
            if (result != null)
            {

                dir_req_json = JObject.Parse(result);

                var EmpDirectoryInfo = dir_req_json["data"].ToString();

                try
                {
                    EmployeeProfileInfo = JsonConvert.DeserializeObject<List<EmployeeProfileInfo>>(dir_req_json["data"].ToString());
                }
                catch (Exception e)
                {
                }
                try
                {
                    EmployeeProfileInfo detailmodel = new EmployeeProfileInfo();
                    infoList.AddRange(EmployeeProfileInfo);
                    // An empty data array makes index 0 throw; the catch below then leaves
                    // EmployeeCode at its previous value.
                    detailmodel.EmployeeCode = EmployeeProfileInfo[0].EmployeeCode.ToString();
                    EmployeeCode = EmployeeProfileInfo[0].EmployeeCode.ToString();


                }
                catch (Exception e)
                {

                }

            }
        }

        /// <summary>
        /// Loads the next page of the directory with the current filters, returning at once if a
        /// load is already running.
        /// </summary>
        public async Task ExecuteLoadPeopleDirectoryCommand()
        {
            if (BusyIndicator)
                return;
            BusyIndicator = true;

            try
            {
                if (newlist)
                {
                    employeeList.Clear();
                }

                // With currentRow at 0 the request sends Cur_Row 1 and page 1; the next call sends
                // 2.
                currentRow++;
                int RequestPage = 0;
                // Off for the duration of the request; it becomes true again only if this page has
                // items.
                IsLoadOnDemand = false;
                JObject reqstJson = new JObject();
                JObject gridStatJson = new JObject();
                JObject req_json = new JObject();

                // Filter values go into a data object, and paging values go into both it (Cur_Row,
                // limitRow 10) and gridState (page, pageSize 10), giving { data: {...}, gridState:
                // {...} }.
                reqstJson.Add("SearchWith", searchwith);
                reqstJson.Add("Cur_Row", currentRow);
                reqstJson.Add("limitRow", 10);
                reqstJson.Add("RequestPage", RequestPage);
                reqstJson.Add("EmpData", searchvalue);
                reqstJson.Add("Company", company);
                reqstJson.Add("Department", department);
                reqstJson.Add("Designation", designation);
                reqstJson.Add("Gender", gender);
                reqstJson.Add("Location", location);
                reqstJson.Add("Shift", shift);
                reqstJson.Add("OrderBy", orderby);
                reqstJson.Add("SortBy", sortby);
                reqstJson.Add("FromDOE", fromdoe);
                reqstJson.Add("ToDOE", todoe);
                reqstJson.Add("FromDOR", fromdor);
                reqstJson.Add("ToDOR", todor);
                reqstJson.Add("AttDate", DateTime.Now);
                reqstJson.Add("Include_Resign", includeresign);
                reqstJson.Add("Include_ResignMonthOnly", includeresignthismonth);
                reqstJson.Add("Include_Active", includeactive);
                reqstJson.Add("Include_Inactive", includeinactive);
                reqstJson.Add("ServiceMonth", serviceMonth);
                reqstJson.Add("serviceMstatus", serviceMstatus);

                gridStatJson.Add("page", currentRow);
                gridStatJson.Add("pageSize", 10);

                req_json.Add("data", reqstJson);
                req_json.Add("gridState", gridStatJson);

                // A null or non-JSON result makes the Parse below throw; the catch handles it and
                // employeeList gets no new items.
                string result = await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "GetPeopleDirectoryList", req_json, true);

                dir_req_json = JObject.Parse(result);

                // A JSON boolean false under data renders as False through ToString, so that case
                // skips deserialization and changes nothing.
                if (dir_req_json["data"].ToString() != "False")
                {
                    ret_object = JsonConvert.DeserializeObject<List<PeopleDirectory>>(dir_req_json["data"].ToString());
                    if (ret_object.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        // The no-record label shows only when nothing has been loaded at all, not
                        // when a later page comes back empty.
                        if (employeeList.Count == 0)
                            LblNoRecordVisible = true;
                    }
                    else
                    {
                        LblNoRecordVisible = false;
                        IsLoadOnDemand = true;

                        // Images are attached before AddRange, so items enter employeeList with
                        // EmployeeImage already set where a cached or fetched image exists.
                        await GeEmployeeImage(ret_object);

                        employeeList.AddRange(ret_object);
                    }
                }
            }
            catch (Exception e)
            {
            }

            // Reached on every path, since the catch above handles any exception, so the loading
            // dialog is hidden and BusyIndicator released.
            UserDialogs.Instance.HideLoading();
            BusyIndicator = false;

        }
        
        /// <summary>
        /// Each item's val is its Preferences key. A cached Base64 string is decoded directly;
        /// otherwise the image is fetched with { Val } from File/GetEmployeeImage, cached and
        /// decoded. A null or empty response sets maleDefault.png, and a response without data
        /// leaves EmployeeImage unchanged. Any exception ends the loop, so later items are left as
        /// they came, but the caller still adds all of them.
        /// </summary>
        public async Task GeEmployeeImage(List<PeopleDirectory> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count; i++)
                {
                    JObject img = new JObject();


                    var empIdd = ret_object[i].val;
                    var EmpIDForWrite = empIdd.ToString();

                    var EmpID = ret_object[i].val;
                    img.Add("Val", EmpID);
                    var image = Preferences.Get(EmpIDForWrite, "");

                    if (image == "")
                    {

                        string ImgResult = await PeopledirectoryService.GetList("File", "GetEmployeeImage", img, true);

                        if (ImgResult != null && ImgResult != "")
                        {
                            JObject json_Data = JObject.Parse(ImgResult);
                            var data = json_Data["data"];

                            if (data != null)
                            {
                                var imgvalue = json_Data["data"].ToString();
                                // The string is cached before it is decoded, so a value that fails
                                // Base64 decoding is still stored and is read back on later loads.
                                Preferences.Set(EmpIDForWrite, imgvalue);

                                byte[] imageBytes = Convert.FromBase64String(imgvalue);

                                // The factory builds a new MemoryStream over the same bytes on
                                // each call, so the image source can be read more than once.
                                ret_object[i].EmployeeImage = ImageSource.FromStream(() =>
                                    new MemoryStream(imageBytes));
                            }
                        }
                        else
                        {
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }

                    }
                    else
                    {
                        byte[] imageBytes = Convert.FromBase64String(image);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() =>
                            new MemoryStream(imageBytes));
                    }

                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Queries the list endpoint through the service with only Designation and appends any
        /// results to employeeList without clearing it. It leaves currentRow, IsLoadOnDemand and
        /// images untouched.
        /// </summary>
        public async Task PeopleDirectoryFilters()
        {
            BusyIndicator = true;
            JObject reqstJson = new JObject();
            reqstJson.Add("Designation", designation);

            string result = await PeopledirectoryService.GetListShare("api", "PeopleDirectory", "GetPeopleDirectoryList", reqstJson, true);
            // A null result or the lowercase string false ends here, with the dialog hidden and
            // BusyIndicator released.
            if (result == null || result == "false")
            {
                UserDialogs.Instance.HideLoading();
                BusyIndicator = false;
                return;
            }

            dir_req_json = JObject.Parse(result);

            if (dir_req_json["data"].ToString() != "False")
            {
                // ret_object is replaced with the data here, or with an empty list when data is
                // False, so the count check and AddRange below never see earlier contents.
                ret_object = JsonConvert.DeserializeObject<List<PeopleDirectory>>(dir_req_json["data"].ToString());
            }
            else
            {
                ret_object = new List<PeopleDirectory>();
            }
            // Both branches hide the loading dialog and release BusyIndicator; an exception from
            // Parse or deserialization skips them, since this method has no catch.
            if (ret_object.Count == 0)
            {
                UserDialogs.Instance.HideLoading();
                BusyIndicator = false;
            }
            else
            {
                employeeList.AddRange(ret_object);
                UserDialogs.Instance.HideLoading();
                BusyIndicator = false;
            }

        }
    }
}
