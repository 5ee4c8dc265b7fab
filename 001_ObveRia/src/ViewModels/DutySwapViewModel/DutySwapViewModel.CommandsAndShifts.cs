/*
 * Part of the duty-swap view model: it holds the bindable shift labels and colours, the list
 * paging state and the commands, which the constructor wires to async loaders. The team-member
 * list is fetched ten rows at a time; each page gets its employee and approver photos from a
 * Preferences cache or from the server before it is appended to the bound collection. The per-date
 * shift loaders ask the server which shift is assigned on a date and store its ID, using 0 for a
 * day off. ExecuteLoadShiftNameCommand then maps those IDs onto a shift catalogue that includes ID
 * 0 as "Duty Off", so it needs the IDs set first. The loaders swallow exceptions, which leaves any
 * property not yet assigned at its previous value.
 */
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.DutySwapService;
using OBVERIA.ViewModels;
using ObveRia.Views;
using ObveRia.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Linq;

namespace ObveRia.ViewModels.DutySwapViewModel
{
    public partial class DutySwapViewModel : BaseViewModel
    {
        private string loadingMessage = "";

        /// <summary>
        /// Public fields, not properties, so changing them raises no property-change notification
        /// to bound views.
        /// </summary>
        public string SaveStatus = "0";
        private string LoadingMessage = string.Empty;

        /// <summary>
        /// Backing fields for the bindable properties below. The colour fields start as hex colour
        /// strings and are shown until a shift is loaded.
        /// </summary>
        private string _FilterText = "";
        private int _ApproveStatus = 1;
        private string _ApproveReason = "";
        private string _ApproverRemark = "";
        private string _MyShiftName = "";
        private string _DefaultShiftName = "";
        private string _ApproveShiftName = "";
        private string _ApproverSubstituteShiftName = "";
        private string _MyShiftColor = "#bafacc";
        private string _DefaultShiftColor = "#bafacc";
        private string _ApproveShiftColor = "#bafacc";
        private string _ApproverSubstituteShiftColor = "#bafacc";
        private string _MyShiftTime = "";
        private DutySwap _tapped_DutySwap = new DutySwap();
        private string segStatus = "Pending";
        private string _ReqSegStatus = "Pending";
        private string _LblNoDataIcon = "You have no Requested";

        private bool isLoadOnDemand = true;
        private bool isEnabled = true;
        private string empName = "";

        /// <summary>
        /// Looks up strings in the app's AppResources, located through the assembly that contains
        /// TranslateExtension.
        /// </summary>
        private readonly ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        private readonly CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        public int status = 2;
        public string str_message = "";
        public string str_title = "";

        /// <summary>
        /// The constructor adds a "currentMenu" header here. ExecuteLoadTeamMemberListCommand
        /// builds its own local dictionary of the same name, which hides this field.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// MyShiftObj and DefaultShiftObj hold the raw first row returned by GetShiftAssignList.
        /// ExecuteLoadApproverSubstituteDefaultShiftCommand also writes DefaultShiftObj.
        /// </summary>
        public ShiftInfoModel MyShiftObj = new ShiftInfoModel();
        public ShiftInfoModel DefaultShiftObj = new ShiftInfoModel();
        /// <summary>
        /// Replaced by ExecuteLoadShiftNameCommand with the server catalogue plus an added "Duty
        /// Off" entry whose ShiftID is 0.
        /// </summary>
        public List<ShiftInfoModel> ShiftInfoList = new List<ShiftInfoModel>();
        /// <summary>
        /// Catalogue entries matched by shift ID in ExecuteLoadShiftNameCommand. A lookup that
        /// finds no match sets the field to null.
        /// </summary>
        private ShiftInfoModel MyShift = new ShiftInfoModel();
        private ShiftInfoModel DefaultShift = new ShiftInfoModel();
        private ShiftInfoModel ApproveShift = new ShiftInfoModel();
        private ShiftInfoModel ApproverSubstituteShift = new ShiftInfoModel();

