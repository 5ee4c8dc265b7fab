/*
 * Drives an approval screen for attendance requests. It pages a list of requests from a shared
 * API, fills in each employee's photo from a local cache or from the server, and sends approve or
 * reject decisions for one request or for many. ExecuteLoadItemCommand resets PostDataObject to
 * the first page and refills AttendanceApproveSource. The load-on-demand callback in the
 * constructor then raises Cur_Row on that same object to fetch further pages. Both approve paths
 * post to the same save endpoint, turn the returned code into a localized alert and queue a full
 * reload on the main thread. ExecuteGetShiftCommand separately fetches one employee's shift, keeps
 * it in memory and shows its name and color.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveRia.Services.AttendanceApproveService;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using Xamarin.Essentials;
using ObveRia.Util;
using ObveRia.Services.AttendanceRequestService;
using ObveRia.Services;
using System.Resources;
using System.Reflection;
using ObveRia.Helpers;
using System.IO;
using OBVERIA.ViewModels;


namespace ObveRia.ViewModels.AttendanceApproveViewModel
{
    /// <summary>
    /// Holds the filter state (SegStatus and the resigned-this-month flag), the paged list source
    /// and the busy flags the page binds to. Most of this state is shared between the commands, so
    /// a reload started by one command resets whatever another command left behind.
    /// </summary>
    class AttendanceApproveViewModel : BaseViewModel
    {
        private int lodTriggerCount;
        /// <summary>
        /// Last shift fetched by ExecuteGetShiftCommand. Its ShiftDate, together with
        /// selectedShiftEmployeeId, decides whether a later call for the same employee and date
        /// skips the update.
        /// </summary>
        public ShiftInfoModel SelectedShiftObj = new ShiftInfoModel();
        private string selectedShiftEmployeeId;

        /// <summary>
        /// Status filter sent as Status on each full reload. The reload picks its empty-list
        /// message only for All, Pending, Approved or Rejected; any other value leaves LblNoRecord
        /// as it was.
        /// </summary>
        private string _segStatus = "Pending";
        public string SegStatus
        {
            get { return _segStatus; }
            set { SetProperty(ref _segStatus, value); }
        }

        private bool _isIncludeResignthisMonth;

        /// <summary>
        /// Sent as IncludeResign_ThisMonth on the first page and on every later page, so a change
        /// only takes effect with the next request.
        /// </summary>
        public bool isIncludeResignthisMonth
        {
            get { return _isIncludeResignthisMonth; }
            set { SetProperty(ref _isIncludeResignthisMonth, value); }
        }

        JObject postDataObject;
        /// <summary>
        /// Request body shared by the full reload and the load-on-demand callback. Both write into
        /// it instead of copying it, so the Cur_Row, limitRow, valCri and Status set by a reload
        /// carry into later pages. It must be assigned before any load, because indexing a null
        /// JObject throws.
        /// </summary>
        public JObject PostDataObject
        {
            get { return postDataObject; }
            set { SetProperty(ref postDataObject, value); }
        }

        Dictionary<string, string> headers;
        /// <summary>
        /// Dictionary passed with list requests. The on-demand callback reads the backing field
        /// directly, which holds the same value.
        /// </summary>
        public Dictionary<string, string> Headers
        {
            get { return headers; }
            set { SetProperty(ref headers, value); }
        }
        public string employeeID { get; set; }

        bool isLoadOnDemand = false;
        /// <summary>
        /// Set true after a page that returned rows and false after an empty one, so the bound list
        /// stops asking for more once the server returns nothing.
        /// </summary>
        public bool IsLoadOnDemand
        {
            get => isLoadOnDemand;
            set
            {
                SetProperty(ref isLoadOnDemand, value);
            }
        }

        string lblNoLeaverequesttoApprove = "";

        public string LblNoLeaverequesttoApprove
        {
            get => lblNoLeaverequesttoApprove;
            set
            {
                SetProperty(ref lblNoLeaverequesttoApprove, value);
            }
        }

        /// <summary>
        /// Starts true and is cleared only after a full reload has parsed its response.
        /// </summary>
        bool busyLoading = true;
        public bool BusyLoading
        {
            get => busyLoading;
            set
            {
                SetProperty(ref busyLoading, value);
            }
        }

        bool isEnabled = true;
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                SetProperty(ref isEnabled, value);
            }
        }

        /// <summary>
        /// Only the single-request approve path turns this off and back on.
        /// </summary>
        bool isEnableWholePage = true;
        public bool IsEnableWholePage
        {
            get => isEnableWholePage;
            set
            {
                SetProperty(ref isEnableWholePage, value);
            }
        }

        string lblNoRecord = "";

        public string LblNoRecord
        {
            get => lblNoRecord;
            set
            {
                SetProperty(ref lblNoRecord, value);
            }
        }

        bool nodataicon = false;
        public bool Nodataicon
        {
            get => nodataicon;
            set
            {
                SetProperty(ref nodataicon, value);
            }
        }
        /// <summary>
        /// List control whose SelectedItems feed the multi-select approve, so it must be assigned
        /// before that command runs. Items with showButton false are removed from its selection
        /// during the command.
        /// </summary>
        private Telerik.XamarinForms.DataControls.RadListView _AttendanceSelectedItems;
        public Telerik.XamarinForms.DataControls.RadListView AttendanceSelectedItems
        {
            get => _AttendanceSelectedItems;
            set
            {
                SetProperty(ref _AttendanceSelectedItems, value);
            }
        }

        string approveBtnattendanceReqID = "";

        public string ApproveBtnattendanceReqID
        {
            get => approveBtnattendanceReqID;
            set
            {
                SetProperty(ref approveBtnattendanceReqID, value);
            }
        }

        JObject attendanceApproveDetail = new JObject();

        public JObject AttendanceApproveDetail
        {
            get => attendanceApproveDetail;
            set
            {
                SetProperty(ref attendanceApproveDetail, value);
            }
        }

        /// <summary>
        /// Request acted on by the single approve path. Its image fields are cleared before
        /// sending, and because it is the same object the list shows, its photo stays blank until
        /// the reload.
        /// </summary>
        private AttendanceRequest _AttendanceRequestSelected = new AttendanceRequest();

        public AttendanceRequest AttendanceRequestSelected
        {
            get { return _AttendanceRequestSelected; }
            set { SetProperty(ref _AttendanceRequestSelected, value); }
        }

        /// <summary>
        /// Text built by ExecuteGetShiftCommand from the shift description and its duty times.
        /// </summary>
        public string _currentShiftName = "";
        public string CurrentShiftName
        {
            get { return _currentShiftName; }
            set { SetProperty(ref _currentShiftName, value); }
        }
        /// <summary>
        /// Color shown until ExecuteGetShiftCommand replaces it with the loaded shift's color.
        /// </summary>
        public string _shiftColor = "#F96094";
        public string ShiftColor
        {
            get { return _shiftColor; }
            set { SetProperty(ref _shiftColor, value); }
        }

        /// <summary>
        /// Sent as IsApprove. A value of 1 selects the approve titles and messages; any other value
        /// is handled as reject.
        /// </summary>
        private int _ApproveStatus = 1;
        public int ApproveStatus
        {
            get => _ApproveStatus;
            set
            {
                SetProperty(ref _ApproveStatus, value);
            }
        }

        private bool isFirstTimeFunction;
        public bool IsFirstTimeFunction
        {
            get => isFirstTimeFunction;
            set
            {
                SetProperty(ref isFirstTimeFunction, value);
            }
        }

        /// <summary>
        /// Bound list source. Full reloads clear and refill it, and the callback given in the
        /// constructor returns each further page.
        /// </summary>
        public ListViewLoadOnDemandCollection AttendanceApproveSource { get; set; }

        public Command LoadItemsCommand { get; set; }
        public Command LoadRefreshCommand { get; set; }

        public Command LoadItemsCommandApproveButtonClick { get; set; }

        public Command LoadItemsCommandItemTabbed { get; set; }

        public Command SelectionAttendanceApproveCommand { get; set; }

        /// <summary>
        /// Rows of the last full reload. The reload sets ret_object1 to this same list reference,
        /// not to a copy.
        /// </summary>
        public List<AttendanceRequest> ret_object = new List<AttendanceRequest>();

        public List<AttendanceRequest> ret_object1 = new List<AttendanceRequest>();

        private Page myPage;
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Used through dynamic by the approve paths. The reload method builds its own typed
        /// ResourceManager over the same resource name.
        /// </summary>
        dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);

        int loadingCount;
        IAttendanceApproveService _DataClient;
        JObject att_req_json;
        IAttendaceRequestService AttendanceReqService;
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string titleMessage = "";
        string message = "";

        string loadingMessage = "";

        public AttendanceApproveViewModel(Page myPage) : base()
        {
            this.myPage = myPage;
            // Both services are resolved once here. If a service is not registered, Get returns
            // null and the first request throws.
            AttendanceReqService = DependencyService.Get<IAttendaceRequestService>();
            _DataClient = DependencyService.Get<IAttendanceApproveService>();

            //LoadAttendanceReqSource
            AttendanceApproveSource = new ListViewLoadOnDemandCollection(cancelationToken =>
            {
                // Returns one more page for the list. Cancellation is checked once, before the
                // request. Cur_Row is raised by one from its current value: after a reload sets it
                // to 1, the first extra page asks for 2 and the next for 3. An empty page returns
                // an empty list and ends load-on-demand; any exception returns null.
                List<AttendanceRequest> retObj = new List<AttendanceRequest>();
                try
                {
                    cancelationToken.ThrowIfCancellationRequested();
                    {

                        PostDataObject["Cur_Row"] = ((int)PostDataObject["Cur_Row"]) + 1;
                        PostDataObject["IncludeResign_ThisMonth"] = isIncludeResignthisMonth;

                        var retTask = _DataClient.GetListShare("api", "AttendanceApprove", "GetAttendanceApproveList", PostDataObject, true, headers);
                        // Wait blocks the thread running this callback until the request finishes,
                        // because the loader delegate returns its items directly rather than a
                        // task.
                        retTask.Wait();

                        var ret = retTask.Result;

                        att_req_json = JObject.Parse(ret);

                        // The rows are read as a JSON array under data. A response without that
                        // key throws and ends in the null return.
                        var moreRecord = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_json["data"].ToString());

                        if (moreRecord.Count() == 0)
                        {
                            IsLoadOnDemand = false;
                            return retObj;
                        }

                        IsEnabled = false;

                        foreach (var attObj in moreRecord)
                        {
                            retObj.Add(attObj);
                        }

                        IsEnabled = true;

                        // The returned task is not awaited, so images are assigned on these same
                        // objects as each lookup completes, possibly after the page has been
                        // handed back.
                        GeEmployeeImage(moreRecord);

                        // After the clear and refill, retObj holds exactly the rows of moreRecord.
                        retObj.Clear();

                        foreach (var attObj in moreRecord)
                        {
                            retObj.Add(attObj);
                        }
                        IsLoadOnDemand = true;
                    }

                    return retObj;
                }
                catch(Exception ex)
                {
                    return null;
                }
            });

            // The initial load and pull-to-refresh both run the same full reload.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemCommand());

            LoadRefreshCommand = new Command(async () => await ExecuteLoadItemCommand());

            LoadItemsCommandApproveButtonClick = new Command(async () => await ExecuteApproveButtonClick());

            LoadItemsCommandItemTabbed = new Command(async () => await ExecuteItemTabbed());

            SelectionAttendanceApproveCommand = new Command(async () => await ExecuteSelectionAttendanceApprove());
        }

        /// <summary>
        /// Reloads the list from the first page. It resets the paging fields in PostDataObject,
        /// fetches up to 30 rows for the current SegStatus, then either shows a localized empty
        /// message or fills the list. After that it assigns photos and fills the list again.
        /// Exceptions are caught without a message; BusyLoading stays true if one happens before
        /// that flag is cleared.
        /// </summary>
        async Task ExecuteLoadItemCommand()
        {
            // These locals hide the fields with the same names for the rest of this method.
            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            var ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;

            // loadingCount restarts at zero only when IsFirstTimeFunction is set.
            if (IsFirstTimeFunction)
            {
                loadingCount = 0;
            }
            BusyLoading = true;
            IsBusy = true;

            try
            {

                IsEnabled = false;
                AttendanceApproveSource.Clear();
                // Cur_Row goes back to 1, so the next on-demand page the callback requests is 2.
                PostDataObject["Cur_Row"] = 1;
                PostDataObject["limitRow"] = 30;
                PostDataObject["valCri"] = "RefreshAllEmployee";
                PostDataObject["Status"] = SegStatus;
                PostDataObject["IncludeResign_ThisMonth"] = isIncludeResignthisMonth;

                var ret = await _DataClient.GetListShare("api", "AttendanceApprove", "GetAttendanceApproveList", PostDataObject, true, Headers);

                att_req_json = JObject.Parse(ret);

                ret_object = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_json["data"].ToString());

                ret_object1 = ret_object;

                BusyLoading = false;

                if (ret_object.Count() == 0)
                {
                    IsLoadOnDemand = false;
                    Nodataicon = true;

                    AttendanceApproveSource.Clear();

                    // Each status reads its own resource key. GetString returns null when the key
                    // is missing.
                    if (SegStatus == "All")
                    {
                        LblNoRecord = resmgr.GetString("You have no ATTENDANCE", ci);
                    }
                    else if (SegStatus == "Pending")
                    {
                        LblNoRecord = resmgr.GetString("You have no PENDING", ci);
                    }
                    else if (SegStatus == "Approved")
                    {
                        LblNoRecord = resmgr.GetString("You have no APPROVED", ci);
                    }
                    else if (SegStatus == "Rejected")
                    {
                        LblNoRecord = resmgr.GetString("You have no REJECTED", ci);
                    }
                }
                else
                {
                    Nodataicon = false;
                    LblNoRecord = "";

                    // The list is filled once before photos are fetched and again afterwards, so
                    // rows appear at once and are added back after EmployeeImage has been set on
                    // them.
                    AttendanceApproveSource.Clear();

                    foreach (var attObj in ret_object)
                    {
                        AttendanceApproveSource.Add(attObj);
                    }

                    IsEnabled = true;

                    await GeEmployeeImage(ret_object);

                    AttendanceApproveSource.Clear();

                    foreach (var attObj in ret_object)
                    {
                        AttendanceApproveSource.Add(attObj);
                    }

                    IsLoadOnDemand = true;
                }

            }
            catch (Exception ex)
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
        /// Assigns EmployeeImage to each row in order. The base64 image text is cached in
        /// Preferences under the row's val. An empty cached string counts as no entry and triggers
        /// a server request, whose data is stored and then decoded. A null or empty reply sets the
        /// default image file, while a reply without data leaves the row's image unchanged. Any
        /// exception, such as bad base64, stops the loop and leaves the remaining rows untouched.
        /// </summary>
        async Task GeEmployeeImage(List<AttendanceRequest> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    var jsonObj = new JObject();

                    var getEmpImgDict = new Dictionary<string, string>();
                    // Carries the menu name in the same dictionary argument the save calls use.
                    getEmpImgDict.Add("currentMenu", "Attendance Approve");

                    var EmpIDForWrite = ret_object[i].val.ToString();

                    jsonObj.Add("Val", ret_object[i].val);

                    var cacheEmpImage = Preferences.Get(EmpIDForWrite, "");
                    if (cacheEmpImage == "")
                    {
                        var ret = await _DataClient.GetList("File", "GetEmployeeImage", jsonObj, true, getEmpImgDict);

                        if (ret != null && ret != "")
                        {
                            var retJson = JObject.Parse(ret);
                            
                            if (retJson["data"] != null)
                            {
                                var imgData = retJson["data"].ToString();
                                Preferences.Set(EmpIDForWrite, imgData);
                                byte[] bytes = Convert.FromBase64String(imgData);
                                // FromStream takes a factory, so each time the image loads it
                                // opens a new MemoryStream over the same decoded bytes.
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
                        byte[] bytes = Convert.FromBase64String(cacheEmpImage);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(bytes));
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sends the single request in AttendanceRequestSelected with the current ApproveStatus,
        /// shows a localized result and queues a reload. The page and its buttons are disabled, and
        /// a loading overlay is shown, while the call runs.
        /// </summary>
        async Task ExecuteApproveButtonClick()
        {
            IsEnableWholePage = false;
            IsEnabled = false;
            IsBusy = true;
            // ApproveStatus 1 shows the confirming text; any other value shows the rejecting text.
            if (ApproveStatus == 1) {
                loadingMessage = resmgr.GetString("Confirming", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
            }
            else
            {
                loadingMessage = resmgr.GetString("Rejecting", ci);
                UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
            }

            try
            {
                // The save endpoint takes a list, so the single request is wrapped as a one-item
                // array under data.
                List<AttendanceRequest> dataToSave = new List<AttendanceRequest> { AttendanceRequestSelected };
                // Image fields are emptied before serializing, so no photo data is sent.
                dataToSave[0].EmployeeImage = null;
                dataToSave[0].EmployeeDefaultImage = null;

                var jsonData = JsonConvert.SerializeObject(dataToSave);

                var saveDict = new Dictionary<string, string>();
                saveDict.Add("currentMenu", "Attendance Approve");

                var jsonObj = new JObject();
                jsonObj.Add("data", JToken.Parse(jsonData));
                jsonObj.Add("IsApprove", ApproveStatus);

                var ret = await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "SaveMultiAttendanceApprove", jsonObj, true, saveDict);

                // A reply of "false", an empty string or null counts as failure and shows a
                // generic alert.
                if (ret != "false" && ret != "" && ret != null)
                {
                    var retJson = JObject.Parse(ret).GetValue("data");
                    var alertDialogConfig = App.alertDialogWarningConfig;

                    if (ApproveStatus == 1)
                    {
                        titleMessage = resmgr.GetString("AttendanceApprove", ci);
                        // The data value is a result code. Codes 0 and 3 show the failure text in
                        // danger style, 1 the success text, 2 the notification-mail text as a
                        // warning, and any other value is shown as raw text in danger style.
                        switch (retJson.ToString())
                        {
                            case "0":
                                message = resmgr.GetString("ApproveFail", ci);
                                alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                            case "1":
                                message = resmgr.GetString("ApproveSuccess", ci);
                                alertDialogConfig = App.alertDialogSuccessConfig;
                                break;
                            case "2":
                                message = resmgr.GetString("NotificationMail", ci);
                                alertDialogConfig = App.alertDialogWarningConfig;
                                break;
                            case "3":
                                message = resmgr.GetString("ApproveFail", ci);
                                alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                            default:
                                message = retJson.ToString();
                                alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                        }
                    }
                    else
                    {
                        titleMessage = resmgr.GetString("AttendanceReject", ci);
                        // Uses the same codes as the approve branch with the reject texts. An
                        // unknown value is shown as raw text and keeps the warning style the alert
                        // config started with.
                        switch (retJson.ToString())
                        {
                            case "0":
                                message = resmgr.GetString("RejectFail", ci);
                                alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                            case "1":
                                message = resmgr.GetString("RejectSuccess", ci);
                                alertDialogConfig = App.alertDialogSuccessConfig;
                                break;
                            case "2":
                                message = resmgr.GetString("NotificationMail", ci);
                                alertDialogConfig = App.alertDialogWarningConfig;
                                break;
                            case "3":
                                message = resmgr.GetString("RejectFail", ci);
                                alertDialogConfig = App.alertDialogDangerConfig;
                                break;
                            default:
                                message = retJson.ToString();
                                break;
                        }
                    }

                    // && binds tighter than ||, so the Material dialog is used when _IsSupportXF
                    // is set, or on iOS when _IsSupportXF_Ios is not set; otherwise the plain user
                    // dialog is used. The Material alert is not awaited, so the code goes on to
                    // queue the reload while that alert is still open.
                    if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios)
                    {
                        XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage,
                                acknowledgementText: "Ok",
                                configuration: alertDialogConfig);
                    }
                    else
                    {
                        await UserDialogs.Instance.AlertAsync(message, title: titleMessage, okText: "OK");
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Something Wrong", title: "Attendance Approve/Reject", okText: "OK");
                }

                // The reload is queued on the main thread and not awaited, so this method reaches
                // its reset lines before the list refreshes.
                Device.BeginInvokeOnMainThread(async () => { await ExecuteLoadItemCommand(); });
            }
            catch (Exception Ex)
            {
                // The catch shows an alert and reloads the list. The same reset also runs again after
                // finally, so the page is re-enabled on both paths.
                UserDialogs.Instance.HideLoading();
                IsEnableWholePage = true;
                IsEnabled = true;
                IsBusy = false;
                await UserDialogs.Instance.AlertAsync("Something Wrong", title: "Attendance Approve/Reject", okText: "OK");
                Device.BeginInvokeOnMainThread(async () => { await ExecuteLoadItemCommand(); });
            }
            finally
            {
                IsBusy = false;
               
            }
            UserDialogs.Instance.HideLoading();
            IsEnableWholePage = true;
            IsEnabled = true;
            IsBusy = false;
        }

        /// <summary>
        /// Only raises and lowers IsBusy, because the try body is empty.
        /// </summary>
        async Task ExecuteItemTabbed()
        {
            IsBusy = true;
            try
            {

            }
            finally
            {
                IsBusy = false;
               
            }
        }

        /// <summary>
        /// Sends every selected row that still has showButton set as one batch with ApproveStatus.
        /// It then shows the same result alerts as the single path and queues a reload. If nothing
        /// remains after filtering, a fixed warning says the records are already handled. If
        /// nothing was selected at all, the loading overlay only appears and disappears.
        /// </summary>
        async Task ExecuteSelectionAttendanceApprove()
        {
            loadingMessage = resmgr.GetString("Confirming", ci);
            UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
            try
            {
                if(AttendanceSelectedItems.SelectedItems.Count() > 0)
                {
                    // Count is read on every pass, and i-- after a removal keeps the index on the
                    // row that moved into the freed slot. For a selection of A (hidden) and B
                    // (shown): at i=0, A is removed and i drops to -1; the loop raises i to 0, and
                    // B is then checked at index 0.
                    for (int i = 0; i < AttendanceSelectedItems.SelectedItems.Count(); i++)
                    {
                        var obj = (AttendanceRequest)AttendanceSelectedItems.SelectedItems[i];
                        if (obj.showButton == false)
                        {
                            AttendanceSelectedItems.SelectedItems.Remove(obj);
                            i--;
                        }else{
                            // Kept rows lose their image fields so the batch carries no photo
                            // data. The reload that follows replaces these rows.
                            obj.EmployeeImage = null;
                            obj.EmployeeDefaultImage = null;
                        }
                    }

                    if(AttendanceSelectedItems.SelectedItems.Count() > 0)
                    {

                        // The remaining selected items are serialized directly, so the request
                        // carries the same objects the list had selected.
                        var jsonData = JsonConvert.SerializeObject(AttendanceSelectedItems.SelectedItems);

                        var saveDict = new Dictionary<string, string>();
                        saveDict.Add("currentMenu", "Attendnace Approve");

                        var jsonObj = new JObject();
                        jsonObj.Add("data", JToken.Parse(jsonData));
                        jsonObj.Add("IsApprove", ApproveStatus);
                        var ret = await HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "SaveMultiAttendanceApprove", jsonObj, true, saveDict);

                        if (ret != "false" && ret != "" && ret != null)
                        {
                            var retJson = JObject.Parse(ret).GetValue("data");
                            var alertDialogConfig = App.alertDialogWarningConfig;

                            if (ApproveStatus == 1)
                            {
                                titleMessage = resmgr.GetString("AttendanceApprove", ci);
                                switch (retJson.ToString())
                                {
                                    case "0":
                                        message = resmgr.GetString("ApproveFail", ci);
                                        alertDialogConfig = App.alertDialogDangerConfig;
                                        break;
                                    case "1":
                                        message = resmgr.GetString("ApproveSuccess", ci);
                                        alertDialogConfig = App.alertDialogSuccessConfig;
                                        break;
                                    case "2":
                                        message = resmgr.GetString("NotificationMail", ci);
                                        alertDialogConfig = App.alertDialogWarningConfig;
                                        break;
                                    case "3":
                                        message = resmgr.GetString("ApproveFail", ci);
                                        alertDialogConfig = App.alertDialogDangerConfig;
                                        break;
                                    default:
                                        message = retJson.ToString();
                                        alertDialogConfig = App.alertDialogDangerConfig;
                                        break;
                                }
                            }
                            else
                            {
                                titleMessage = resmgr.GetString("AttendanceReject", ci);
                                switch (retJson.ToString())
                                {
                                    case "0":
                                        message = resmgr.GetString("RejectFail", ci);
                                        alertDialogConfig = App.alertDialogDangerConfig;
                                        break;
                                    case "1":
                                        message = resmgr.GetString("RejectSuccess", ci);
                                        alertDialogConfig = App.alertDialogSuccessConfig;
                                        break;
                                    case "2":
                                        message = resmgr.GetString("NotificationMail", ci);
                                        alertDialogConfig = App.alertDialogWarningConfig;
                                        break;
                                    case "3":
                                        message = resmgr.GetString("RejectFail", ci);
                                        alertDialogConfig = App.alertDialogDangerConfig;
                                        break;
                                    default:
                                        message = retJson.ToString();
                                        alertDialogConfig = App.alertDialogDangerConfig;
                                        break;
                                }
                            }

                            if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios)
                            {
                                XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage,
                                        acknowledgementText: "Ok",
                                        configuration: alertDialogConfig);
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync(message, title: titleMessage, okText: "OK");
                            }
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync("Something Wrong", title: "Attendance Approve/Reject", okText: "OK");
                        }

                        // The reload runs only when a request was sent; the nothing-left branch
                        // below keeps the list as it is.
                        Device.BeginInvokeOnMainThread(async () => { await ExecuteLoadItemCommand(); });
                    }
                    else
                    {
                        if (ApproveStatus == 1)
                        {
                            titleMessage = resmgr.GetString("AttendanceApprove", ci);
                        }
                        else
                        {
                            titleMessage = resmgr.GetString("AttendanceReject", ci);
                        }
                        var alertDialogConfig = App.alertDialogWarningConfig;
                        // This message is fixed text; the other messages come from the resources.
                        message = "These records are already approved or rejected";

                        if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios)
                        {
                            XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage,
                                    acknowledgementText: "Ok",
                                    configuration: alertDialogConfig);
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync(message, title: titleMessage, okText: "OK");
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // On an exception no alert is shown. The overlay is hidden and the list reloaded,
                // and the line after the catch hides the overlay again.
                UserDialogs.Instance.HideLoading();
                Device.BeginInvokeOnMainThread(async () => { await ExecuteLoadItemCommand(); });
            }
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Fetches the shift for the request's employee on its AttendanceFromDate, then sets
        /// ShiftColor and CurrentShiftName. For example, Description Morning with DutyIn 08:00 and
        /// DutyOut 17:00 gives Morning (08:00-17:00). AttendanceFromDate must have a value, and
        /// parsing exceptions are not caught here, so they reach the caller.
        /// </summary>
        public async Task ExecuteGetShiftCommand(AttendanceRequest AttObj)
        {
                DateTime selectedDate = DateTime.Now;
                int attType = 0;
                string actual_date_time = "";
                if (AttObj != null)
                {
                    selectedDate = AttObj.AttendanceFromDate.Value;
                    attType = AttObj.AttendanceType;
                    if (AttObj.RequestFrom != null)
                    {
                        actual_date_time = AttObj.RequestFrom;
                    }
                }

                JObject jobj = new JObject();
                jobj.Add("EmployeeId", AttObj.val);
                // The date is sent as four-digit year, month and day joined by dashes, with no
                // time.
                jobj.Add("AttendanceFromDate", selectedDate.ToString("yyyy-MM-dd"));

                string data = await AttendanceReqService.PostTaskAsync(jobj);

                if (!string.IsNullOrEmpty(data))
                {
                    // If the shift held in memory is already for this employee and date, the call
                    // returns after the request is sent but before anything is updated.
                    if (SelectedShiftObj.ShiftDate.Date == selectedDate && selectedShiftEmployeeId == AttObj.val)
                        return;

                    data = JObject.Parse(data)["data"].ToString();
                    // Only the first shift in the returned data array is used, so an empty array
                    // throws.
                    SelectedShiftObj = JsonConvert.DeserializeObject<List<ShiftInfoModel>>(data)[0];

                    // ShiftDate stores selectedDate including its time part, while the skip test
                    // compares ShiftDate.Date with selectedDate. The test can therefore match only
                    // when AttendanceFromDate has no time of day.
                    SelectedShiftObj.ShiftDate = selectedDate;
                    selectedShiftEmployeeId = AttObj.val;


                    // The time starts as DutyIn and becomes DutyOut when AttendanceType is 1;
                    // RequestFrom overrides both when it is present.
                    actual_date_time = SelectedShiftObj.DutyIn;
                    if (attType == 1)
                        actual_date_time = SelectedShiftObj.DutyOut;

                    if (AttObj != null && AttObj.RequestFrom != null)
                    {
                        actual_date_time = AttObj.RequestFrom;
                    }

                    // Convert.ToDateTime throws FormatException if the chosen text cannot be read
                    // as a date or time.
                    var temp_time = Convert.ToDateTime(actual_date_time);

                    ShiftColor = SelectedShiftObj.Color;
                    CurrentShiftName = SelectedShiftObj.Description + " (" + SelectedShiftObj.DutyIn + "-" + SelectedShiftObj.DutyOut + ")";
                }
        }
    }
}
