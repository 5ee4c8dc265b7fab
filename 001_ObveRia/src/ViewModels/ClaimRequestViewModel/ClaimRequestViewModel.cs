/*
 * Loads a paged list of claim requests from a shared HTTP API into a bound collection, appends
 * further pages on demand, and deletes one request. The full load and the on-demand load send the
 * same JSON body, built from the filter properties and the page counter CurrentRow. The full load
 * resets CurrentRow to 1 and replaces the collection; the on-demand load increments it and
 * appends. IsLoadOnDemand and NoDataIcon are set from whether a page came back with rows. Delete
 * posts the ID, shows the returned message, and starts a full reload only when statusColor is 1.
 */
using ObveRia.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Input;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Forms;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
namespace ObveRia.ViewModels.ClaimRequestViewModel
{
    public class ClaimRequestViewModel : BaseViewModel
    {

        #region Field
        /// <summary>
        /// Base name of the resource file; every ResourceManager here uses it to look up localized
        /// strings.
        /// </summary>
        private const string ResourceId = "ObveRia.Resources.AppResources";
        private string lblNoRecord = "";
        private bool _NoDataIcon = false;
        private bool _IsLoadOnDemandActive = false;
        private bool _IsLoadOnDemand = false;
        private bool _IsEnable = true;
        private bool _IsRunning = false;
        /// <summary>
        /// Page number sent as Cur_Row and starting at 1. For example, the full load sends 1, and
        /// the first on-demand fetch after it sends 2.
        /// </summary>
        private int _CurrentRow = 1;
        /// <summary>
        /// Sent as the Status filter in every list request; it starts as "Pending".
        /// </summary>
        private string _Srgmented_status = "Pending";
        private string _LabelTypeFilters = "";
        private string _RequestTypeFilters = "";
        /// <summary>
        /// StartDate and EndDate hold DateTime.MinValue until they are set, and are sent as they
        /// are.
        /// </summary>
        private DateTime _StartDate;
        private DateTime _EndDate;
        /// <summary>
        /// Only the delete method uses this field pair. ci is read once when the view model is
        /// built, so delete messages use the culture that was current then; the load methods read
        /// the culture again on each call.
        /// </summary>
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        #endregion
        #region Properties

        public string LblNoRecord
        {
            get { return lblNoRecord; }
            set { SetProperty(ref lblNoRecord, value); }

        }
        public bool NoDataIcon
        {
            get { return _NoDataIcon; }

            set
            {
                SetProperty(ref _NoDataIcon, value);
            }
        }
        /// <summary>
        /// The view's list: the full load clears and refills it, and the on-demand load appends to
        /// it.
        /// </summary>
        public ObservableCollection<ClaimRequest> ClaimRequestCollection { get; private set; }
        /// <summary>
        /// Holds only the last page that was deserialized, not every row shown.
        /// </summary>
        public List<ClaimRequest> ClaimRequestList { get; private set; }
        public ICommand LoadItemsCommand { get; set; }
        public ICommand LoadOnDemandCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public bool IsLoadOnDemandActive
        {
            get
            {
                return _IsLoadOnDemandActive;
            }

            set
            {
                SetProperty(ref _IsLoadOnDemandActive, value);
            }
        }
        public bool IsLoadOnDemand
        {
            get
            {
                return _IsLoadOnDemand;
            }

            set
            {
                SetProperty(ref _IsLoadOnDemand, value);
            }
        }
        public bool IsEnable
        {
            get { return _IsEnable; }
            set { SetProperty(ref _IsEnable, value); }
        }