        /// <summary>
        /// The base receives null and Navigation is set afterwards from the caller's page.
        /// Data_Client is resolved through DependencyService, so an IDutySwapService implementation
        /// must be registered before this view model is built.
        /// </summary>
        public DutySwapViewModel(INavigation MainPageNav) : base(null)
        {
            Navigation = MainPageNav;
            headers.Add("currentMenu", "Duty Swap");
            Data_Client = DependencyService.Get<IDutySwapService>();

            // Collections are created once here and only added to by the loaders, so bindings made
            // to them keep working across pages.
            TeamMemberListSource = new ObservableCollection<DutySwap>();
            DutySwapApproveListSource = new ObservableCollection<DutySwap>();
            DutySwappedFinalApproveListSource = new ObservableCollection<DutySwap>();
            DutySwapRequestListSource = new ObservableCollection<DutySwap>();

            // Each Command wraps an async method. Command.Execute does not wait for it, so UI
            // callers continue while the load is still running.
            LoadTeamMemberListCommand = new Command(async () => await ExecuteLoadTeamMemberListCommand());
            LoadDutySwapApproveListCommand = new Command(async () => await ExecuteLoadDutySwapApproveListCommand());
            LoadDutySwapFinalApproveListCommand = new Command(async () => await ExecuteLoadDutySwapFinalApproveListCommand());
            LoadDutySwapRequestListCommand = new Command(async () => await ExecuteLoadDutySwapRequestListCommand());
            LoadShiftNameCommand = new Command(async () => await ExecuteLoadShiftNameCommand());
            LoadMyShiftCommand = new Command(async () => await ExecuteLoadMyShiftCommand());
            LoadDefaultShiftCommand = new Command(async () => await ExecuteLoadDefaultShiftCommand());
            LoadApproverSubstituteDefaultShiftCommand = new Command(async () => await ExecuteLoadApproverSubstituteDefaultShiftCommand());
            ApproveRejectDutySwapCommand = new Command(async () => await ExecuteApproveRejectDutySwapCommand());
            SaveRequestDutySwapCommand = new Command(async () => await ExecuteSaveRequestDutySwapCommand());
            UpdateRequestDutySwapCommand = new Command(async () => await ExecuteUpdateRequestDutySwapCommand());
            FinalApproveRejectSwapCommand = new Command(async () => await ExecuteFinalApproveRejectSwapCommand());
            WithdrawDutySwapCommand = new Command(async () => await ExecuteWithdrawDutySwapCommand());
        }

        public string MyShiftName
        {
            get
            {
                return _MyShiftName;
            }
            set
            {
                SetProperty(ref _MyShiftName, value);
            }
        }
        public string DefaultShiftName
        {
            get
            {
                return _DefaultShiftName;
            }
            set
            {
                SetProperty(ref _DefaultShiftName, value);
            }
        }
        public string ApproveShiftName
        {
            get
            {
                return _ApproveShiftName;
            }
            set
            {
                SetProperty(ref _ApproveShiftName, value);
            }
        }
        public string ApproverSubstituteShiftName
        {
            get
            {
                return _ApproverSubstituteShiftName;
            }
            set
            {
                SetProperty(ref _ApproverSubstituteShiftName, value);
            }
        }
        public string MyShiftColor
        {
            get
            {
                return _MyShiftColor;
            }
            set
            {
                SetProperty(ref _MyShiftColor, value);
            }
        }
        public string DefaultShiftColor
        {
            get
            {
                return _DefaultShiftColor;
            }
            set
            {
                SetProperty(ref _DefaultShiftColor, value);
            }
        }
        public string ApproveShiftColor
        {
            get
            {
                return _ApproveShiftColor;
            }
            set
            {
                SetProperty(ref _ApproveShiftColor, value);
            }
        }
        public string ApproverSubstituteShiftColor
        {
            get
            {
                return _ApproverSubstituteShiftColor;
            }
            set
            {
                SetProperty(ref _ApproverSubstituteShiftColor, value);
            }
        }
        public string MyShiftTime
        {
            get
            {
                return _MyShiftTime;
            }
            set
            {
                SetProperty(ref _MyShiftTime, value);
            }
        }
        public DutySwap tapped_DutySwap
        {
            get
            {
                return _tapped_DutySwap;
            }
            set
            {
                SetProperty(ref _tapped_DutySwap, value);
            }
        }
        public string SegStatus
        {
            get
            {
                return segStatus;
            }
            set
            {
                SetProperty(ref segStatus, value);
            }
        }
        public string ReqSegStatus
        {
            get
            {
                return _ReqSegStatus;
            }
            set
            {
                SetProperty(ref _ReqSegStatus, value);
            }
        }
        public string LblNoDataIcon
        {
            get
            {
                return _LblNoDataIcon;
            }
            set
            {
                SetProperty(ref _LblNoDataIcon, value);
            }
        }
        /// <summary>
        /// Page cursor for the team-member list. Each request increments it before sending, and an
        /// exception resets it to 0 so the next load starts again from the first page.
        /// </summary>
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
        /// The list view uses this as a "load more" switch. It is cleared while a page is in flight
        /// and set again only when that page returned rows.
        /// </summary>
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

