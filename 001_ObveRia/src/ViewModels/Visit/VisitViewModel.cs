/*
 * Drives the visit screens. It loads a paged, date-filtered list of visit assignments, or, in map
 * mode, every visit for the date as pins. It marks each visit with its assignment state and
 * images, and it supplies the pickers (task group, type, location, product, team, teammate) and
 * the save and edit calls used when setting up a task. The picker loaders share one pattern: a
 * busy flag turns away a call made while one is running, a page counter is pre-incremented into
 * the request, page one clears the bound collection, an empty page turns load-on-demand off, and
 * an exception resets the counter to zero. Visit loads run an assignment-status step before
 * fetching employee photos, because that step fills assignPhotoEmployeeId, which the photo step
 * reads. Some pickers depend on earlier choices held in shared fields: GroupID for task types and
 * TeamID for products.
 */
using Acr.UserDialogs;
using ObveRia.Behaviors;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.Visit;
using ObveRia.Util;
using ObveRia.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ObveRia.ViewModels;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using Plugin.Multilingual;
using ObveRia.Models;
using ObveRia.Extensions;


namespace ObveRia.ViewModels.Visit
{
    class VisitViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Base name of the resource set holding the localized strings. Together with the assembly
        /// that contains TranslateExtension, it lets resmgr find titles such as TaskSetup, Saving
        /// and Updating.
        /// </summary>
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Looks up localized dialog titles and messages; every lookup passes ci, so the text
        /// follows the culture chosen through the multilingual plugin.
        /// </summary>
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Last base64 check-in photo string that GetLogImage decoded. It is overwritten for each
        /// photo labelled InTime, so after a load it holds only the last one processed.
        /// </summary>
        public string base64_intime;
        public string base64_outtime;
        /// <summary>
        /// Culture read from the multilingual plugin once, when the view model is built. Resource
        /// lookups below use this stored value, so this instance does not see a later culture
        /// change.
        /// </summary>
        System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        private bool _callApi;
        INavigation Navigation;

        /// <summary>
        /// Scratch slots for base64 photo strings, filled by GetLogImage at the index the photo had
        /// in the server's data array. Slots are not cleared between visits.
        /// </summary>
        public string[] arr_base64_inoutimage = new string[3];

        /// <summary>
        /// Decoded bytes of the most recent check-in photo; the same array is also assigned to that
        /// visit's InImage.
        /// </summary>
        public byte[] inphoto;
        public byte[] outphoto;

        private int _assiOrder;

        public DateTime Intime { get; set; }

        /// <summary>
        /// Bound to the visit list; runs ExecuteLoadVisitListCommand, which fetches the next page
        /// for CurrentDate and Filter.
        /// </summary>
        public Command LoadVisitCommand { get; set; }


        public bool callApi
        {
            get
            {
                return _callApi;
            }

            set
            {
                SetProperty(ref _callApi, value);
            }
        }


        private string base64Extension = "";


        public int assiOrder
        {
            get
            {
                return _assiOrder;
            }

            set
            {
                SetProperty(ref _assiOrder, value);
            }
        }

        private JObject postDataObject;

        public JObject PostDataObject
        {
            get
            {
                return this.postDataObject;
            }

            set
            {
                SetProperty(ref this.postDataObject, value);
            }
        }

        /// <summary>
        /// Value sent as filter_value with each visit list request. It starts as all and is exposed
        /// for binding through Filter.
        /// </summary>
        public String filter = "all";



        public List<VisitModel> return_object = new List<VisitModel>();
        /// <summary>
        /// Visits shown in the list view. The visit and report loaders append pages to it; only the
        /// check-in/out reload clears it first.
        /// </summary>
        private ObservableCollection<VisitModel> _VisitList;
        public ObservableCollection<VisitModel> VisitList
        {
            get
            {
                return _VisitList;
            }
            set
            {
                SetProperty(ref _VisitList, value);
            }
        }

        /// <summary>
        /// Backs IsLoadOnDemand. The visit, report and teammate loaders set it false while a
        /// request runs or after an empty page, and set it true again after a page with rows.
        /// </summary>
        private bool isLoadOnDemand = true;
        /// <summary>
        /// Date sent as selectedDate by the visit and report loaders, formatted as four-digit year,
        /// month and day. It is fixed when the view model is created unless a caller replaces it.
        /// </summary>
        public string CurrentDate = DateTime.Now.ToString("yyyy-MM-dd");

        private bool _IsMap;
        /// <summary>
        /// When true, the next visit or report load asks for all rows (no cur_row or limit_row) and
        /// fills VisitPinList instead of VisitList. Each of those loads that gets a parsed response
        /// sets it back to false, so map mode lasts for one request.
        /// </summary>
        public bool IsMap
        {
            get
            {
                return _IsMap;
            }

            set
            {
                SetProperty(ref _IsMap, value);
            }
        }


        /// <summary>
        /// Last page of teammates returned to ExecuteLoadTeamMemberListCommand; it is replaced on
        /// every call.
        /// </summary>
        public List<VisitModel> ret_object = new List<VisitModel>();
        /// <summary>
        /// Last page of visits from a visit or report load. It is replaced on every such load, and
        /// the status and image steps work on it before the rows are added to a bound list.
        /// </summary>
        public List<VisitModel> visit = new List<VisitModel>();
        public List<VisitModel> assign = new List<VisitModel>();
        #region Task Group
        /// <summary>
        /// Last page of task groups; it is replaced on each GetTaskGroup call before being appended
        /// to taskGroupList.
        /// </summary>
        public List<TaskGroups> taskGroupObj = new List<TaskGroups>();
        private bool busyLoading = true;
        #endregion


        /// <summary>
        /// IsProductBusy, IsGroupBusy, IsTypeBusy and IsLocationBusy each belong to one picker
        /// loader, which returns at once when its flag is already set and clears the flag in its
        /// finally block.
        /// </summary>
        private bool _IsProductBusy;
        public bool IsProductBusy
        {
            get
            {
                return _IsProductBusy;
            }

            set
            {
                SetProperty(ref _IsProductBusy, value);
            }
        }


        private bool _IsGroupBusy;
        public bool IsGroupBusy
        {
            get
            {
                return _IsGroupBusy;
            }

            set
            {
                SetProperty(ref _IsGroupBusy, value);
            }
        }

        private bool _IsTypeBusy;
        public bool IsTypeBusy
        {
            get
            {
                return _IsTypeBusy;
            }

            set
            {
                SetProperty(ref _IsTypeBusy, value);
            }
        }

        private bool _IsLocationBusy;
        public bool IsLocationBusy
        {
            get
            {
                return _IsLocationBusy;
            }

            set
            {
                SetProperty(ref _IsLocationBusy, value);
            }
        }



        private bool _IsSuccess;
        public bool IsSuccess
        {
            get
            {
                return _IsSuccess;
            }

            set
            {
                SetProperty(ref _IsSuccess, value);
            }
        }

