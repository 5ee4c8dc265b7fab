/*
 * Drives a claim-approval list page: it loads pages of claim requests from the claim-approve
 * service, attaches an employee picture to each, and posts approve or reject decisions for one
 * claim or for the list's current selection. ExecuteLoadItemCommand resets the row counter to 1
 * and fills the first page. The load-on-demand collection built in the constructor then raises
 * that counter to fetch each later page through the same PostDataObject, which must therefore be
 * assigned before either runs. Both save paths post to SaveClaimApprove with IsApprove taken from
 * ApproveStatus, show the server's returnMsg in a dialog whose style follows its statusColor, and
 * then queue a full reload.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Acr.UserDialogs;
using System.Resources;
using System.Reflection;
using Plugin.Multilingual;
using System.Globalization;
using ObveRia.Services.AttendanceRequestService;
using Newtonsoft.Json.Linq;
using System.Dynamic;
using ObveRia.Services.ClaimApproveService;
using Xamarin.Essentials;
using System.IO;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Helpers;

namespace ObveRia.ViewModels.ClaimApproveViewModel
{
    class ClaimApproveViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Shared request body for every list query; Cur_Row, Status and the filter fields are
        /// written into it before each call, and both loaders index into it without a null check.
        /// </summary>
        JObject postDataObject;
        Dictionary<string, string> headers;
        bool isLoadOnDemand;
        bool nodataicon;
        bool isFirstTimeFunction;
        Page myPage;
        int loadingCount;
        IClaimApproveService _DataClient;
        /// <summary>
        /// Holds the last parsed list response and is overwritten by both the first-page load and
        /// each on-demand page.
        /// </summary>
        JObject att_req_json;
        IAttendaceRequestService AttendanceReqService;
        const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Text of the last result dialog; str_title is set only by the bulk path, while the
        /// single-item path uses titleMessage.
        /// </summary>
        public string str_message = "";
        public string str_title = "";
        public string SegStatus { get => segStatus; set => SetProperty(ref segStatus, value); }
        public JObject PostDataObject { get => postDataObject; set => SetProperty(ref postDataObject, value); }
        public Dictionary<string, string> Headers { get => headers; set => SetProperty(ref headers, value); }
        public bool IsLoadOnDemand { get => isLoadOnDemand; set => SetProperty(ref isLoadOnDemand, value); }
        public string LblNoLeaverequesttoApprove { get => lblNoLeaverequesttoApprove; set => SetProperty(ref lblNoLeaverequesttoApprove, value); }

        public bool BusyLoading { get => busyLoading; set => SetProperty(ref busyLoading, value); }

        public bool IsEnabled { get => isEnabled; set => SetProperty(ref isEnabled, value); }

        public bool IsEnableWholePage { get => isEnableWholePage; set => SetProperty(ref isEnableWholePage, value); }
        public string LblNoRecord { get => lblNoRecord; set => SetProperty(ref lblNoRecord, value); }
        public bool Nodataicon { get => nodataicon; set => SetProperty(ref nodataicon, value); }
        public bool IsFirstTimeFunction { get => isFirstTimeFunction; set => SetProperty(ref isFirstTimeFunction, value); }
        public string ApproveBtnattendanceReqID { get => approveBtnattendanceReqID; set => SetProperty(ref approveBtnattendanceReqID, value); }
        public JObject AttendanceApproveDetail { get => attendanceApproveDetail; set => SetProperty(ref attendanceApproveDetail, value); }
        public Models.Local.ClaimRequest AttendanceRequestSelected { get => _AttendanceRequestSelected; set => SetProperty(ref _AttendanceRequestSelected, value); }
        /// <summary>
        /// Sent as IsApprove; 1 selects the approving texts and titles, and any other value is
        /// treated as a reject.
        /// </summary>
        public int ApproveStatus { get => _ApproveStatus; set => SetProperty(ref _ApproveStatus, value); }
        /// <summary>
        /// The list control itself, not a copy of its data; the bulk command reads and edits its
        /// SelectedItems, so it must be set before SelectionAttendanceApproveCommand runs.
        /// </summary>
        public RadListView ClaimSelectedItems { get => _ClaimSelectedItems; set => SetProperty(ref _ClaimSelectedItems, value); }
        public string LabelTypeFilters { get => _LabelTypeFilters; set => SetProperty(ref _LabelTypeFilters, value); }
        public string RequestTypeFilters { get => _RequestTypeFilters; set => SetProperty(ref _RequestTypeFilters, value); }
        public DateTime StartDate { get => _StartDate; set => SetProperty(ref _StartDate, value); }
        public DateTime EndDate { get => _EndDate; set => SetProperty(ref _EndDate, value); }
        public ListViewLoadOnDemandCollection AttendanceApproveSource { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command LoadItemsCommandApproveButtonClick { get; set; }
        public Command LoadItemsCommandItemTabbed { get; set; }
        public Command SelectionAttendanceApproveCommand { get; set; }

        #region private var
        /// <summary>
        /// Becomes "1" only when a single-item save returns statusColor "1"; nothing in this class
        /// sets it back to "0".
        /// </summary>
        public string SaveStatus = "0";
        string segStatus = "Pending";
        string lblNoLeaverequesttoApprove = "";
        bool busyLoading = true;
        bool isEnabled = true;
        bool isEnableWholePage = true;
        string lblNoRecord = "";
        string approveBtnattendanceReqID = "";
        JObject attendanceApproveDetail = new JObject();
        Models.Local.ClaimRequest _AttendanceRequestSelected = new Models.Local.ClaimRequest();
        int _ApproveStatus = 1;
        string _LabelTypeFilters = "";
        string _RequestTypeFilters = "";
        RadListView _ClaimSelectedItems;
        DateTime _StartDate;
        DateTime _EndDate;
        #endregion
        /// <summary>
        /// ret_object holds the first page; ret_object1 collects later pages, and after a full load
        /// both refer to the same list instance.
        /// </summary>
        public List<Models.Local.ClaimRequest> ret_object = new List<Models.Local.ClaimRequest>();
        public List<Models.Local.ClaimRequest> ret_object1 = new List<Models.Local.ClaimRequest>();
        /// <summary>
        /// Dynamic fields used by the save paths; ExecuteLoadItemCommand declares typed locals with
        /// the same names that hide them.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        string loadingmessage = "";
        string titleMessage = "";
        dynamic alertDialogWarningConfig = App.alertDialogWarningConfig;

        public ClaimApproveViewModel(Page myPage) : base()
        {
            this.myPage = myPage;
            AttendanceReqService = DependencyService.Get<IAttendaceRequestService>();
            _DataClient = DependencyService.Get<IClaimApproveService>();

            // Called by the list when it wants more rows. It must return the rows synchronously:
            // an empty list means no more data, and null is returned on failure.
            AttendanceApproveSource = new ListViewLoadOnDemandCollection(cancelationToken =>
            {
                var items = new List<Models.Local.ClaimRequest>();
                try
                {
                    cancelationToken.ThrowIfCancellationRequested();
                    // After a full load Cur_Row is 1, so the first extra page sends 2 and the next
                    // sends 3. Status is not rewritten here and keeps the value from the last full
                    // load.
                    PostDataObject["Cur_Row"] = (int)PostDataObject["Cur_Row"] + 1;
                    PostDataObject["LabelTypeFilters"] = LabelTypeFilters;
                    PostDataObject["RequestTypeFilters"] = RequestTypeFilters;
                    PostDataObject["StartDate"] = StartDate;
                    PostDataObject["EndDate"] = EndDate;
                    // Result blocks this callback's thread until the service answers.
                    string result = this._DataClient.GetListShare("api", "ClaimApprove", "GetClaimApproveList", PostDataObject, true, Headers).Result;
                    att_req_json = JObject.Parse(result);
                    // This local hides the ret_object field, so extra pages never replace the
                    // first page; they are appended to ret_object1 below.
                    var ret_object = JsonConvert.DeserializeObject<List<ObveRia.Models.Local.ClaimRequest>>(att_req_json["data"].ToString());

                    if (ret_object.Count() == 0)
                    {
                        // Turning load-on-demand off stops the list from asking for further pages
                        // after an empty one.
                        IsLoadOnDemand = false;
                        return items;
                    }
                    else
                    {
                        // Editing is disabled while the fetched rows are decorated and copied, and
                        // enabled again before they are returned.
                        IsEnabled = false;
                        GeEmployeeImage(ret_object);
                        foreach (var item in ret_object)
                        {
                            items.Add(item);
                            ret_object1.Add(item);
                        }
                        IsEnabled = true;
                        return items;
                    }
                }

                catch (Exception e)
                {
                    // A failed page puts the row counter back, so the next request asks for it again.
                    if (!(e is OperationCanceledException))
                    {
                        PostDataObject["Cur_Row"] = (int)PostDataObject["Cur_Row"] - 1;
                    }
                    return null;
                }
            });

            LoadItemsCommand = new Command(async () => await ExecuteLoadItemCommand());
            LoadItemsCommandApproveButtonClick = new Command(async () => await ExecuteApproveButtonClick());
            SelectionAttendanceApproveCommand = new Command(async () => await ExecuteSelectionAttendanceApprove());
        }

        /// <summary>
        /// Full reload from the first row with the current segment status and filters, replacing
        /// everything shown.
        /// </summary>
        async Task ExecuteLoadItemCommand()
        {
            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // loadingCount is reset only when the page flags a first-time run.
            if (IsFirstTimeFunction)
            {
                loadingCount = 0;
            }

            BusyLoading = true;
            IsBusy = true;
            try
            {
                // Clearing before the request means the old rows disappear even when the request
                // then fails.
                AttendanceApproveSource.Clear();
                // Back to row 1, so the next on-demand page asks for row 2.
                PostDataObject["Cur_Row"] = 1;
                PostDataObject["Status"] = SegStatus;
                PostDataObject["LabelTypeFilters"] = LabelTypeFilters;
                PostDataObject["RequestTypeFilters"] = RequestTypeFilters;
                PostDataObject["StartDate"] = StartDate;
                PostDataObject["EndDate"] = EndDate;
                string result = await this._DataClient.GetListShare("api", "ClaimApprove", "GetClaimApproveList", PostDataObject, true, Headers);

                att_req_json = JObject.Parse(result);
                ret_object = JsonConvert.DeserializeObject<List<ObveRia.Models.Local.ClaimRequest>>(att_req_json["data"].ToString());

                // Aliases the same list, so on-demand pages added to ret_object1 also show up in
                // ret_object.
                this.ret_object1 = ret_object;

                // The empty message depends on SegStatus, for example "Rejected" reads the "You
                // have no REJECTED" resource. Any other status leaves LblNoRecord unchanged, and
                // IsLoadOnDemand keeps its earlier value.
                if (ret_object.Count() <= 0)
                {
                    Nodataicon = true;
                    AttendanceApproveSource.Clear();
                    if (SegStatus == "All")
                        LblNoRecord = resmgr.GetString("You have no Claim", ci);
                    else if (SegStatus == "Pending")
                        LblNoRecord = resmgr.GetString("You have no PENDING", ci);
                    else if (SegStatus == "Approved")
                        LblNoRecord = resmgr.GetString("You have no APPROVED", ci);
                    else if (SegStatus == "Rejected")
                        LblNoRecord = resmgr.GetString("You have no REJECTED", ci);
                }
                else
                {
                    IsLoadOnDemand = true;
                    Nodataicon = false;
                    LblNoRecord = "";
                    // Awaited before the rows are added, so each row already carries its picture
                    // when it appears.
                    await GeEmployeeImage(ret_object);
                    AttendanceApproveSource.Clear();
                    foreach (var item in ret_object)
                    {
                        AttendanceApproveSource.Add(item);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Any failure in the request or while parsing is caught and dropped without a
                // message, which leaves the list cleared; IsBusy is reset here and BusyLoading
                // just after.
                IsBusy = false;
            }

            BusyLoading = false;
        }

        /// <summary>
        /// Gives each claim a picture. It first looks for a base64 string stored in Preferences
        /// under the claim's val as text, and only asks File/GetEmployeeImage when nothing is
        /// stored. A new picture is stored under that key, so later loads reuse it. An exception
        /// ends the loop, and claims not yet reached keep whatever picture they had.
        /// </summary>
        async Task GeEmployeeImage(List<Models.Local.ClaimRequest> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    JObject oPostData = new JObject();
                    // Each picture request carries its own header set with currentMenu "Attendance
                    // Approve", apart from the page's Headers.
                    Dictionary<string, string> headers = new Dictionary<string, string> { { "currentMenu", "Attendance Approve" } };
                    var EmpIDForWrite = ret_object[i].val.ToString();
                    var empid = ret_object[i].val;
                    oPostData.Add("Val", empid);
                    var getImagesStr = Preferences.Get(EmpIDForWrite, "");
                    // Preferences returns the "" default when no picture is stored under this key.
                    if (getImagesStr == "")
                    {
                        var EmpImageStr = await this._DataClient.GetList("File", "GetEmployeeImage", oPostData, true, headers);

                        // A null or empty reply gives the default picture. A reply without a data
                        // field leaves EmployeeImage unchanged.
                        if (EmpImageStr != null && EmpImageStr != "")
                        {
                            JObject att_req_image = JObject.Parse(EmpImageStr);
                            if (att_req_image["data"] != null)
                            {
                                string ImageConvertedToString = att_req_image["data"].ToString();
                                Preferences.Set(EmpIDForWrite, ImageConvertedToString);
                                var imageBytes = Convert.FromBase64String(ImageConvertedToString);
                                // The factory builds a new MemoryStream over the same byte array
                                // each time the image is read.
                                ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                            }
                        }
                        else
                        {
                            ret_object[i].EmployeeImage = "maleDefault.png";
                        }
                    }
                    else
                    {
                        var imageBytes = Convert.FromBase64String(getImagesStr);
                        ret_object[i].EmployeeImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Approves or rejects the single claim in AttendanceRequestSelected, then reloads the
        /// list. The whole page stays disabled and a loading overlay stays up until the end.
        /// </summary>
        public async Task ExecuteApproveButtonClick()
        {
            IsEnableWholePage = false;
            IsEnabled = false;
            IsBusy = true;
            if (ApproveStatus == 1)
            {
                loadingmessage = resmgr.GetString("Approving", ci);
                UserDialogs.Instance.ShowLoading(loadingmessage, MaskType.None);
            }
            else
            {

                loadingmessage = resmgr.GetString("Rejecting", ci);
                UserDialogs.Instance.ShowLoading(loadingmessage, MaskType.None);
            }
            try
            {
                // The claim is wrapped in a one-item list, so the body has the same array shape as
                // the bulk path. The list holds the selected object itself, so the edits below
                // change that object.
                var TimeOffRequestList = new List<Models.Local.ClaimRequest>();
                TimeOffRequestList.Add(AttendanceRequestSelected);
                // Clearing the picture keeps the image data out of the serialized body.
                TimeOffRequestList[0].EmployeeImage = "";

                // A null remark is sent as an empty string, and an empty LabelIDval is sent as
                // null.
                if (TimeOffRequestList[0].ApproverRemark == null)
                    TimeOffRequestList[0].ApproverRemark = string.Empty;
                if (TimeOffRequestList[0].LabelIDval == "")
                    TimeOffRequestList[0].LabelIDval = null;

                string JSON = JsonConvert.SerializeObject(TimeOffRequestList);
                JObject AssetPostData = new JObject();
                // The posted body is {"data": [claim], "IsApprove": ApproveStatus}.
                AssetPostData.Add("data", JToken.Parse(JSON));
                AssetPostData.Add("IsApprove", ApproveStatus);
                var resultresult = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "ClaimApprove", "SaveClaimApprove", AssetPostData);
                // A reply that is "false", empty or null is shown as a generic failure alert.
                if (resultresult != "false" && resultresult != "" && resultresult != null)
                {

                    // The reply must have data.returnMsg and data.statusColor; if either is
                    // missing, the exception goes to the catch below and the reload is skipped.
                    JToken att_req_jsonTable = JObject.Parse(resultresult).GetValue("data");
                    // This local hides the field of the same name, so the style chosen here does
                    // not carry over to later dialogs.
                    dynamic alertDialogWarningConfig = App.alertDialogWarningConfig;
                    str_message = att_req_jsonTable["returnMsg"].ToString();

                    // Worked mapping: "1" gives the success style and sets SaveStatus to "1", "2"
                    // the warning style, and anything else, such as "3", the danger style.
                    switch (att_req_jsonTable["statusColor"].ToString())
                    {
                        case "1":
                            alertDialogWarningConfig = App.alertDialogSuccessConfig;
                            SaveStatus = "1";
                            break;
                        case "2":
                            alertDialogWarningConfig = App.alertDialogWarningConfig;
                            break;
                        default:
                            alertDialogWarningConfig = App.alertDialogDangerConfig;
                            break;
                    }
                    if (ApproveStatus == 1)
                    {

                        titleMessage = resmgr.GetString("ClaimApprove", ci);
                    }
                    else
                    {

                        titleMessage = resmgr.GetString("ClaimReject", ci);
                    }
                    // The styled Material dialog is used when App._IsSupportXF is set, or on iOS
                    // when App._IsSupportXF_Ios is not; otherwise a plain unstyled alert is
                    // awaited. The Material alert is not awaited, so the reload is queued while it
                    // is still showing.
                    if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                    {
                        MaterialDialog.Instance.AlertAsync(message: str_message,
                                                    title: titleMessage,
                                                    acknowledgementText: "Ok",
                                                    configuration: alertDialogWarningConfig);
                    }
                    else
                    {
                        var str = titleMessage;
                        await UserDialogs.Instance.AlertAsync(message: str_message,
                                                            title: str,
                                                            okText: "OK");
                    }
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync(message: "Something Wrong",
                                                            title: "Claim Approve/Reject",
                                                            okText: "OK");
                }
                // The reload is queued on the main thread and runs after this method has restored
                // the page.
                if (this.PostDataObject != null)
                {
                    Device.BeginInvokeOnMainThread(async () => await ExecuteLoadItemCommand());
                }
            }
            catch (Exception ex)
            {
                // Restores the overlay and the page on failure; the lines after the try block run
                // as well, because the catch does not return.
                UserDialogs.Instance.HideLoading();
                IsEnableWholePage = true;
                IsEnabled = true;
                IsBusy = false;
            }
            finally
            {
                IsBusy = false;
            }
            // Normal exit: hides the overlay and enables the page again.
            UserDialogs.Instance.HideLoading();
            IsEnableWholePage = true;
            IsEnabled = true;
            IsBusy = false;
        }

        /// <summary>
        /// Approves or rejects every selected row in one request. Rows whose showButton is false
        /// are first dropped from the selection, and each remaining row is prepared for sending.
        /// </summary>
        async Task ExecuteSelectionAttendanceApprove()
        {
            loadingmessage = resmgr.GetString("Confirming", ci);
            UserDialogs.Instance.ShowLoading(loadingmessage, MaskType.None);
            try
            {
                // A null ClaimSelectedItems throws here; the catch then hides the overlay and
                // reloads.
                if (ClaimSelectedItems.SelectedItems.Count() > 0)
                {
                    for (int i = 0; i < ClaimSelectedItems.SelectedItems.Count(); i++)
                    {
                        var AttendanceRequestSelected = (Models.Local.ClaimRequest)ClaimSelectedItems.SelectedItems[i];
                        // When a row is removed, the later rows move down one place, so i-- makes
                        // the loop check the same index again. For example, with selection [A, B,
                        // C] and A not actionable, i goes from 0 to -1 and back to 0, and B is
                        // checked next.
                        if (!AttendanceRequestSelected.showButton)
                        {
                            ClaimSelectedItems.SelectedItems.Remove(AttendanceRequestSelected);
                            i--;
                        }
                        else
                        {
                            // These edits change the selected row objects themselves. Pictures are
                            // blanked so they stay out of the body, an empty LabelIDval becomes
                            // null, and every remark is cleared, unlike the single path, which
                            // keeps a non-null remark.
                            AttendanceRequestSelected.EmployeeImage = "";
                            AttendanceRequestSelected.EmployeeDefaultImage = "";
                            if (AttendanceRequestSelected.LabelIDval == "")
                                AttendanceRequestSelected.LabelIDval = null;

                            AttendanceRequestSelected.ApproverRemark = string.Empty;
                        }

                    }

                    if (ClaimSelectedItems.SelectedItems.Count() > 0)
                    {
                        // The selection itself is serialized, so only rows that passed the filter
                        // are sent.
                        string JSON = JsonConvert.SerializeObject(ClaimSelectedItems.SelectedItems);
                        JObject AssetPostData = new JObject();
                        AssetPostData.Add("data", JToken.Parse(JSON));
                        AssetPostData.Add("IsApprove", ApproveStatus);
                        var resultresult = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "ClaimApprove", "SaveClaimApprove", AssetPostData);
                        if (resultresult != "false" && resultresult != "" && resultresult != null)
                        {

                            JToken att_req_jsonTable = JObject.Parse(resultresult).GetValue("data");
                            str_message = att_req_jsonTable["returnMsg"].ToString();
                            switch (att_req_jsonTable["statusColor"].ToString())
                            {
                                // Unlike the single path, this writes the field, so the chosen
                                // style persists into later dialogs. SaveStatus is not changed
                                // here.
                                case "1":
                                    alertDialogWarningConfig = App.alertDialogSuccessConfig;
                                    break;
                                case "2":
                                    alertDialogWarningConfig = App.alertDialogWarningConfig;
                                    break;
                                default:
                                    alertDialogWarningConfig = App.alertDialogDangerConfig;
                                    break;
                            }
                            if (ApproveStatus == 1)
                            {
                                // Titles here are fixed English strings rather than resource
                                // lookups.
                                str_title = "Claim Approve";
                            }
                            else
                            {
                                str_title = "Claim Reject";
                            }

                            if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                            {
                                MaterialDialog.Instance.AlertAsync(message: str_message,
                                                            title: str_title,
                                                            acknowledgementText: "Ok",
                                                            configuration: alertDialogWarningConfig);
                            }
                            else
                            {
                                var str = str_title;

                                await UserDialogs.Instance.AlertAsync(message: str_message,
                                                                title: str,
                                                                okText: "OK");
                            }
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync(message: "Something Wrong",
                                                                title: "Claim Approve/Reject",
                                                                okText: "OK");
                        }

                        // Reloads after any server reply, whether it succeeded or failed.
                        Device.BeginInvokeOnMainThread(async () => await ExecuteLoadItemCommand());
                    }
                    else
                    {
                        // Reached only when every selected row was filtered out, so nothing is
                        // posted and a warning-style notice is shown instead.
                        if (ApproveStatus == 1)
                        {
                            str_title = "Claim Approve";
                        }
                        else
                        {
                            str_title = "Claim Reject";
                        }
                        alertDialogWarningConfig = App.alertDialogWarningConfig;
                        str_message = "These records are already approved or rejected";

                        if (App._IsSupportXF || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                        {
                            MaterialDialog.Instance.AlertAsync(message: str_message,
                                                        title: str_title,
                                                        acknowledgementText: "Ok",
                                                        configuration: alertDialogWarningConfig);
                        }
                        else
                        {
                            var str = str_title;

                            await UserDialogs.Instance.AlertAsync(message: str_message,
                                                            title: str,
                                                            okText: "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in the bulk path hides the overlay and still refreshes the
                // list.
                UserDialogs.Instance.HideLoading();
                Device.BeginInvokeOnMainThread(async () => await ExecuteLoadItemCommand());
            }

            // Also runs after the catch, and it is the only step left when nothing was selected at
            // the start.
            UserDialogs.Instance.HideLoading();
        }
    }
}
