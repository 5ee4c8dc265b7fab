/*
 * Backs the duty roster screens with three loads through IDutyRosterService: a paged team roster
 * shown in a Telerik load-on-demand collection, a paged employee picker filtered by name, and one
 * employee's roster for a month turned into calendar appointments.
 * ExecuteLoadteamrosterlistCommand fetches the first team page and resets PostDataObject's
 * pageNumber to 1. The load-on-demand callback then fetches later pages by incrementing that same
 * counter, so PostDataObject must be assigned before either of them runs. Rows from the team and
 * employee loads pass through GeEmployeeImage, which attaches photos cached in Preferences or
 * fetched from the service. The flags IsEnabled, IsLoadOnDemand and IsBusy are shared across these
 * paths for UI binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Newtonsoft.Json;
using ObveRia.Models.Local;
using ObveRia.Helpers;
using System.Reflection;
using ObveRia.Services.DutyRosterService;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Acr.UserDialogs;
using Xamarin.Essentials;
using OBVERIA.ViewModels;
using Rg.Plugins.Popup.Enums;
using System.Resources;
using Plugin.Multilingual;
using System.Globalization;
using ObveRia.Extensions;
using System.IO;

namespace ObveRia.ViewModels.DutyRosterViewModel
{
    public class TeamRosterViewModel : BaseViewModel
    {
        IDutyRosterService DutyRosterService;
        /// <summary>
        /// These three fields hold the last parsed response of the team, employee roster and
        /// employee list loads, and each call overwrites its own field.
        /// </summary>
        JObject teamroster_json;
        JObject emproster_json;
        JObject employeelist_json;

        public Xamarin.Forms.Command LoadTeamRosterListCommand { get; set; }
        public Xamarin.Forms.Command LoadEmployeeListCommand { get; set; }
        public Command LoadEmpRosterListCommand { get; set; }
        public ListViewLoadOnDemandCollection TeamRosterList { get; set; }

        public List<DutyRosterModel> return_object = new List<DutyRosterModel>();
        /// <summary>
        /// Set to the first team page at the start of ExecuteLoadteamrosterlistCommand.
        /// </summary>
        public List<DutyRosterModel> ret_object1 = new List<DutyRosterModel>();
        public string SelectedDate = DateTime.Now.ToString("yyyy-MM-dd");
        public List<DutyRosterModel> return_teamroster_object = new List<DutyRosterModel>();
        public List<DutyRosterModel> return_emp_object = new List<DutyRosterModel>();
        public List<DutyRosterModel> ret_emproster_object = new List<DutyRosterModel>();

        /// <summary>
        /// Holds the construction day as yyyy-MM-dd and is sent as CurrentMonth with each employee
        /// roster request, so replacing it selects another month.
        /// </summary>
        public string CurrentMonth = DateTime.Now.ToString("yyyy-MM-dd");

        private bool isEnabled = true;

        string lblNoRecord = "";

        string lblNoRecordroster = "";

        private bool isbusyLoading = true;

        public string _EmpName = "";

        private bool busyLoading = true;

        private JObject postDataObject;

        /// <summary>
        /// Public backing store for the employeeList property; SetProperty takes it by ref.
        /// </summary>
        public ObservableCollection<DutyRosterModel> EmployeeList = new ObservableCollection<DutyRosterModel>();

        public JObject PostDataObject
        {
            get => postDataObject;
            set => SetProperty(ref postDataObject, value);
        }
        bool isFirstTimeFunction;
        /// <summary>
        /// When true, the next team roster load resets loadingCount to 0.
        /// </summary>
        public bool IsFirstTimeFunction
        {
            get => isFirstTimeFunction;
            set => SetProperty(ref isFirstTimeFunction, value);


        }

        int _pageNumber;
        /// <summary>
        /// Page counter for the employee list. It starts at 0 and is incremented before each
        /// request, so the first request sends Cur_Row 1.
        /// </summary>
        public int pageNumber
        {
            get => _pageNumber;
            set => SetProperty(ref _pageNumber, value);
        }
        bool isLoadOnDemand;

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

        public string LblNoRecord
        {
            get => lblNoRecord;
            set => SetProperty(ref lblNoRecord, value);
        }



        bool nodataicon = false;
        public bool Nodataicon
        {
            get => nodataicon;
            set => SetProperty(ref nodataicon, value);
        }

        public string LblNoRecordroster
        {
            get { return lblNoRecordroster; }
            set { SetProperty(ref lblNoRecordroster, value); }
        }
        bool nodataiconroster = false;
        public bool Nodataiconroster
        {
            get
            {
                return nodataiconroster;
            }
            set
            {
                SetProperty(ref nodataiconroster, value);
            }
        }
        public bool IsBusyLoading
        {
            get => isbusyLoading;
            set => SetProperty(ref isbusyLoading, value);


        }
        public string EmployeeName
        {
            get => _EmpName;
            set => SetProperty(ref _EmpName, value);


        }

        /// <summary>
        /// The collections are created here so that bindings, Add and AddRange have targets.
        /// PostDataObject is not created here.
        /// </summary>
        public TeamRosterViewModel() : base()
        {
            employeeList = new ObservableCollection<DutyRosterModel>();
            RemoveEmpList = new List<int>();
            emprosterlist = new ObservableCollection<DutyRosterModel>();
            this.MyAppointmentsList = new ObservableCollection<Appointment>();

            LoadTeamRosterListCommand = new Xamarin.Forms.Command(async () => await ExecuteLoadteamrosterlistCommand());
            LoadEmployeeListCommand = new Xamarin.Forms.Command(async () => await ExecuteLoademployeelistCommand());
            LoadEmpRosterListCommand = new Xamarin.Forms.Command(async () => await ExecuteLoademprosterlistCommand());

            DutyRosterService = DependencyService.Get<IDutyRosterService>(DependencyFetchTarget.GlobalInstance);
            // Telerik calls this when more team rows are needed. It returns the next page's rows,
            // an empty list once the server has no more, or null on failure.
            TeamRosterList = new ListViewLoadOnDemandCollection(cancelationToken =>
            {
                var data = new List<DutyRosterModel>();
                try
                {
                    cancelationToken.ThrowIfCancellationRequested();
                    // The increment happens before the request. After the first page (pageNumber
                    // 1), the first on-demand call asks for page 2 with the limitRow set by the
                    // first-page load.
                    PostDataObject["pageNumber"] = (int)PostDataObject["pageNumber"] + 1;

                    // .Result blocks this callback until the service call completes.
                    var str = DutyRosterService.GetListShare("api", "DutyRoster", "GetDutyRosterForMobile", PostDataObject).Result;
                    teamroster_json = JObject.Parse(str);

                    var ret_object1 = JsonConvert.DeserializeObject<List<DutyRosterModel>>(teamroster_json["data"].ToString());
                    // An empty page turns IsLoadOnDemand off, so the list stops asking for more.
                    if (ret_object1.Count() == 0)
                    {
                        IsLoadOnDemand = false;
                        return data;
                    }
                    IsEnabled = false;

                    foreach (var line in ret_object1)
                    {
                        data.Add(line);
                    }
                    IsEnabled = true;
                    GeEmployeeImage(ret_object1);

                    data.Clear();
                    foreach (var line in ret_object1)
                    {
                        data.Add(line);
                    }
                    IsLoadOnDemand = true;
                    return data;
                }
                catch (Exception e)
                {
                    // A failed page puts the page counter back, so the next request asks for it again.
                    if (!(e is OperationCanceledException))
                    {
                        // Cancellation is thrown at the top, before the increment, so only other
                        // failures have a counter step to undo.
                        PostDataObject["pageNumber"] = (int)PostDataObject["pageNumber"] - 1;
                    }
                    return null;
                }
            });

        }

        /// <summary>
        /// Loads the first team roster page, 30 rows, and rebuilds TeamRosterList from it. Later
        /// pages come from the load-on-demand callback.
        /// </summary>
        public async Task ExecuteLoadteamrosterlistCommand()
        {
            if (IsFirstTimeFunction)
            {
                this.loadingCount = 0;
            }
            this.BusyLoading = true;
            this.IsBusy = true;

            try
            {
                IsEnabled = false;
                this.TeamRosterList.Clear();
                // Restarting at page 1 with 30 rows per page also sets the starting point and page
                // size that the on-demand callback continues from.
                PostDataObject["pageNumber"] = 1;
                PostDataObject["limitRow"] = 30;


                var str = await DutyRosterService.GetListShare("api", "DutyRoster", "GetDutyRosterForMobile", PostDataObject);

                // A parse failure or a missing "data" member throws here. The catch restores
                // IsEnabled, and finally clears IsBusy.
                teamroster_json = JObject.Parse(str);
                return_teamroster_object = JsonConvert.DeserializeObject<List<DutyRosterModel>>(teamroster_json["data"].ToString());
                ret_object1 = return_teamroster_object;
                this.BusyLoading = false;

                // An empty first page shows the no-data icon and disables load-on-demand before
                // returning. finally still resets IsBusy and IsEnabled.
                if (return_teamroster_object.Count() == 0)
                {


                    IsLoadOnDemand = false;
                    Nodataicon = true;

                    TeamRosterList.Clear();
                    return;
                }
                Nodataicon = false;
                LblNoRecord = "";
                TeamRosterList.Clear();
                // Rows are added once before their photos are fetched, so the list is filled while
                // images load.
                foreach (var line in return_teamroster_object)
                {
                    TeamRosterList.Add(line);
                }
                IsEnabled = true;
                await GeEmployeeImage(return_teamroster_object);

                // After the photos are attached, the list is cleared and filled again with the
                // same row objects, which now carry EmployeeImage.
                TeamRosterList.Clear();
                foreach (var line in return_teamroster_object)
                {
                    TeamRosterList.Add(line);
                }
                // Load-on-demand is enabled only after a non-empty first page.
                IsLoadOnDemand = true;
            }
            catch (Exception)
            {
                IsEnabled = true;
                return;
            }
            finally
            {
                IsBusy = false;
                IsEnabled = true;
            }
        }

        /// <summary>
        /// For each row, the photo is looked up in Preferences under the row's val. A cached base64
        /// string is decoded directly; otherwise the image is fetched from the service, cached and
        /// decoded. An empty or null response gives the row "maleDefault.png". A response without
        /// "data" leaves the row unchanged. Any exception ends the loop silently, so earlier rows
        /// keep their images and later rows keep whatever they had.
        /// </summary>
        async Task GeEmployeeImage(List<DutyRosterModel> ret_object)
        {
            try
            {
                int i = 0;

                while (i < ret_object.Count)
                {
                    JObject postData1 = new JObject();
                    // A null val makes ToString throw, which ends the loop through the empty
                    // catch.
                    string EmpIDForWrite = ret_object[i].val.ToString();
                    string val = ret_object[i].val;
                    postData1.Add("Val", val);
                    // An empty string, the default value here, means the photo is not cached.
                    var strresult1 = Preferences.Get(EmpIDForWrite, "");

                    if (strresult1 == "")
                    {
                        var str = await DutyRosterService.GetList("File", "GetEmployeeImage", postData1);
                        if (str != null && str != "")
                        {
                            JObject EmpImgJson = JObject.Parse(str);
                            if (EmpImgJson["data"] != null)
                            {
                                string imagesrc = EmpImgJson["data"].ToString();
                                // The raw base64 string is stored before it is decoded.
                                Preferences.Set(EmpIDForWrite, imagesrc);
                                byte[] bytes = Convert.FromBase64String(imagesrc);
                                // The bytes are captured once. The factory returns a new
                                // MemoryStream each time the image source is read.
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

                        byte[] bytes = Convert.FromBase64String(strresult1);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes));

                    }
                    i++;
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Fetches the next 10 employees that match EmployeeName and appends them to employeeList.
        /// Nothing here resets pageNumber or employeeList, so a new search has to reset both first.
        /// </summary>
        public async Task ExecuteLoademployeelistCommand()
        {
            this.BusyIndicator = true;
            try
            {
                IsLoadOnDemand = false;
                IsEnabled = false;

                pageNumber = pageNumber + 1;

                // Always sent as 0 by this method.
                int RequestPage = 0;

                var postDataObject = new JObject();
                postDataObject.Add("Cur_Row", pageNumber);
                postDataObject.Add("limitRow", 10);
                postDataObject.Add("RequestPage", RequestPage);
                // EmployeeName is trimmed, so " Ann " is sent as "Ann". It starts as "", and
                // assigning null would make Trim throw into the empty catch.
                postDataObject.Add("EmployeeName", EmployeeName.Trim());
                // RemoveEmpList is serialized to a JSON array token, for example [3,7].
                postDataObject.Add("RemoveEmployee", JToken.Parse(JsonConvert.SerializeObject(RemoveEmpList)));
                string str = await DutyRosterService.GetListShare("api", "DutyRoster", "GetAccessEmployeeLists", postDataObject);

                employeelist_json = JObject.Parse(str);
                var strresult = employeelist_json["data"].ToString();
                // A JSON boolean false in "data" prints as "False" through ToString, so that
                // response adds nothing and leaves IsLoadOnDemand false.
                if (employeelist_json != null)
                    if (strresult != "False")
                    {




                        return_emp_object = JsonConvert.DeserializeObject<List<DutyRosterModel>>(employeelist_json["data"].ToString());
                        var strcount = return_emp_object.Count;
                        if (strcount == 0)
                        {
                            IsLoadOnDemand = false;
                            UserDialogs.Instance.HideLoading();

                        }
                        else
                        {
                            IsLoadOnDemand = true;
                            await GeEmployeeImage(return_emp_object);
                            employeeList.AddRange(return_emp_object);
                            UserDialogs.Instance.HideLoading();
                        }
                    }
            }
            catch
            {

            }
            finally
            {
                // The picker is enabled again on every exit path, including success.
                IsEnabled = true;
                UserDialogs.Instance.HideLoading();
            }


            // Reached after every path, because the catch swallows every exception.
            this.BusyIndicator = false;
        }

        /// <summary>
        /// Loads the roster of EmployeeID for CurrentMonth and appends its rows to emprosterlist
        /// and to calendar appointments. Neither collection is cleared here, so repeated calls keep
        /// adding to both.
        /// </summary>
        public async Task ExecuteLoademprosterlistCommand()
        {
            // Looks up localized text from the app's resource file for the current culture.
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            this.IsLoading = true;
            try
            {
                JObject postData = new JObject();
                postData.Add("val", EmployeeID);
                postData.Add("CurrentMonth", CurrentMonth);
                var str = await DutyRosterService.GetListShare("api", "DutyRoster", "GetDutyRosterForMobile", postData);
                emproster_json = JObject.Parse(str);

                var strresult3 = emproster_json["data"].ToString();

                if (strresult3 != "false")
                {
                    ret_emproster_object = JsonConvert.DeserializeObject<List<DutyRosterModel>>(strresult3);

                    if (ret_emproster_object.Count == 0)
                    {
                        // The no-shift message is shown only on iOS, and only when no rows were
                        // loaded before.
                        if (emprosterlist.Count == 0)
                        {
                            if (Device.RuntimePlatform == "iOS")
                            {
                                Nodataiconroster = true;
                                LblNoRecord = resmgr.GetString("You have no Shift", ci);
                            }
                            emprosterlist.Clear();
                        }
                    }
                    else
                    {
                        foreach (var line in ret_emproster_object)
                        {
                            if (Device.RuntimePlatform == "iOS")
                            {
                                Nodataiconroster = false;
                                LblNoRecordroster = "";
                            }
                            emprosterlist.Add(line);
                            // One date can get several appointments, one for each non-zero flag
                            // plus one for a named shift. For example, OnDuty 1 with ShiftColor
                            // "#ff0000" adds a green and a red entry for AttDate. Off days and
                            // holidays share the same blue.
                            if (line.OffDay != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#338edd"), line.AttDate, line.AttDate));
                            }
                            if (line.Holidays != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#338edd"), line.AttDate, line.AttDate));
                            }
                            if (line.OnDuty != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#2ac949"), line.AttDate, line.AttDate));
                            }
                            if (line.LeaveDay != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#ffbf00"), line.AttDate, line.AttDate));
                            }
                            if (line.Travel != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#E7ED19"), line.AttDate, line.AttDate));
                            }
                            if (line.ShiftName != "" && line.ShiftName != null)
                            {
                                // ShiftColor is parsed by Color.FromHex and must therefore be a
                                // hex colour string.
                                MyAppointmentsList.Add(new Appointment(Color.FromHex(line.ShiftColor), line.AttDate, line.AttDate));
                            }
                        }
                    }
                }
                this.IsLoading = false;
            }
            catch
            {
            }
            finally
            {
                // IsLoading is cleared on every exit path, including when an exception was
                // swallowed.
                this.IsLoading = false;
            }
        }



        private ObservableCollection<DutyRosterModel> _emprosterlist;
        public ObservableCollection<DutyRosterModel> emprosterlist
        {
            get => _emprosterlist;
            set => SetProperty(ref _emprosterlist, value);
        }

        public ObservableCollection<DutyRosterModel> employeeList
        {
            get => EmployeeList;
            set => SetProperty(ref EmployeeList, value);


        }

        /// <summary>
        /// These IDs are sent with every employee list request.
        /// </summary>
        public List<int> RemoveEmpList { get; set; }

        bool _BusyIndicator = false;
        /// <summary>
        /// Must be set before ExecuteLoademprosterlistCommand runs, which sends it as "val".
        /// </summary>
        public string EmployeeID { get; set; }

        public bool BusyIndicator
        {
            get => _BusyIndicator;
            set => SetProperty(ref _BusyIndicator, value);
        }

        public bool BusyLoading
        {
            get => busyLoading;
            set => SetProperty(ref busyLoading, value);
        }

        /// <summary>
        /// Set to 0 by the team roster load when IsFirstTimeFunction is true.
        /// </summary>
        int loadingCount;
        /// <summary>
        /// Starts true, so the roster screen shows as loading until the first employee roster load
        /// finishes.
        /// </summary>
        public bool _isLoading = true;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);


        }
        private ObservableCollection<Appointment> _myappointlist;
        public ObservableCollection<Appointment> MyAppointmentsList
        {
            get => _myappointlist;
            set => SetProperty(ref _myappointlist, value);


        }



    }
}
