/*
 * Holds the state shared by the leave approval pages and loads their leave request list. The page
 * creates the view model with itself, sets PostDataObject, Headers, SegStatus and
 * isIncludeResignthisMonth, then runs LoadItemsCommand or LoadRefreshCommand. Both run
 * ExecuteLoadItemCommand, which adds the status and resign flag to PostDataObject, posts it
 * through the leave approve service and fills LeaveApproveSource from the reply's "data" array.
 * IsBusy and IsEnable are restored in every outcome, and an empty reply sets Nodataicon with a
 * message for the chosen status. The remaining six commands each wrap one Execute* method for the
 * multi-leave, approve, reject, item tap, selection and swipe actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services.LeaveApproveService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;

namespace ObveRia.ViewModels.LeaveApproveViewModel
{
    /// <summary>
    /// View model of the leave approval pages (list, multi-leave list, detail, off-day
    /// confirmation): the state the pages set before running a command, the lists they show and
    /// the commands that run the Execute* methods.
    /// </summary>
    public partial class LeaveApproveViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        private Page myPage;
        ILeaveApproveService _DataClient;
        /// <summary>
        /// Looked up by key together with ci; because resmgr is dynamic, its GetString calls are
        /// bound at run time.
        /// </summary>
        dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the view model is created, so a later language switch does not change the
        /// messages of this instance.
        /// </summary>
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        object T = App.alertDialogWarningConfig;
        string message = "";
        string titleMessage = "";
        string loadingMessage = "";
        bool ReloadTime_Pending = false;

        /// <summary>
        /// Cleared at the start of every load and refilled one item at a time, so a bound list sees
        /// the clear and then one add per request.
        /// </summary>
        public ObservableCollection<LeaveRequest> LeaveApproveSource { get; set; } = new ObservableCollection<LeaveRequest>();
        public ObservableCollection<LeaveRequest> MultiLeaveApproveSource { get; set; } = new ObservableCollection<LeaveRequest>();
        public List<LeaveRequest> JsonMultiLeaveApproveList = new List<LeaveRequest>();

        public JObject PostDataObject { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        /// <summary>
        /// Sent as the "Status" field; only "All", "Pending", "Approved" and "Rejected" get a
        /// no-record message.
        /// </summary>
        public string SegStatus { get; set; } = "Pending";
        /// <summary>
        /// Sent as "IncludeResign_ThisMonth" on each load.
        /// </summary>
        public bool isIncludeResignthisMonth { get; set; }
        public int ApproveStatus { get; set; } = 1;
        public string FromSelection { get; set; } = "FromDefault";
        public RadListView LeaveSelectedItems { get; set; }
        public List<LeaveRequest> LeaveRequestSelectedList { get; set; } = new List<LeaveRequest>();
        public string RejectBtnleaveReqID { get; set; } = "";
        public string ApproveBtnleaveReqID { get; set; } = "";
        public JObject LeaveApprove_Detail { get; set; } = new JObject();
        public JObject tmpLeaveObj { get; set; }
        public LeaveRequest Tab_Request { get; set; }
        public LeaveHistory LEAVE_HISTORY { get; set; } = new LeaveHistory();
        public JObject objLeaveHistory { get; set; }

        LeaveRequest _LeaveRequest_Param = new LeaveRequest();
        public LeaveRequest LeaveRequest_Param
        {
            get => _LeaveRequest_Param;
            set => SetProperty(ref _LeaveRequest_Param, value);
        }

        bool isEnable = true;
        public bool IsEnable { get => isEnable; set => SetProperty(ref isEnable, value); }

        bool isEnableWholePage = true;
        public bool IsEnableWholePage { get => isEnableWholePage; set => SetProperty(ref isEnableWholePage, value); }

        bool nodataicon;
        public bool Nodataicon { get => nodataicon; set => SetProperty(ref nodataicon, value); }

        string lblNoRecord = "";
        public string LblNoRecord { get => lblNoRecord; set => SetProperty(ref lblNoRecord, value); }

        string lblLaveRequestCount = "0";
        public string LblLaveRequestCount { get => lblLaveRequestCount; set => SetProperty(ref lblLaveRequestCount, value); }

        public Command LoadItemsCommand { get; set; }
        public Command LoadRefreshCommand { get; set; }
        public Command LoadMultiLeaveCommand { get; set; }
        public Command LoadItemsCommandApproveButtonClick { get; set; }
        public Command LoadItemsCommandRejectButtonClick { get; set; }
        public Command LoadItemsCommandItemTabbed { get; set; }
        public Command SelectionLeaveApproveCommand { get; set; }
        public Command SwipeLeaveApproveCommand { get; set; }

        /// <summary>
        /// If no ILeaveApproveService is registered, DependencyService.Get returns null and each
        /// load then fails inside its try, leaving the list empty.
        /// </summary>
        public LeaveApproveViewModel(Page myPage) : base()
        {
            this.myPage = myPage;
            _DataClient = DependencyService.Get<ILeaveApproveService>();

            // Load and refresh share one method; neither command checks IsBusy before starting
            // another request.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemCommand());
            LoadRefreshCommand = new Command(async () => await ExecuteLoadItemCommand());
            LoadMultiLeaveCommand = new Command(async () => await ExecuteMultiLeave());
            LoadItemsCommandApproveButtonClick = new Command(async () => await ExecuteApproveButtonClick());
            LoadItemsCommandRejectButtonClick = new Command(async () => await ExecuteRejectButtonClick());
            LoadItemsCommandItemTabbed = new Command(async () => await ExecuteItemTabbed());
            SelectionLeaveApproveCommand = new Command(async () => await ExecuteSelectionApprove());
            SwipeLeaveApproveCommand = new Command(async () => await ExecuteSwipeLeaveApprove());
        }

        /// <summary>
        /// Loads the leave requests of the page's date range (PostDataObject) in the chosen status
        /// (SegStatus) into LeaveApproveSource, as GetAttendanceApproveList / GetClaimApproveList
        /// do for their pages.
        /// </summary>
        async Task ExecuteLoadItemCommand()
        {
            IsBusy = true;
            try
            {
                // Kept false while the request runs; the finally block sets it back even when the
                // load throws.
                IsEnable = false;
                // Clearing before the request means a failed load shows an empty list rather than
                // the previous one.
                LeaveApproveSource.Clear();
                // Written into the page's own object, so the page's PostDataObject keeps the last
                // status and flag after the call.
                PostDataObject["Status"] = SegStatus;
                PostDataObject["IncludeResign_ThisMonth"] = isIncludeResignthisMonth;

                var ret = await _DataClient.GetListShare("api", "LeaveApprove", "GetLeaveApproveList", PostDataObject, true, Headers);
                // A non-JSON reply or one without "data" throws here and is caught with the list
                // still empty; a "data" of null deserializes to null, which throws at Count.
                var list = JsonConvert.DeserializeObject<List<LeaveRequest>>(JObject.Parse(ret)["data"].ToString());

                // Example: SegStatus "Approved" with an empty array sets Nodataicon true and the
                // "You have no APPROVED" text; a status outside the four keeps the old
                // LblNoRecord. An exception leaves Nodataicon and LblNoRecord as they were.
                if (list.Count() == 0)
                {
                    Nodataicon = true;
                    if (SegStatus == "All")
                        LblNoRecord = resmgr.GetString("You have no LEAVE", ci);
                    else if (SegStatus == "Pending")
                        LblNoRecord = resmgr.GetString("You have no PENDING", ci);
                    else if (SegStatus == "Approved")
                        LblNoRecord = resmgr.GetString("You have no APPROVED", ci);
                    else if (SegStatus == "Rejected")
                        LblNoRecord = resmgr.GetString("You have no REJECTED", ci);
                }
                else
                {
                    // Hides the empty state that an earlier empty load may have left.
                    Nodataicon = false;
                    LblNoRecord = "";
                    foreach (var item in list)
                        LeaveApproveSource.Add(item);
                }
            }
            catch (Exception)
            {
                // As on the sibling approve pages: a failed load (also the first segment change,
                // raised before the page has set PostDataObject) leaves the list empty.
            }
            finally
            {
                IsBusy = false;
                IsEnable = true;
            }
        }
    }
}