        public string EmployeeID { get; set; }
        public Command LoadTeamMemberListCommand
        {
            get; set;
        }
        public Command LoadDutySwapApproveListCommand
        {
            get; set;
        }
        public Command LoadShiftNameCommand
        {
            get; set;
        }
        public Command LoadMyShiftCommand
        {
            get; set;
        }
        public Command LoadDefaultShiftCommand
        {
            get; set;
        }
        public Command LoadApproverSubstituteDefaultShiftCommand
        {
            get; set;
        }
        public Command ApproveRejectDutySwapCommand
        {
            get; set;
        }
        public Command SaveRequestDutySwapCommand
        {
            get; set;
        }
        public Command UpdateRequestDutySwapCommand
        {
            get; set;
        }
        public Command WithdrawDutySwapCommand
        {
            get; set;
        }
        public Command LoadDutySwapFinalApproveListCommand
        {
            get; set;
        }
        public Command FinalApproveRejectSwapCommand
        {
            get; set;
        }
        public Command LoadDutySwapRequestListCommand
        {
            get; set;
        }

        /// <summary>
        /// Loads the next page of team members for Selected_Date, filtered by EmpName. IsBusy makes
        /// a second call return at once while a page is still loading, so two scroll events cannot
        /// fetch the same page twice. If currentRow is 0, the request sends Cur_Row 1 with limitRow
        /// 10, and the next call sends Cur_Row 2.
        /// </summary>
        public async Task ExecuteLoadTeamMemberListCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                // These flags are turned off before the request. The finally block restores
                // IsEnabled and BusyIndicator but not IsLoadOnDemand, so that switch comes back
                // only when a page has rows.
                IsEnabled = false;
                IsLoadOnDemand = false;
                BusyIndicator = true;
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("currentMenu", "Duty Swap");