        /// <summary>
        /// Visits with a check-in position, collected by map-mode loads. Nothing in this class
        /// clears it, so successive map loads add to it.
        /// </summary>
        private ObservableCollection<VisitModel> _VisitPinList;
        public ObservableCollection<VisitModel> VisitPinList
        {
            get
            {
                return _VisitPinList;
            }

            set
            {
                SetProperty(ref _VisitPinList, value);
            }
        }

        /// <summary>
        /// Last page number requested for the visit, report and teammate lists; all three share
        /// this one counter. The loaders pre-increment it, so a value of 0 sends page 1, and they
        /// reset it to 0 when a request throws.
        /// </summary>
        private int _currentRow;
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

        /// <summary>
        /// The group, product, type and location page counters follow the same rule as currentRow,
        /// each used by one loader. Setting one to 0 makes the next call of that loader fetch page
        /// 1 and clear its list.
        /// </summary>
        private int _currentRowgroup;
        public int currentRowGroup
        {
            get
            {
                return _currentRowgroup;
            }
            set
            {
                SetProperty(ref _currentRowgroup, value);
            }
        }

        private int _currentRowProduct;
        public int currentRowProduct
        {
            get
            {
                return _currentRowProduct;
            }
            set
            {
                SetProperty(ref _currentRowProduct, value);
            }
        }

        private int _currentRowtype;
        public int currentRowType
        {
            get
            {
                return _currentRowtype;
            }
            set
            {
                SetProperty(ref _currentRowtype, value);
            }
        }

        private int _currentRowlocation;
        public int currentRowLocation
        {
            get
            {
                return _currentRowlocation;
            }
            set
            {
                SetProperty(ref _currentRowlocation, value);
            }
        }

        /// <summary>
        /// Employee whose visits the report loader asks for; sent as EmployeeID to
        /// GetReportVisitAssignLog.
        /// </summary>
        private string empId;
        public string EmployeeId
        {
            get
            {
                return empId;
            }

            set
            {
                SetProperty(ref empId, value);
            }
        }

        public string Filter
        {
            get
            {
                return filter;
            }

            set
            {
                SetProperty(ref filter, value);
            }
        }



        public bool IsLoadOnDemand
        {
            get
            {
                return isLoadOnDemand;
            }

            set
            {
                SetProperty(ref isLoadOnDemand, value);
            }
        }


        private bool isLoadOnDemandGroup = true;
        public bool IsLoadOnDemandGroup
        {
            get
            {
                return isLoadOnDemandGroup;
            }

            set
            {
                SetProperty(ref isLoadOnDemandGroup, value);
            }
        }


        private bool isLoadOnDemandType = true;
        public bool IsLoadOnDemandType
        {
            get
            {
                return isLoadOnDemandType;
            }

            set
            {
                SetProperty(ref isLoadOnDemandType, value);
            }
        }

        private bool isLoadOnDemandLocation = true;
        public bool IsLoadOnDemandLocation
        {
            get
            {
                return isLoadOnDemandLocation;
            }

            set
            {
                SetProperty(ref isLoadOnDemandLocation, value);
            }
        }

        private bool isProductLoadOnDemand = true;
        public bool IsProductLoadOnDemand
        {
            get
            {
                return isProductLoadOnDemand;
            }

            set
            {
                SetProperty(ref isProductLoadOnDemand, value);
            }
        }