        public int CurrentRow
        {
            get
            {
                return _CurrentRow;
            }

            set
            {
                SetProperty(ref _CurrentRow, value);
            }
        }
        public bool IsRunning
        {
            get { return _IsRunning; }
            set { SetProperty(ref _IsRunning, value); }
        }
        public string Srgmented_status
        {
            get { return _Srgmented_status; }
            set
            {
                SetProperty(ref _Srgmented_status, value);
            }
        }
        public string LabelTypeFilters
        {
            get { return _LabelTypeFilters; }
            set
            {
                SetProperty(ref _LabelTypeFilters, value);
            }
        }
        public string RequestTypeFilters
        {
            get { return _RequestTypeFilters; }
            set
            {
                SetProperty(ref _RequestTypeFilters, value);
            }
        }
        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                SetProperty(ref _StartDate, value);
            }
        }
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                SetProperty(ref _EndDate, value);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Wires each command to an async void handler, so whatever runs a command does not wait
        /// for it to finish.
        /// </summary>
        public ClaimRequestViewModel() : base(null)
        {
            ClaimRequestCollection = new ObservableCollection<ClaimRequest>();
            LoadItemsCommand = new Command(ExecuteLoadItemCommand);
            LoadOnDemandCommand = new Command(ExecutedLoadOnDemandCommand);
            DeleteCommand = new Command(ExeuteDeleteCommand);
        }
        #endregion

        #region Method
        /// <summary>
        /// Reloads from the first page and replaces whatever the collection holds.
        /// </summary>
        private async void ExecuteLoadItemCommand()
        {
            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            try
            {

                // Resets the page so the request asks for page 1, even after earlier on-demand
                // fetches.
                this.CurrentRow = 1;
                // IsEnable goes false and IsRunning goes true for the whole request; the finally
                // block undoes both even when the call or the parsing throws.
                IsEnable = false;
                IsRunning = true;
                JObject _JObject = new JObject {
                    {"Cur_Row", this.CurrentRow },
                    {"pageSize", 15},
                    {"Status", Srgmented_status},
                    {"LabelTypeFilters", LabelTypeFilters},
                    {"RequestTypeFilters", RequestTypeFilters},
                    {"StartDate", StartDate},
                    {"EndDate", EndDate},
                };

                Dictionary<string, string> additionalHeaders = new Dictionary<string, string>
                {
                    { "currentMenu", "Claim Request" }
                };
                // The last argument adds a currentMenu header; the delete and on-demand calls send
                // the same header.
                string response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "GetClaimRequestList", _JObject, true, additionalHeaders);
                // A response of "false" or "" leaves the collection and flags as they were. The
                // single & evaluates both comparisons, but the result is the same as with &&.
                if ((response != "false") & (response != ""))
                {
                    var parseJson = JObject.Parse(response);

                    // The reply must be a JSON object whose "data" member is an array of claim
                    // requests.
                    ClaimRequestList = JsonConvert.DeserializeObject<List<ClaimRequest>>(parseJson["data"].ToString());
                    // Clearing first makes the new page replace the old rows instead of adding to
                    // them.
                    ClaimRequestCollection.Clear();
                    if (ClaimRequestList.Count() > 0)
                    {
                        ClaimRequestCollection.AddRange(ClaimRequestList);
                        // IsLoadOnDemand stays true after any non-empty page, so the view can ask
                        // for the next one.
                        IsLoadOnDemand = true;
                        NoDataIcon = false;
                    }
                    else
                    {
                        // An empty page leaves an empty list, turns off further on-demand loads,
                        // and shows the localized no-record text.
                        ClaimRequestCollection.Clear();
                        IsLoadOnDemand = false;
                        NoDataIcon = true;
                        LblNoRecord = resmgr.GetString("You have no Claim", ci);
                    }
                }

            }
            catch (Exception ex)
            {

            }
            finally
            {
                // These run on success, on a failed response and on an exception alike.
                IsRunning = false;
                IsEnable = true;
            }
        }
        /// <summary>
        /// Fetches the page after CurrentRow and adds its rows to the end of the list.
        /// </summary>
        private async void ExecutedLoadOnDemandCommand()
        {
            try
            {
                ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
                System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
                // The counter moves forward before the body is built, so Cur_Row names the page
                // being asked for.
                this.CurrentRow++;
                try
                {

                    JObject _JObject = new JObject {
                    {"Cur_Row", this.CurrentRow },
                    {"pageSize", 15},
                    {"Status", Srgmented_status},
                    {"LabelTypeFilters", LabelTypeFilters},
                    {"RequestTypeFilters", RequestTypeFilters},
                    {"StartDate", StartDate},
                    {"EndDate", EndDate},
                    };

                    Dictionary<string, string> additionalHeaders = new Dictionary<string, string>
                    {
                        { "currentMenu", "Claim Request" }
                    };

                    // IsLoadOnDemandActive is true only while this request is pending; the inner
                    // finally clears it.
                    IsLoadOnDemandActive = true;
                    string response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "GetClaimRequestList", _JObject, true, additionalHeaders);
                    if ((response != "false") & (response != ""))
                    {
                        var parseJson = JObject.Parse(response);

                        ClaimRequestList = JsonConvert.DeserializeObject<List<ClaimRequest>>(parseJson["data"].ToString());
                        if (ClaimRequestList.Count() > 0)
                        {
                            // Earlier pages stay in place; this page's rows go after them.
                            ClaimRequestCollection.AddRange(ClaimRequestList);
                            IsLoadOnDemand = true;
                        }
                        else
                        {
                            // An empty page turns off further on-demand loading until the next
                            // full load sets IsLoadOnDemand back to true.
                            IsLoadOnDemand = false;
                        }
                    }
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    IsLoadOnDemandActive = false;
                }
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Deletes the claim request passed as the command parameter, which must be a ClaimRequest.
        /// A failed cast or any other exception ends in the catch block, which hides the loading
        /// overlay.
        /// </summary>
        private async void ExeuteDeleteCommand(object obj)
        {
            try
            {
                ClaimRequest _ClassContainer = (ClaimRequest)obj;
                string deleting = resmgr.GetString("Deleting", ci);
                // The overlay stays up through the request and the result dialog. It is hidden at
                // the end of the try block or in the catch block.
                UserDialogs.Instance.ShowLoading(deleting, MaskType.Black);
                JObject _JObject = new JObject {
                 {"ClaimRequestID",_ClassContainer.ClaimRequestID},
                 {"LanguageStatus",App.LanguageStatus }
                 };
                Dictionary<string, string> additionalHeaders = new Dictionary<string, string>
                {
                    { "currentMenu", "Claim Request" }
                };
                string response = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimRequest", "DeleteClaimRequest", _JObject, true, additionalHeaders);
                if (response != "false")
                {


                    var data = JObject.Parse(response);
                    // "data" must be an object with returnMsg and statusColor members; returnMsg
                    // is shown as the dialog message and the localized DeleteClaimReq string as
                    // its title.
                    var statusResponse = data.GetValue("data");
                    string deleteRequest = resmgr.GetString("DeleteClaimReq", ci);
                    string result_Title = Convert.ToString(statusResponse["returnMsg"]);
                    // statusColor 1 shows the message and then reloads. 0 shows the message only.
                    // Any other value shows no dialog.
                    int Color_Status = Convert.ToInt32(statusResponse["statusColor"]);
                    if (Color_Status == 1)
                    {
                        var config = App.alertDialogDangerConfig;
                        // A Material dialog is used when _IsSupportXF is set, or on iOS when
                        // _IsSupportXF_Ios is not set; otherwise an Acr.UserDialogs alert is used.
                        if (App._IsSupportXF)
                        {
                            await MaterialDialog.Instance.AlertAsync($"{result_Title}", deleteRequest, "Ok", config);
                        }
                        else
                        {
                            if (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                            {
                                await MaterialDialog.Instance.AlertAsync($"{result_Title}", deleteRequest, "Ok", config);
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync($"{result_Title}", deleteRequest, "OK", null);
                            }
                        }
                        // The reload starts only after the dialog is dismissed and is not awaited,
                        // so the overlay is hidden while the list may still be loading.
                        ExecuteLoadItemCommand();
                    }
                    else if (Color_Status == 0)
                    {
                        var config = App.alertDialogDangerConfig;
                        // This makes the same dialog choice as the branch above in one condition;
                        // && binds tighter than ||, so the iOS check is grouped.
                        if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                        {

                            await MaterialDialog.Instance.AlertAsync($"{result_Title}", deleteRequest, "Ok", config);
                        }
                        else
                        {
                            await UserDialogs.Instance.AlertAsync($"{result_Title}", deleteRequest, "OK", null);
                        }
                    }
                }
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion


    }
}