                JObject postObj = new JObject();
                postObj.Add("Date", Selected_Date.Date);
                postObj.Add("EmployeeName", EmpName);
                postObj.Add("val", "");
                // The pre-increment takes place even when the reply turns out to be "false" or
                // empty. In that case the page number is used up and the collection stays as it
                // was.
                postObj.Add("Cur_Row", ++currentRow);
                postObj.Add("limitRow", 10);
                string str_res = await Data_Client.GetListShare("api", "DutySwap", "GetTeamMateList", postObj, true, headers);
                // The service can return the literal string "false", an empty string or null. None
                // of these is parsed, and the method just falls through to finally.
                if (str_res != "false" && str_res != "" && str_res != null)
                {
                    // The "data" object is read as a DutySwap, and its teamList property holds the
                    // rows for this page.
                    dutySwap_json = JObject.Parse(str_res);
                    ret_object_team_member_list = JsonConvert.DeserializeObject<DutySwap>(dutySwap_json["data"].ToString());
                    ret_object = ret_object_team_member_list.teamList;

                    // An empty page ends paging. The "no record" label is shown only when nothing
                    // has been loaded at all, so reaching the end of a list that already has rows
                    // keeps it hidden.
                    if (ret_object.Count() == 0)
                    {
                        IsLoadOnDemand = false;
                        if (TeamMemberListSource.Count == 0)
                        {
                            LblNoRecordVisible = true;
                            // This return still runs the finally block, so the busy flags are
                            // cleared on this path too.
                            return;
                        }
                    }
                    else
                    {
                        LblNoRecordVisible = false;
                        IsLoadOnDemand = true;
                        // Photos are attached before AddRange, so rows enter the bound collection
                        // with their images already set.
                        await GeEmployeeImage(ret_object);
                        TeamMemberListSource.AddRange(ret_object);
                    }
                }
                return;
            }
            catch (Exception) { IsEnabled = true; BusyIndicator = false; currentRow = 0; }
            finally
            {
                IsEnabled = true;
                BusyIndicator = false;
                IsBusy = false;
            }
            return;
        }

        /// <summary>
        /// Sets the photo properties on each row in place. For the employee photo it uses val when
        /// present and falls back to RequesterID; the approver photo comes from ApproverID
        /// separately. Each image is a base64 string cached in Preferences under the employee ID
        /// alone, so the same person seen as requester on one row and approver on another shares
        /// one cache entry and one download. Any exception ends the whole loop quietly: rows
        /// already handled keep their images, and the rest keep whatever they had.
        /// </summary>
        private async Task GeEmployeeImage(List<DutySwap> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    JObject getPostObj = new JObject();
                    Dictionary<string, string> headerss = new Dictionary<string, string>();
                    headerss.Add("currentMenu", "Duty Swap");
                    string EmpIDForWrite;
                    // val is checked first. RequesterID is used only when val is null or empty, so
                    // a row never gets two employee-image requests.
                    if (!string.IsNullOrEmpty(ret_object[i].val))
                    {
                        EmpIDForWrite = ret_object[i].val.ToString();
                        string EmployeeID = ret_object[i].val;
                        getPostObj.Add("Val", EmployeeID);
                        // An empty string means there is no cache entry, and only then does the
                        // server get called.
                        string imageByte = Preferences.Get(EmpIDForWrite, "");
                        if (imageByte == "")
                        {
                            string str_res = await Data_Client.GetList("File", "GetEmployeeImage", getPostObj, true, headerss);
                            // An empty or null reply sets the bundled default picture. A reply
                            // whose "data" is missing leaves the image unset and caches nothing.
                            if (str_res != null && str_res != "")
                            {
                                JObject ret = JObject.Parse(str_res);
                                if (ret["data"] != null)
                                {
                                    string imagePlace = ret["data"].ToString();
                                    // The base64 text is cached before it is decoded. A reply that
                                    // is not valid base64 is therefore stored, and the decode
                                    // throws on this call and again on every later call that reads
                                    // the cache.
                                    Preferences.Set(EmpIDForWrite, imagePlace);
                                    byte[] imageasBytes = Convert.FromBase64String(imagePlace);
                                    // The lambda captures the decoded array, so each read of the
                                    // image source opens a new stream over the same bytes.
                                    ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(imageasBytes));
                                }
                            }
                            else
                            {
                                ret_object[i].EmployeeImage = "maleDefault.png";
                            }
                        }
                        else
                        {
                            byte[] imageasBytes = Convert.FromBase64String(imageByte);
                            ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(imageasBytes));
                        }
                    }
                    else if (!string.IsNullOrEmpty(ret_object[i].RequesterID))
                    {
                        EmpIDForWrite = ret_object[i].RequesterID.ToString();
                        string EmployeeIDWithImage = ret_object[i].RequesterID;
                        getPostObj.Add("Val", EmployeeIDWithImage);
                        string desendantImageByte = Preferences.Get(EmpIDForWrite, "");
                        if (desendantImageByte == "")
                        {
                            string str_res = await Data_Client.GetList("File", "GetEmployeeImage", getPostObj, true, headerss);
                            if (str_res != null && str_res != "")
                            {
                                JObject ret = JObject.Parse(str_res);
                                if (ret["data"] != null)
                                {
                                    string imagePlace = ret["data"].ToString();
                                    Preferences.Set(EmpIDForWrite, imagePlace);
                                    byte[] imageasBytes = Convert.FromBase64String(imagePlace);
                                    ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(imageasBytes));
                                }
                            }
                            else
                            {
                                ret_object[i].EmployeeImage = "maleDefault.png";
                            }
                        }
                        else
                        {
                            byte[] imageasBytes = Convert.FromBase64String(desendantImageByte);
                            ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(imageasBytes));
                        }
                    }

                    // This check runs for every row whatever the branch above did, so a row can
                    // have both an employee and an approver image.
                    if (!string.IsNullOrEmpty(ret_object[i].ApproverID))
                    {
                        EmpIDForWrite = ret_object[i].ApproverID.ToString();
                        string ApproverID = ret_object[i].ApproverID;
                        // A new JObject is needed because getPostObj may already hold "Val" from
                        // the employee lookup, and JObject.Add throws when a property name is
                        // repeated.
                        getPostObj = new JObject();
                        getPostObj.Add("Val", ApproverID);
                        string appImageByte = Preferences.Get(EmpIDForWrite, "");
                        if (appImageByte == "")
                        {
                            string str_res = await Data_Client.GetList("File", "GetEmployeeImage", getPostObj, true, headerss);
                            if (str_res != null && str_res != "")
                            {
                                JObject ret = JObject.Parse(str_res);
                                if (ret["data"] != null)
                                {
                                    string imagePlace = ret["data"].ToString();
                                    Preferences.Set(EmpIDForWrite, imagePlace);
                                    byte[] imageasBytes = Convert.FromBase64String(imagePlace);
                                    ret_object[i].ApproverImage = ImageSource.FromStream(() => new MemoryStream(imageasBytes));
                                }
                            }
                            else
                            {
                                ret_object[i].ApproverImage = "maleDefault.png";
                            }
                        }
                        else
                        {
                            byte[] imageasBytes = Convert.FromBase64String(appImageByte);
                            ret_object[i].ApproverImage = ImageSource.FromStream(() => new MemoryStream(imageasBytes));
                        }
                    }
                }
            }
            catch (Exception) { }
            return;
        }
        /// <summary>
        /// Fetches the full shift catalogue, with an empty body and no extra headers, and resolves
        /// the four stored shift IDs to display names and colours. The IDs come from the date
        /// loaders below, so this should run after them.
        /// </summary>
        private async Task ExecuteLoadShiftNameCommand()
        {
            try
            {
                JObject getPostObj = new JObject();
                string str_res = await Data_Client.GetListShare("api", "Shift", "GetMoreShift", getPostObj, true, null);
                if (!string.IsNullOrEmpty(str_res))
                {
                    JObject jsonObject = JObject.Parse(str_res);
                    // The catalogue sits two levels down, under data.data.
                    string Json = jsonObject["data"]["data"].ToString();
                    ShiftInfoList = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(Json);
                    // The added entry makes an ID of 0, which the date loaders store for a day
                    // off, resolve to "Duty Off". Without it, those lookups return null.
                    ShiftInfoModel dutyOffShift = new ShiftInfoModel();
                    dutyOffShift.ShiftID = 0;
                    dutyOffShift.Description = "Duty Off";
                    ShiftInfoList.Add(dutyOffShift);

                    // FirstOrDefault gives null when no catalogue entry has the ID. Reading a name
                    // from that null throws into the catch, so the pairs after it keep their old
                    // values. For example, if ApproverShiftID matches nothing, My and Default are
                    // updated but Approve and ApproverSubstitute are not.
                    MyShift = (from x in ShiftInfoList where x.ShiftID == RequesterShiftID select x).FirstOrDefault();
                    DefaultShift = (from x in ShiftInfoList where x.ShiftID == SubstituteShiftID select x).FirstOrDefault();
                    ApproveShift = (from x in ShiftInfoList where x.ShiftID == ApproverShiftID select x).FirstOrDefault();
                    ApproverSubstituteShift = (from x in ShiftInfoList where x.ShiftID == ApproverSubstituteShiftID select x).FirstOrDefault();

                    MyShiftName = MyShift.MyShiftName;
                    MyShiftColor = MyShift.MyShiftColor;
                    DefaultShiftName = DefaultShift.MyShiftName;
                    DefaultShiftColor = DefaultShift.MyShiftColor;
                    ApproveShiftName = ApproveShift.MyShiftName;
                    ApproveShiftColor = ApproveShift.MyShiftColor;
                    ApproverSubstituteShiftName = ApproverSubstituteShift.MyShiftName;
                    ApproverSubstituteShiftColor = ApproverSubstituteShift.MyShiftColor;
                }
            }
            catch (Exception) { }
            return;
        }

        /// <summary>
        /// Looks up the shift assigned on Selected_Date and stores its label, colour, time and
        /// RequesterShiftID. Only the first row of the reply is used. An empty list makes the index
        /// throw, which is caught, and all the outputs stay as they were.
        /// </summary>
        private async Task ExecuteLoadMyShiftCommand()
        {
            try
            {
                JObject getPostObj = new JObject();
                // The date is sent as text in yyyy-MM-dd form, without a time part.
                getPostObj.Add("AttendanceFromDate", Selected_Date.ToString("yyyy-MM-dd"));
                string str_res = await Data_Client.GetListShare("api", "AttendanceRequest", "GetShiftAssignList", getPostObj, true, null);
                if (!string.IsNullOrEmpty(str_res))
                {
                    JObject jsonObject = JObject.Parse(str_res);
                    string Json = jsonObject["data"].ToString();
                    MyShiftObj = new ShiftInfoModel();
                    MyShiftObj = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(Json)[0];
                    // MyShiftTime is taken from the row even when the row is a day off.
                    MyShiftTime = MyShiftObj.MyShiftTime;
                    // When IsOff is 1, the name becomes "Duty Off", the colour becomes a fixed hex
                    // value and the ID becomes 0, whatever ShiftID the row holds.
                    // ExecuteLoadShiftNameCommand later maps that 0 to its "Duty Off" entry.
                    MyShiftName = MyShiftObj.IsOff == 1 ? "Duty Off" : MyShiftObj.MyShiftName;
                    MyShiftColor = MyShiftObj.IsOff == 1 ? "#53D0ff" : MyShiftObj.MyShiftColor;
                    RequesterShiftID = MyShiftObj.IsOff == 1 ? 0 : MyShiftObj.ShiftID;
                }
            }
            catch (Exception) { }
            return;
        }

        /// <summary>
        /// Does the same for Substitute_Selected_Date and writes the Default* labels and
        /// SubstituteShiftID. It sets no shift time, unlike ExecuteLoadMyShiftCommand.
        /// </summary>
        private async Task ExecuteLoadDefaultShiftCommand()
        {
            try
            {
                JObject getPostObj = new JObject();
                getPostObj.Add("AttendanceFromDate", Substitute_Selected_Date.ToString("yyyy-MM-dd"));
                string str_res = await Data_Client.GetListShare("api", "AttendanceRequest", "GetShiftAssignList", getPostObj, true, null);
                if (!string.IsNullOrEmpty(str_res))
                {
                    JObject jsonObject = JObject.Parse(str_res);
                    string Json = jsonObject["data"].ToString();
                    DefaultShiftObj = new ShiftInfoModel();
                    DefaultShiftObj = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(Json)[0];
                    DefaultShiftName = DefaultShiftObj.IsOff == 1 ? "Duty Off" : DefaultShiftObj.MyShiftName;
                    DefaultShiftColor = DefaultShiftObj.IsOff == 1 ? "#53D0ff" : DefaultShiftObj.MyShiftColor;
                    SubstituteShiftID = DefaultShiftObj.IsOff == 1 ? 0 : DefaultShiftObj.ShiftID;
                }
            }
            catch (Exception) { }
            return;
        }

        /// <summary>
        /// Does the same for Approver_Substitute_Selected_Date and writes the ApproverSubstitute*
        /// labels and ApproverSubstituteShiftID.
        /// </summary>
        private async Task ExecuteLoadApproverSubstituteDefaultShiftCommand()
        {
            try
            {
                JObject getPostObj = new JObject();
                getPostObj.Add("AttendanceFromDate", Approver_Substitute_Selected_Date.ToString("yyyy-MM-dd"));
                string str_res = await Data_Client.GetListShare("api", "AttendanceRequest", "GetShiftAssignList", getPostObj, true, null);
                if (!string.IsNullOrEmpty(str_res))
                {
                    JObject jsonObject = JObject.Parse(str_res);
                    string Json = jsonObject["data"].ToString();
                    // This reuses the DefaultShiftObj field, so after this call that field holds
                    // the approver substitute's shift rather than the one from
                    // ExecuteLoadDefaultShiftCommand. The Default* labels themselves are not
                    // touched.
                    DefaultShiftObj = new ShiftInfoModel();
                    DefaultShiftObj = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(Json)[0];
                    ApproverSubstituteShiftName = DefaultShiftObj.IsOff == 1 ? "Duty Off" : DefaultShiftObj.MyShiftName;
                    ApproverSubstituteShiftColor = DefaultShiftObj.IsOff == 1 ? "#53D0ff" : DefaultShiftObj.MyShiftColor;
                    ApproverSubstituteShiftID = DefaultShiftObj.IsOff == 1 ? 0 : DefaultShiftObj.ShiftID;
                }
            }
            catch (Exception) { }
            return;
        }
    }
}