        /// <summary>
        /// Every list loader sets this false for the length of a request and back to true in its
        /// finally block, so bound controls can be disabled while data loads.
        /// </summary>
        private bool isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                SetProperty(ref isEnabled, value);
            }
        }

        private string _destFileName;
        public string DestFileName
        {
            get
            {
                return _destFileName;
            }

            set
            {
                SetProperty(ref _destFileName, value);
            }
        }

        private string _strPhotoPath;
        public string StrPhotoPath
        {
            get
            {
                return _strPhotoPath;
            }

            set
            {
                SetProperty(ref _strPhotoPath, value);
            }
        }

        private string title;
        #region TeamMember
        public Command LoadVisitListCommand { get; set; }
        /// <summary>
        /// Resolved through DependencyService in the constructor. Every server call here goes
        /// through it, except the photo fetch in GetLogImage.
        /// </summary>
        private IVisitService VisitService;
        /// <summary>
        /// Parsed response of the last visit or report load; only its data array is read.
        /// </summary>
        private JObject visit_json;
        /// <summary>
        /// Shows the no-record label when a visit, report or teammate load returns no rows while
        /// its bound list is still empty; a load that adds rows hides it again.
        /// </summary>
        private bool lblNoRecordVisible;
        private bool _BusyIndicator;
        public bool LblNoRecordVisible
        {
            get
            {
                return lblNoRecordVisible;
            }

            set
            {
                SetProperty(ref lblNoRecordVisible, value);
            }
        }

        public bool BusyLoading
        {
            get
            {
                return busyLoading;
            }

            set
            {
                SetProperty(ref busyLoading, value);
            }
        }

        /// <summary>
        /// Spinner flag that every list loader sets true before its request and false in its
        /// finally block, alongside IsEnabled.
        /// </summary>
        public bool BusyIndicator
        {
            get
            {
                return _BusyIndicator;
            }

            set
            {
                SetProperty(ref _BusyIndicator, value);
            }
        }

        private bool _BusyIndicatorGroup;
        public bool BusyIndicatorGroup
        {
            get
            {
                return _BusyIndicatorGroup;
            }

            set
            {
                SetProperty(ref _BusyIndicatorGroup, value);
            }
        }
        /// <summary>
        /// Teammates loaded by ExecuteLoadTeamMemberListCommand. Each one carries an EmployeeImage
        /// taken from the Preferences cache or fetched from the server.
        /// </summary>
        private ObservableCollection<VisitModel> _TeamMemberListSource;
        public ObservableCollection<VisitModel> TeamMemberListSource
        {
            get
            {
                return _TeamMemberListSource;
            }
            set
            {
                SetProperty(ref _TeamMemberListSource, value);
            }
        }
        #endregion

        private ObservableCollection<Products> _productList;

        public ObservableCollection<Products> productList
        {
            get { return this._productList; }
            set { this.SetProperty(ref this._productList, value); }
        }

        public List<Products> return_object_product = new List<Products>();
        #region GetEmployeeMate
        public Command LoadTeamMemberListCommand { get; set; }
        private string empName = "";

        public string EmpName
        {
            get
            {
                return empName;
            }

            set
            {
                SetProperty(ref empName, value);
            }
        }

        /// <summary>
        /// Bound to the save button; runs SaveDailyTaskSetUp with the values gathered in
        /// saveVisitObj.
        /// </summary>
        public Command SaveDailyTaskSetupCommand { get; set; }

        public Command EditDailyTaskSetupCommand { get; set; }

        public Command TaskGroupCommand { get; set; }
        private string taskgroupName = "";
        public string TaskGroupName
        {
            get
            {
                return taskgroupName;
            }

            set
            {
                SetProperty(ref taskgroupName, value);
            }
        }

        public Command ProductCommand { get; set; }
        public Command TaskTypeCommand { get; set; }
        private string tasktypeName = "";
        public string TaskTypeName
        {
            get
            {
                return tasktypeName;
            }

            set
            {
                SetProperty(ref tasktypeName, value);
            }
        }

        private string name = "";

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                SetProperty(ref name, value);
            }
        }

        /// <summary>
        /// Group chosen in the task group picker, backed by gpID. GetTaskTypes sends it as GroupID,
        /// so the type list belongs to that group.
        /// </summary>
        public string GroupID { get => gpID; set => SetProperty(ref gpID, value); }

        public Command TaskLocationCommand { get; set; }

        /// <summary>
        /// Bound picker lists. Each list is cleared on page 1 by its own loader and appended to on
        /// later pages.
        /// </summary>
        public ObservableCollection<TaskGroups> taskGroupList { get; set; }
        public ObservableCollection<TaskTypes> taskTypesList { get; set; }
        public List<TaskTypes> taskTypeObj { get; set; }
        public ObservableCollection<TaskLocation> taskLocationsList { get; set; }
        public List<TaskLocation> taskLocationObj { get; set; }




        public Command EditDailyTaskCloseSetupCommand { get; set; }
        /// <summary>
        /// Request body for both edit calls. Callers fill it before the command runs. The edit
        /// methods empty it with RemoveAll after any status other than 1 and after an exception,
        /// and keep it on status 1.
        /// </summary>
        private JObject dailyTaskAssign = new JObject();
        public JObject DailyTaskAssign
        {
            get
            {
                return this.dailyTaskAssign;
            }

            set
            {
                SetProperty(ref this.dailyTaskAssign, value);
            }
        }
        private JObject closeDailyTaskAsssign = new JObject();
        public JObject CloseDailyTaskAsssign
        {
            get
            {
                return this.closeDailyTaskAsssign;
            }

            set
            {
                SetProperty(ref this.closeDailyTaskAsssign, value);
            }
        }

        public string gpID = "";
        private string PrdouctName = "";
        public string prdouctName
        {
            get => PrdouctName;

            set
            {
                SetProperty(ref PrdouctName, value);
            }
        }

        /// <summary>
        /// Choices for the time prefix picker; the constructor adds a single entry, id 0, shown as
        /// At.
        /// </summary>
        public List<Estimate> estimateList { get; set; }

        private string estimatetime = "";
        public string EstimateTime
        {
            get
            {
                return estimatetime;
            }

            set
            {
                SetProperty(ref estimatetime, value);
            }
        }

        private string locationName = "";
        public string LocationName
        {
            get
            {
                return locationName;
            }

            set
            {
                SetProperty(ref locationName, value);
            }
        }

        public Products selectedItem;
        public Products SelectedItem
        {
            get { return this.selectedItem; }
            set { this.SetProperty(ref this.selectedItem, value); }
        }

        /// <summary>
        /// Collects the new task's values from the setup form. SaveDailyTaskSetUp copies its fields
        /// into the request, and GetTeamMappingListByEmployee reads its employeeid.
        /// </summary>
        public VisitModel saveVisitObj { get; set; }
        public TaskLocation selectedLocation;
        public TaskLocation SelectedLocation
        {
            get
            {
                return selectedLocation;
            }
            set
            {
                SetProperty(ref selectedLocation, value);
            }
        }
        public Estimate selectedTimePre;
        public Estimate SelectedTimePre
        {
            get
            {
                return selectedTimePre;
            }
            set
            {
                SetProperty(ref selectedTimePre, value);
            }
        }

        public TaskTypes selectedTaskType;
        public TaskTypes SelectedTaskType
        {
            get
            {
                return selectedTaskType;
            }
            set
            {
                SetProperty(ref selectedTaskType, value);
            }
        }

        public TaskGroups selectedGroup;
        public TaskGroups SelectedGroup
        {
            get
            {
                return selectedGroup;
            }
            set
            {
                SetProperty(ref selectedGroup, value);
            }
        }
        #endregion

        #region Team
        private bool _IsTeamBusy;
        public bool IsTeamBusy
        {
            get
            {
                return _IsTeamBusy;
            }

            set
            {
                SetProperty(ref _IsTeamBusy, value);
            }
        }

        private int _currentRowTeam;
        public int currentRowTeam
        {
            get
            {
                return _currentRowTeam;
            }
            set
            {
                SetProperty(ref _currentRowTeam, value);
            }
        }

        private bool isTeamLoadOnDemand = true;
        public bool IsTeamLoadOnDemand
        {
            get
            {
                return isTeamLoadOnDemand;
            }

            set
            {
                SetProperty(ref isTeamLoadOnDemand, value);
            }
        }

        public Command TaskTeamCommand { get; set; }
        /// <summary>
        /// Teams of the employee in saveVisitObj, paged in by GetTeamMappingListByEmployee.
        /// </summary>
        public ObservableCollection<TaskAssignTeamModel> teamList { get; set; }
        public List<TaskAssignTeamModel> return_object_team = new List<TaskAssignTeamModel>();
        public TaskAssignTeamModel selectedTeam;
        public TaskAssignTeamModel SelectedTeam
        {
            get
            {
                return selectedTeam;
            }
            set
            {
                SetProperty(ref selectedTeam, value);
            }
        }

        /// <summary>
        /// Team chosen in the team picker. GetProductList sends it as TeamID, so only that team's
        /// products are listed.
        /// </summary>
        public string team_id = "";
        public string TeamID
        {
            get
            {
                return team_id;
            }

            set
            {
                SetProperty(ref team_id, value);
            }
        }
        public string team_Name = "";
        public string TeamName
        {
            get
            {
                return team_Name;
            }

            set
            {
                SetProperty(ref team_Name, value);
            }
        }
        #endregion
        /// <summary>
        /// Navigation is kept so the page can be popped after a save or edit returns status 1. It
        /// defaults to null, so callers that save or edit have to pass one, because those methods
        /// call PopAsync on it.
        /// </summary>
        public VisitViewModel(INavigation MainPageNav = null) : base()
        {
            Navigation = MainPageNav;
            // All bound collections and saveVisitObj are created before any command can run, so
            // the loaders can call Clear and AddRange on them directly.
            VisitList = new ObservableCollection<VisitModel>();
            VisitPinList = new ObservableCollection<VisitModel>();
            taskGroupList = new ObservableCollection<TaskGroups>();
            taskTypesList = new ObservableCollection<TaskTypes>();
            taskLocationsList = new ObservableCollection<TaskLocation>();
            productList = new ObservableCollection<Products>();
            saveVisitObj = new VisitModel();
            teamList = new ObservableCollection<TaskAssignTeamModel>();

            // Each command wraps an async loader in an async lambda that the Command does not
            // await. Each loader's own busy flag is therefore what stops runs from overlapping.
            LoadVisitCommand = new Command(async () => await ExecuteLoadVisitListCommand());
            VisitService = DependencyService.Get<IVisitService>();


            #region EMployeemate
            TeamMemberListSource = new ObservableCollection<VisitModel>();
            LoadTeamMemberListCommand = new Command(async () => await ExecuteLoadTeamMemberListCommand());
            SaveDailyTaskSetupCommand = new Command(async () => await SaveDailyTaskSetUp());
            EditDailyTaskSetupCommand = new Command(async () => await EditDailyTaskSetUp());
            TaskGroupCommand = new Command(async () => await GetTaskGroup());
            TaskTypeCommand = new Command(async () => await GetTaskTypes());
            ProductCommand = new Command(async () => await GetProductList());
            TaskLocationCommand = new Command(async () => await GetTaskLocation());
            TaskTeamCommand = new Command(async () => await GetTeamMappingListByEmployee());
            EditDailyTaskCloseSetupCommand = new Command(async () => await EditDailyTaskCloseSetUp());

            estimateList = new List<Estimate>();
            estimateList.Add(new Estimate() { id = 0, timepre = "At" });
            #endregion

        }

        /// <summary>
        /// Pages through the teams of saveVisitObj.employeeid whose names match TeamName, ten per
        /// page, into teamList. Example: with currentRowTeam at 0, the request carries pageNumber 1
        /// and the list is cleared before rows are added. The next call sends 2 and appends. An
        /// empty page sets IsTeamLoadOnDemand false, so the list stops asking for more.
        /// </summary>
        public async Task GetTeamMappingListByEmployee()
        {
            // The guard sits before the try, so a turned-away call does not reach the finally
            // block and leaves the running call's flags alone.
            if (IsTeamBusy)
            {
                return;
            }
            IsTeamBusy = true;
            try
            {
                IsEnabled = false;
                IsTeamLoadOnDemand = false;
                BusyIndicator = true;

                Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();
                headerNameValuePairs.Add("currentMenu", "Visit");
                JObject reqObject = new JObject();
                reqObject.Add("pageNumber", ++currentRowTeam);
                reqObject.Add("pageSize", 10);
                reqObject.Add("EmployeeID", saveVisitObj.employeeid);
                // TeamName is trimmed, so spaces typed before or after the search text do not
                // change the filter.
                reqObject.Add("filterText", TeamName.Trim());
                var return_string = await VisitService.GetListShare("api", "Visit", "getTeamMappingListByEmployeeForMobile", reqObject, true, headerNameValuePairs);

                // The service's answer counts as no data when it is false, empty or null. In that
                // case nothing changes except the page counter, which has already moved on.
                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    JObject return_json = JObject.Parse(return_string);
                    // Only the data array is read. If the field is missing, ToString on the null
                    // token throws and the catch resets the counter.
                    return_object_team = JsonConvert.DeserializeObject<List<TaskAssignTeamModel>>(return_json["data"].ToString());
                    if (return_object_team.Count == 0)
                    {
                        IsTeamLoadOnDemand = false;
                        return;
                    }

                    IsTeamLoadOnDemand = true;
                    if (currentRowTeam == 1)
                    {
                        teamList.Clear();
                    }

                    teamList.AddRange(return_object_team);
                }

                return;
            }
            catch (Exception)
            {
                // IsEnabled and BusyIndicator are set again in the finally block, so the lasting
                // effect of this catch is the counter reset below.
                IsEnabled = true;
                BusyIndicator = false;
                // Resetting to 0 makes the next call start again from page 1, which also clears
                // teamList before adding rows.
                currentRowTeam = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsTeamBusy = false;
            }
        }

        /// <summary>
        /// Loads the next page of visits for CurrentDate and Filter into VisitList, or, when IsMap
        /// is set, every visit for the date into VisitPinList. Rows first pass through
        /// GetAssignStatus; list rows then get employee and log photos before being appended.
        /// VisitList is never cleared here, so a caller starting over has to clear it and set
        /// currentRow to 0.
        /// </summary>
        public async Task ExecuteLoadVisitListCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                IsEnabled = false;
                BusyIndicator = true;
                IsLoadOnDemand = false;

                var reqObject = new JObject();
                reqObject.Add("selectedDate", CurrentDate);
                reqObject.Add("filter_value", Filter);

                var reqObject2 = new JObject();
                // In map mode no paging fields are sent and currentRow is not advanced, so the
                // pins cover the whole date and the list keeps its paging position.
                if (!IsMap)
                {
                    reqObject2.Add("cur_row", ++currentRow);
                    reqObject2.Add("limit_row", 10);
                }
                reqObject2.Add("selectedDate", CurrentDate);
                reqObject2.Add("filter_value", Filter);
                var return_string = await VisitService.GetListShare("api", "Visit", "GetVisitAssignLogList", reqObject2);
                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    visit_json = JObject.Parse(return_string);
                    visit = JsonConvert.DeserializeObject<List<VisitModel>>(visit_json["data"].ToString());
                    // An empty page ends load-on-demand. The no-record label shows only when
                    // nothing was loaded before, so an empty later page leaves the rows already
                    // shown in place.
                    if (visit.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        if (VisitList.Count == 0)
                        {
                            LblNoRecordVisible = true;
                            visit.Clear();
                        }
                        IsMap = false;

                        return;
                    }

                    // Assignment state has to be set before GetEmployeeImage runs, because that
                    // method reads the assignPhotoEmployeeId this call fills in.
                    GetAssignStatus(visit);

                    if (IsMap)
                    {
                        // Walks the page from last to first, so pins are added in the reverse of
                        // the server's order.
                        for (int i = (visit.Count - 1); -1 < i; i--)
                        {
                            // Only visits with a check-in position other than 0,0 become pins;
                            // 0,0 means the visit was not checked in with a position.
                            if (visit[i].CheckInLat != 0 || visit[i].CheckInLon != 0)
                            {
                                VisitPinList.Add(visit[i]);
                            }
                        }
                        IsMap = false;
                    }
                    else
                    { 
                        LblNoRecordVisible = false;
                        // Both photo helpers are awaited before AddRange, so rows enter the bound
                        // list already carrying their images. Each helper swallows its own
                        // exceptions, so the rows are added even when some photos could not be
                        // loaded.
                        await GetEmployeeImage(visit);
                        await GetLogImage(visit);

                        VisitList.AddRange(visit);

                        IsLoadOnDemand = true;
                    }
                }

                return;
            }
            catch (Exception)
            {
                // Any exception, including a parse failure or a missing data field, resets paging
                // so the next load starts at page 1. IsMap keeps its value in this case.
                currentRow = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }

        }

        /// <summary>
        /// Sends the same request and handles rows the same way as ExecuteLoadVisitListCommand,
        /// with two differences. It does not return when IsBusy is set; instead it clears the flag
        /// and always runs. It also replaces VisitList with the fetched page instead of appending
        /// to it.
        /// </summary>
        public async Task ExecuteLoadVistListCheckInOutCommand()
        {
            IsBusy = false;

            try
            {
                IsEnabled = false;
                BusyIndicator = true;
                IsLoadOnDemand = false;

                var reqObject = new JObject();
                reqObject.Add("selectedDate", CurrentDate);
                reqObject.Add("filter_value", Filter);

                var reqObject2 = new JObject();
                if (!IsMap)
                {
                    // currentRow still advances here, so to reload page 1 the caller has to reset
                    // it to 0 first; otherwise the next page replaces the rows shown.
                    reqObject2.Add("cur_row", ++currentRow);
                    reqObject2.Add("limit_row", 10);
                }
                reqObject2.Add("selectedDate", CurrentDate);
                reqObject2.Add("filter_value", Filter);
                var return_string = await VisitService.GetListShare("api", "Visit", "GetVisitAssignLogList", reqObject2);
                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    visit_json = JObject.Parse(return_string);
                    visit = JsonConvert.DeserializeObject<List<VisitModel>>(visit_json["data"].ToString());
                    if (visit.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        if (VisitList.Count == 0)
                        {
                            LblNoRecordVisible = true;
                            visit.Clear();
                        }
                        IsMap = false;

                        return;
                    }

                    GetAssignStatus(visit);

                    if (IsMap)
                    {
                        for (int i = (visit.Count - 1); -1 < i; i--)
                        {
                            if (visit[i].CheckInLat != 0 || visit[i].CheckInLon != 0)
                            {
                                VisitPinList.Add(visit[i]);
                            }
                        }
                        IsMap = false;
                    }
                    else
                    {
                        LblNoRecordVisible = false;
                        await GetEmployeeImage(visit);
                        await GetLogImage(visit);

                        // Clearing before adding makes VisitList hold only this one page.
                        VisitList.Clear();
                        VisitList.AddRange(visit);

                        IsLoadOnDemand = true;
                    }
                }

                return;
            }
            catch (Exception)
            {
                currentRow = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }

        }

        /// <summary>
        /// Fetches in and out photos for each visit that has a visitlogid. The data array holds
        /// base64 photos, and the InOut array holds a label at the same index. A label containing
        /// InTime marks a check-in photo; any other label marks a check-out photo. Any exception
        /// stops the loop silently, leaving later visits without photos.
        /// </summary>
        private async Task GetLogImage(List<VisitModel> return_object)
        {
            try
            {
                for (int i = 0; i < return_object.Count; i++)
                {
                    string visitlogid = return_object[i].visitlogid;

                    if (!string.IsNullOrEmpty(visitlogid))
                    {
                        // The id is base64-encoded and sent as a path segment of GetVisitPhoto
                        // rather than in a body.
                        visitlogid = GlobalFunctions.Base64Encode(visitlogid);
                        // Example: a base64 form ending in == is sent ending in %3D%3D.
                        visitlogid = visitlogid.Replace("=", "%3D");
                        var reqObject = visitlogid;

                        string url = "GetVisitPhoto/" + reqObject;

                        Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();

                        // Photos go through HttpGlobalFunction instead of VisitService, with no
                        // body and an empty header set.
                        var return_string = await HttpGlobalFunction.HttpPostSharedApi("api", "Visit", url, null, true, headerNameValuePairs);
                        List<string> temp_object = null;
                        List<string> temp_object_inout = null;
                        if (!string.IsNullOrEmpty(return_string))
                        {
                            var parsedObject = JObject.Parse(return_string);
                            if (parsedObject["data"] != null)
                            {
                                temp_object = JsonConvert.DeserializeObject<List<string>>(parsedObject["data"].ToString());
                                // InOut is read whenever data exists, and both arrays are walked
                                // with the same index j.
                                temp_object_inout = JsonConvert.DeserializeObject<List<string>>(parsedObject["InOut"].ToString());
                                if (temp_object != null)
                                {
                                    for (int j = 0; j < temp_object.Count; j++)
                                    {
                                        var photobase64 = temp_object[j];

                                        // Blank entries are skipped, so a visit with only one
                                        // photo leaves its other image as it was.
                                        if (!string.IsNullOrWhiteSpace(photobase64))
                                        {
                                            if (temp_object_inout[j].Contains("InTime"))
                                            {
                                                base64_intime = photobase64;
                                                arr_base64_inoutimage[j] = base64_intime;
                                                // Convert.FromBase64String throws on malformed text,
                                                // which ends the whole loop through the catch below.
                                                inphoto = Convert.FromBase64String(photobase64);
                                                return_object[i].InImage = inphoto;
                                            }
                                            else
                                            {
                                                base64_outtime = photobase64;
                                                arr_base64_inoutimage[j] = base64_outtime;
                                                outphoto = Convert.FromBase64String(photobase64);

                                                return_object[i].OutImage = outphoto;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Pages teammates matching EmpName, ten per page, into TeamMemberListSource, fetching each
        /// one's photo first. It shares IsBusy and currentRow with the visit loaders, so a visit
        /// load in progress turns it away, and both advance the same counter.
        /// </summary>
        public async Task ExecuteLoadTeamMemberListCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                IsEnabled = false;
                IsLoadOnDemand = false;
                BusyIndicator = true;
                Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();
                headerNameValuePairs.Add("currentMenu", "Duty Swap");
                JObject reqObject = new JObject();
                reqObject.Add("Cur_Row", ++currentRow);
                reqObject.Add("limitRow", 10);
                reqObject.Add("EmployeeName", EmpName.Trim());

                string return_string = await VisitService.GetListShare("api", "DailyTaskGroup", "GetTeamMateListForEmp", reqObject, true, headerNameValuePairs);
                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    JObject return_json = JObject.Parse(return_string);
                    ret_object = JsonConvert.DeserializeObject<List<VisitModel>>(return_json["data"].ToString());

                    // When the page is empty but earlier pages were shown, the method falls
                    // through without touching the list, keeping the rows already loaded.
                    if (ret_object.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        if (TeamMemberListSource.Count == 0)
                        {
                            LblNoRecordVisible = true;

                            return;
                        }
                    }
                    else
                    {
                        LblNoRecordVisible = false;
                        IsLoadOnDemand = true;
                        // Page 1 replaces whatever was shown, so a new search starts from an empty
                        // list once currentRow has been reset to 0.
                        if (currentRow == 1)
                        {
                            TeamMemberListSource.Clear();
                        }

                        // Passing true makes GetEmployeeImage use each row's val as the employee
                        // id and fetch a photo for every row, with none skipped.
                        await GetEmployeeImage(ret_object, true);
                        TeamMemberListSource.AddRange(ret_object);
                    }

                }
                return;

            }
            catch (Exception ex)
            {
                IsEnabled = true;
                BusyIndicator = false;
                currentRow = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }
        }


        /// <summary>
        /// Fills EmployeeImage on each row of a list typed as dynamic, so it works on any list
        /// whose items have the members used here. The base64 photo is cached in Preferences under
        /// the employee id, and a cache hit skips the server. A null or empty answer sets the
        /// bundled maleDefault.png, which is not cached. An answer without data leaves the row
        /// unchanged. Any exception ends the loop quietly.
        /// </summary>
        private async Task GetEmployeeImage(dynamic ret_object, bool isTeamMate = false)
        {
            try
            {


                for (int i = 0; i < ret_object.Count; i++)
                {
                    // Visit rows without a photo id are skipped. GetAssignStatus sets that id only
                    // on rows where one of the two ids differs from the user's.
                    if (string.IsNullOrEmpty(ret_object[i].assignPhotoEmployeeId) && !isTeamMate)
                        continue;

                    JObject reqObject = new JObject();

                    string EmpIDForWrite = "";
                    // For teammates the id comes from val; for visits it comes from
                    // assignPhotoEmployeeId. The same value serves as the request's Val and as the
                    // cache key.
                    if (isTeamMate)
                    {
                        EmpIDForWrite = ret_object[i].val.ToString();

                        reqObject.Add("Val", ret_object[i].val);
                    }
                    else
                    {
                        EmpIDForWrite = ret_object[i].assignPhotoEmployeeId.ToString();

                        reqObject.Add("Val", ret_object[i].assignPhotoEmployeeId);
                    }
                    // On a cache miss Preferences returns the default, and the request below is
                    // sent.
                    var prefImageString = Preferences.Get(EmpIDForWrite, "");
                    if (prefImageString == "")
                    {
                        string return_string = await VisitService.GetList("File", "GetEmployeeImage", reqObject, true);
                        if (return_string != null && return_string != "")
                        {
                            JObject return_json = JObject.Parse(return_string);
                            if (return_json["data"] != null)
                            {
                                var temp_string = return_json["data"].ToString();
                                // Storing the raw base64 text lets later loads decode the photo
                                // locally without another request.
                                Preferences.Set(EmpIDForWrite, temp_string);

                                var bytes = Convert.FromBase64String(temp_string);
                                // The stream factory builds a new MemoryStream over the same bytes
                                // each time it is called, so the image can be read more than once.
                                ret_object[i].EmployeeImage = ImageSource.FromStream(() => { return new MemoryStream(bytes); }); ;
                            }
                        }
                        else
                        {
                            // Here EmployeeImage receives a bundled file name instead of a decoded
                            // stream.
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }
                    }
                    else
                    {
                        var bytes = Convert.FromBase64String(prefImageString);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => { return new MemoryStream(bytes); });

                    }

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sends the task setup gathered in saveVisitObj to SaveTaskFoMobile, shows the server's
        /// message, and pops the page when status is 1. Status 0 switches to the danger style and
        /// the text Fail!. Any other status shows the server's message in the success style and
        /// stays on the page. The loading overlay is hidden after the alert and any pop, and also
        /// in the catch.
        /// </summary>
        public async Task SaveDailyTaskSetUp()
        {

            try
            {
                title = resmgr.GetString("TaskSetup", ci);
                var SavingTitle = resmgr.GetString("Saving", ci);
                // MaskType.Black dims the screen behind the localized Saving text while the
                // request runs.
                UserDialogs.Instance.ShowLoading(SavingTitle, MaskType.Black);
                JObject reqObj = new JObject();
                reqObj.Add("EmployeeID", saveVisitObj.employeeid);
                reqObj.Add("TaskGroupID", saveVisitObj.taskgroupid);
                reqObj.Add("TaskTypeID", saveVisitObj.tasktypeid);

                // LocationID takes its value from saveVisitObj.scheduleID.
                reqObj.Add("LocationID", saveVisitObj.scheduleID);
                reqObj.Add("Assign_DateTime", saveVisitObj.assign_date);
                reqObj.Add("Pre_Assign_Date", saveVisitObj.preassigndate);
                reqObj.Add("Reason", saveVisitObj.reason);
                reqObj.Add("AttachFileName", saveVisitObj.AttachFileName);
                reqObj.Add("prdouctID", saveVisitObj.prdouctID);
                reqObj.Add("TeamID", saveVisitObj.teamid);


                var returnString = await VisitService.GetListShare("api", "Visit", "SaveTaskFoMobile", reqObj);

                JObject return_json = JObject.Parse(returnString);
                var message = return_json["message"].ToString();
                // status and message are read as strings; a response missing either field throws,
                // and the catch handles it.
                var responseStatus = return_json["status"].ToString();
                var configuration = App.alertDialogSuccessConfig;
                if (string.IsNullOrEmpty(returnString) || responseStatus == "0")
                {
                    configuration = App.alertDialogDangerConfig;
                    message = "Fail!";
                }
                // Material dialogs are used when App._IsSupportXF is set, or on iOS when
                // App._IsSupportXF_Ios is not; otherwise UserDialogs is used. The Material alert
                // is not awaited, so the method continues at once, while the UserDialogs alert
                // waits for the user to close it.
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, title, "Ok", configuration);
                else
                    await UserDialogs.Instance.AlertAsync(message, title);
                if (responseStatus == "1")
                {
                    await Navigation.PopAsync();
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Sends DailyTaskAssign, filled in by the caller, to UpdateTaskFoMobile and reports the
        /// result the same way as SaveDailyTaskSetUp. Here the overlay is hidden before navigation.
        /// The request body is emptied when the status is not 1 or the call throws, so a retry has
        /// to fill it again.
        /// </summary>
        public async Task EditDailyTaskSetUp()
        {

            try
            {
                title = resmgr.GetString("TaskSetup", ci);
                var UpdatingTitle = resmgr.GetString("Updating", ci);

                UserDialogs.Instance.ShowLoading(UpdatingTitle, MaskType.Black);
                var returnString = await VisitService.GetListShare("api", "Visit", "UpdateTaskFoMobile", DailyTaskAssign);

                JObject return_json = JObject.Parse(returnString);
                var message = return_json["message"].ToString();
                var responseStatus = return_json["status"].ToString();
                var configuration = App.alertDialogSuccessConfig;
                if (string.IsNullOrEmpty(returnString) || responseStatus == "0")
                {
                    configuration = App.alertDialogDangerConfig;
                    message = "Fail!";
                }
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, title, "Ok", configuration);
                else
                    await UserDialogs.Instance.AlertAsync(message, title);
                UserDialogs.Instance.HideLoading();
                if (responseStatus == "1")
                {
                    await Navigation.PopAsync();
                    return;
                }
                DailyTaskAssign.RemoveAll();
                return;
            }
            catch (Exception ex)
            {
                DailyTaskAssign.RemoveAll();
                UserDialogs.Instance.HideLoading();
                Console.Write(ex.Message);

            }
        }

        /// <summary>
        /// Makes the same update call as EditDailyTaskSetUp but shows no loading overlay and does
        /// not navigate. On status 1 it returns right after the alert and keeps DailyTaskAssign;
        /// otherwise it empties it.
        /// </summary>
        public async Task EditDailyTaskCloseSetUp()
        {

            try
            {
                title = resmgr.GetString("TaskSetup", ci);
                string UpdatingTitle = resmgr.GetString("Updating", ci);
                var returnString = await VisitService.GetListShare("api", "Visit", "UpdateTaskFoMobile", DailyTaskAssign);

                JObject return_json = JObject.Parse(returnString);
                var message = return_json["message"].ToString();
                var responseStatus = return_json["status"].ToString();
                var configuration = App.alertDialogSuccessConfig;
                if (string.IsNullOrEmpty(returnString) || responseStatus == "0")
                {
                    configuration = App.alertDialogDangerConfig;
                    message = "Fail!";
                }
                if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, title, "Ok", configuration);
                else
                    await UserDialogs.Instance.AlertAsync(message, title);
                if (responseStatus == "1")
                {
                    configuration = App.alertDialogSuccessConfig;
                    message = resmgr.GetString("UpdateSuccess", ci);
                    return;
                }

                DailyTaskAssign.RemoveAll();
            }
            catch (Exception ex)
            {
                DailyTaskAssign.RemoveAll();
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Sets each visit's relation to the logged-in employee, whose id is read from the stored
        /// login data as valEmpID, then sets its status image and in/out buttons. employeeid equal
        /// to the user with a different assigneeid gives assignStatus 1 (Assign by, the assignee's
        /// name and photo id). assigneeid equal to the user with a different employeeid gives 2
        /// (Assign to, the employee's name and photo id, buttons hidden). Anything else gives 3.
        /// Errors are swallowed, leaving later rows as they came.
        /// </summary>
        public void GetAssignStatus(List<VisitModel> return_object)
        {
            try
            {

                string employeeid = "";
                string LoggedInUserData = GlobalFunctions.PreferencesGetLoginData();
                if (!string.IsNullOrEmpty(LoggedInUserData))
                {
                    // The login data is a JSON string and is read as dynamic, so valEmpID is
                    // resolved by name at run time.
                    dynamic resultObj = JsonConvert.DeserializeObject<dynamic>(LoggedInUserData);
                    employeeid = resultObj.valEmpID;
                }
                foreach (var item in return_object)
                {
                    if (item.employeeid == employeeid && item.assigneeid != employeeid)
                    {
                        item.assignStatus = 1;
                        item.assignColor = "#CC60F9";
                        item.assignVisible = true;
                        item.assignMessage = "Assign by";

                        item.assignEmployeeName = item.assignee_name;
                        item.assignPhotoEmployeeId = item.assigneeid;

                    }
                    else if (item.assigneeid == employeeid && item.employeeid != employeeid)
                    {
                        // Example: user E1, row with assigneeid E1 and employeeid E2 gives
                        // assignStatus 2, the photo id E2, and both buttons hidden unless the
                        // status step below changes them.
                        item.assignStatus = 2;
                        item.assignColor = "#35E4AE";
                        item.assignVisible = true;
                        item.assignMessage = "Assign to";
                        item.assignEmployeeName = item.employee_name;
                        item.assignPhotoEmployeeId = item.employeeid;
                        item.showInButton = false;
                        item.showOutButton = false;
                    }

                    else
                    {
                        // Rows where both ids are the user's, or neither is, end up here and hide
                        // the assignment badge.
                        item.assignStatus = 3;
                        item.assignColor = "#3167D8";
                        item.assignVisible = false;
                    }

                    // Task status is applied after the assignment branch and overrides its button
                    // settings. Statuses 1 and 2 hide both buttons, and status 3 shows them unless
                    // the row has assignStatus 2. Any other status keeps whatever the row already
                    // had or the assignment branch set. Example: user E1, employeeid E1,
                    // assigneeid E2, status 3 gives doingstatus with both buttons shown.
                    if (item.status == 1)
                    {
                        item.statusImageName = "donestatus";
                        item.showInButton = false;
                        item.showOutButton = false;
                    }
                    else if (item.status == 2)
                    {
                        item.statusImageName = "reschedulestatus";
                        item.showInButton = false;
                        item.showOutButton = false;
                    }
                    else if (item.status == 3)
                    {
                        item.statusImageName = "doingstatus";
                        item.showInButton = item.assignStatus != 2;
                        item.showOutButton = item.assignStatus != 2;
                    }

                }
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Pages task groups matching TaskGroupName into taskGroupList, ten per page, by the same
        /// paging rules as GetTeamMappingListByEmployee.
        /// </summary>
        public async Task GetTaskGroup()
        {
            try
            {
                if (IsGroupBusy)
                {
                    return;
                }
                IsGroupBusy = true;
                IsEnabled = false;
                IsLoadOnDemandGroup = false;
                BusyIndicator = true;
                Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();
                headerNameValuePairs.Add("currentMenu", "Visit");
                JObject reqObject = new JObject();
                reqObject.Add("pageNumber", ++currentRowGroup);
                reqObject.Add("pageSize", 10);
                reqObject.Add("filterText", TaskGroupName.Trim());
                var return_string = await VisitService.GetListShare("api", "Visit", "GetTaskGroup", reqObject, true, headerNameValuePairs);
                if (return_string != null && return_string != "" && return_string != null)
                {
                    JObject return_json = JObject.Parse(return_string);
                    taskGroupObj = JsonConvert.DeserializeObject<List<TaskGroups>>(return_json["data"].ToString());

                    if (taskGroupObj.Count == 0)
                    {
                        IsLoadOnDemandGroup = false;


                        return;
                    }

                    IsLoadOnDemandGroup = true;
                    // Page 1 clears the groups from an earlier search before the new ones are
                    // added.
                    if (currentRowGroup == 1)
                    {
                        taskGroupList.Clear();
                    }

                    taskGroupList.AddRange(taskGroupObj);
                }

                return;
            }
            catch
            {
                IsEnabled = true;
                BusyIndicator = false;
                // IsEnabled and BusyIndicator are set again in the finally block, so this catch
                // mainly resets the counter, which sends page 1 on the next call.
                currentRowGroup = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsGroupBusy = false;
            }
        }

        /// <summary>
        /// Pages task types for the group in GroupID, filtered by TaskTypeName. When the group
        /// changes, currentRowType has to go back to 0 so that page 1 clears the old group's types.
        /// </summary>
        public async Task GetTaskTypes()
        {
            try
            {
                if (IsTypeBusy)
                {
                    return;
                }
                IsTypeBusy = true;
                IsEnabled = false;
                IsLoadOnDemandType = false;
                BusyIndicator = true;
                Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();
                headerNameValuePairs.Add("currentMenu", "Visit");

                JObject reqObject = new JObject();
                reqObject.Add("GroupID", GroupID);
                reqObject.Add("pageNumber", ++currentRowType);
                reqObject.Add("pageSize", 10);
                reqObject.Add("filterText", TaskTypeName.Trim());
                var return_string = await VisitService.GetListShare("api", "Visit", "GetTaskTypes", reqObject, true, headerNameValuePairs);

                if (return_string != null && return_string != "" && return_string != null)
                {
                    JObject return_json = JObject.Parse(return_string);
                    taskTypeObj = JsonConvert.DeserializeObject<List<TaskTypes>>(return_json["data"].ToString());
                    if (taskTypeObj.Count == 0)
                    {
                        IsLoadOnDemandType = false;


                        return;
                    }

                    IsLoadOnDemandType = true;
                    if (currentRowType == 1)
                    {
                        taskTypesList.Clear();
                    }

                    taskTypesList.AddRange(taskTypeObj);
                }

                return;
            }
            catch
            {
                IsEnabled = true;
                BusyIndicator = false;
                currentRowType = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsTypeBusy = false;
            }
        }

        /// <summary>
        /// Pages task locations matching LocationName into taskLocationsList, ten per page, by the
        /// same paging rules as the other pickers.
        /// </summary>
        public async Task GetTaskLocation()
        {
            if (IsLocationBusy)
            {
                return;
            }

            IsLocationBusy = true;
            try
            {
                IsEnabled = false;
                IsLoadOnDemandLocation = false;
                BusyIndicator = true;
                Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();
                headerNameValuePairs.Add("currentMenu", "Visit");
                JObject reqObject = new JObject();
                reqObject.Add("pageNumber", ++currentRowLocation);
                reqObject.Add("pageSize", 10);
                reqObject.Add("filterText", LocationName.Trim());
                var return_string = await VisitService.GetListShare("api", "Visit", "GetTaskLocation", reqObject, true, headerNameValuePairs);

                // "false", an empty string or null means no data and leaves the list as it is.
                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    JObject return_json = JObject.Parse(return_string);
                    taskLocationObj = JsonConvert.DeserializeObject<List<TaskLocation>>(return_json["data"].ToString());
                    if (taskLocationObj.Count == 0)
                    {
                        IsLoadOnDemandLocation = false;


                        return;
                    }

                    IsLoadOnDemandLocation = true;
                    // As in the other pickers, only page 1 clears; later pages append to the
                    // locations already shown.
                    if (currentRowLocation == 1)
                    {
                        taskLocationsList.Clear();
                    }

                    taskLocationsList.AddRange(taskLocationObj);
                }

                return;
            }
            catch
            {
                IsEnabled = true;
                BusyIndicator = false;
                currentRowLocation = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsLocationBusy = false;
            }
        }
        /// <summary>
        /// Report form of the visit load. It asks GetReportVisitAssignLog for the visits of
        /// EmployeeId on CurrentDate, without Filter, and runs GetAssignStatusForReport instead of
        /// GetAssignStatus. It does not set IsLoadOnDemand false before the request, and like the
        /// visit load it only appends to VisitList.
        /// </summary>
        public async Task ExecuteLoadReportListCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                IsEnabled = false;
                BusyIndicator = true;
                var reqObject2 = new JObject();
                if (!IsMap)
                {
                    reqObject2.Add("cur_row", ++currentRow);
                    reqObject2.Add("limit_row", 10);
                }
                reqObject2.Add("selectedDate", CurrentDate);
                reqObject2.Add("EmployeeID", EmployeeId);

                var return_string = await VisitService.GetListShare("api", "Visit", "GetReportVisitAssignLog", reqObject2);

                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    visit_json = JObject.Parse(return_string);
                    visit = JsonConvert.DeserializeObject<List<VisitModel>>(visit_json["data"].ToString());
                    if (visit.Count == 0)
                    {
                        IsLoadOnDemand = false;
                        if (VisitList.Count == 0)
                        {
                            LblNoRecordVisible = true;
                            visit.Clear();
                        }
                        IsMap = false;

                        return;
                    }

                    // Fills assignPhotoEmployeeId for rows whose two ids differ; GetEmployeeImage
                    // then uses it for those rows.
                    GetAssignStatusForReport(visit);
                    if (IsMap)
                    {
                        for (int i = (visit.Count - 1); -1 < i; i--)
                        {
                            if (visit[i].CheckInLat != 0 || visit[i].CheckInLon != 0)
                            {
                                VisitPinList.Add(visit[i]);
                            }
                        }
                        IsMap = false;
                    }
                    else
                    {
                        IsLoadOnDemand = true;
                        LblNoRecordVisible = false;
                        await GetEmployeeImage(visit);

                        await GetLogImage(visit);
                        VisitList.AddRange(visit);
                    }
                }

                return;
            }
            catch (Exception)
            {
                currentRow = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }

        }

        /// <summary>
        /// Sets report rows without reference to the logged-in user. A row whose assigneeid differs
        /// from its employeeid gets assignStatus 1 with the assignee's name and photo id; the rest
        /// get 3. Statuses 1, 2 and 3 all hide both buttons. Example: employeeid E1, assigneeid E2,
        /// status 2 gives Assign by, reschedulestatus, and no buttons.
        /// </summary>
        public void GetAssignStatusForReport(List<VisitModel> return_object)
        {
            try
            {
                foreach (var item in return_object)
                {
                    if (item.assigneeid != item.employeeid)
                    {
                        item.assignStatus = 1;
                        item.assignColor = "#CC60F9";
                        item.assignVisible = true;
                        item.assignMessage = "Assign by";
                        item.assignEmployeeName = item.assignee_name;
                        item.assignPhotoEmployeeId = item.assigneeid;

                    }
                    else
                    {
                        item.assignStatus = 3;
                        item.assignColor = "#3167D8";
                        item.assignVisible = false;

                    }
                    if (item.status == 1)
                    {
                        item.statusImageName = "donestatus";
                        item.showInButton = false;
                        item.showOutButton = false;
                    }
                    else if (item.status == 2)
                    {
                        item.statusImageName = "reschedulestatus";

                        item.showInButton = false;
                        item.showOutButton = false;
                    }
                    else if (item.status == 3)
                    {
                        item.statusImageName = "doingstatus";
                        item.showInButton = false;
                        item.showOutButton = false;
                    }
                }
            }
            catch (Exception ex)
            {
            }


        }

        /// <summary>
        /// Pages the products of the team in TeamID, filtered by prdouctName, ten per page, into
        /// productList. When TeamID changes, setting currentRowProduct to 0 makes the next call
        /// start again and clear the old team's products.
        /// </summary>
        public async Task GetProductList()
        {
            if (IsProductBusy)
            {
                return;
            }

            IsProductBusy = true;
            try
            {
                IsEnabled = false;
                IsProductLoadOnDemand = false;
                BusyIndicator = true;

                Dictionary<string, string> headerNameValuePairs = new Dictionary<string, string>();
                headerNameValuePairs.Add("currentMenu", "Visit");
                var reqObject = new JObject();
                reqObject.Add("pageNumber", ++currentRowProduct);
                reqObject.Add("pageSize", 10);
                reqObject.Add("filterText", prdouctName.Trim());
                reqObject.Add("TeamID", TeamID);
                string return_string = await VisitService.GetListShare("api", "Visit", "GetTeamProductlistForMobile", reqObject, true, headerNameValuePairs);
                if (return_string != "false" && return_string != "" && return_string != null)
                {
                    JObject return_json = JObject.Parse(return_string);
                    return_object_product = JsonConvert.DeserializeObject<List<Products>>(return_json["data"].ToString());

                    if (return_object_product.Count == 0)
                    {

                        IsProductLoadOnDemand = false;
                        return;
                    }

                    IsProductLoadOnDemand = true;
                    if (currentRowProduct == 1)
                    {
                        productList.Clear();

                    }

                    productList.AddRange(return_object_product);

                }
                return;
            }
            catch
            {
                IsEnabled = true;
                BusyIndicator = false;
                // Resetting here means the next call sends page 1 and clears productList before
                // adding rows.
                currentRowProduct = 0;
                return;
            }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsProductBusy = false;
            }
        }
    }
}
