/*
 * Shows the user's active notifications as a paged list that loads more rows on demand, and
 * deletes the rows the user selects. The constructor sets up the on-demand loader and starts the
 * first load. ExecuteLoadItemCommand resets the request body in postDataObject to the first page
 * and refills NotificationSource. Each later on-demand call bumps Cur_Row in that same object, so
 * a reload always starts paging again from 1. After a delete, the list is reloaded on the main
 * thread, whether the delete worked or threw.
 */
using ObveRia.Services.NotificationService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using ObveRia.ViewModels;
using System.Threading.Tasks;
using Xamarin.Forms;
using ObveRia.Models.Local;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Acr.UserDialogs;
using System.Resources;
using System.Reflection;
using ObveRia.Helpers;
using Plugin.Multilingual;
using XF.Material.Forms.UI.Dialogs.Configurations;

namespace ObveRia.ViewModels.NotificationViewModel
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    class NotificationViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Base name of the embedded resource set that resmgr reads its localized dialog texts
        /// from.
        /// </summary>
        const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Holds the rows from the most recent full load; the on-demand loader does not add to it.
        /// </summary>
        public List<Notifications> ret_object = new List<Notifications>();

        public Command LoadItemsCommand { get; set; }

        public Command SelectionNotificationCommand { get; set; }

        /// <summary>
        /// The list control itself, not an item; the delete command reads its SelectedItems, so it
        /// must be set before that command runs.
        /// </summary>
        private RadListView _NotificationSelectedItems;
        public RadListView NotificationSelectedItems
        {
            get { return _NotificationSelectedItems; }
            set { SetProperty(ref _NotificationSelectedItems, value); }
        }

        /// <summary>
        /// Request body shared by the full load and the on-demand loader, holding Cur_Row and
        /// limitRow.
        /// </summary>
        JObject postDataObject = new JObject();
        public JObject PostDataObject
        {
            get { return this.postDataObject; }
            set { SetProperty(ref this.postDataObject, value); }
        }
        /// <summary>
        /// Set to true after a successful full load and back to false when an on-demand page comes
        /// back empty.
        /// </summary>
        bool isLoadOnDemand = false;

        public bool IsLoadOnDemand
        {
            get { return this.isLoadOnDemand; }
            set { SetProperty(ref this.isLoadOnDemand, value); }
        }

        bool busyLoading = true;
        public bool BusyLoading
        {
            get { return this.busyLoading; }
            set { SetProperty(ref this.busyLoading, value); }
        }

        bool isEnabled = true;
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { SetProperty(ref this.isEnabled, value); }
        }

        bool _LblNoRecordVisible = false;
        public bool LblNoRecordVisible
        {
            get { return _LblNoRecordVisible; }
            set { SetProperty(ref _LblNoRecordVisible, value); }
        }

        public ListViewLoadOnDemandCollection NotificationSource { get; set; }

        INotificationService _DataClient;
        JObject att_req_json;

        Dictionary<string, string> headers = new Dictionary<string, string>();

        /// <summary>
        /// Dialog style for the Material alert; the delete result swaps it for the danger, success
        /// or warning config.
        /// </summary>
        dynamic T = App.alertDialogWarningConfig;
        dynamic resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        string titleMessage = "";
        string message = "";
        string loadingMessage = "";
        public NotificationViewModel() : base()
        {
            _DataClient = DependencyService.Get<INotificationService>();
            // Sent with the full load and the delete request; the on-demand request below is sent
            // without this dictionary.
            headers.Add("currentMenu", "Notification");

            // Called by the list control whenever it wants another page; the returned list is
            // appended, and the callback blocks on the service call through Result.
            NotificationSource = new ListViewLoadOnDemandCollection(cancelationToken =>
            {           
                List<Notifications> items = new List<Notifications>();

                try
                {
                    cancelationToken.ThrowIfCancellationRequested();
                    // For example, after a full load Cur_Row is 1, so the first on-demand request
                    // sends 2, the next one 3, and so on.
                    PostDataObject["Cur_Row"] = (int)PostDataObject["Cur_Row"] + 1;
                    string requestResult = _DataClient.GetList("RetrieveNotificationData", "RetrieveActiveNotificationData", postDataObject, true).Result;
                    att_req_json = JObject.Parse(requestResult);
                    List<Notifications> pageItems = JsonConvert.DeserializeObject<List<Notifications>>(att_req_json["data"].ToString());

                    // An empty page means there is nothing left to fetch, so on-demand loading is
                    // switched off.
                    if (pageItems.Count() == 0)
                    {
                        IsLoadOnDemand = false;
                        return items;
                    }
                    
                    IsEnabled = false;
                    foreach (Notifications temp_Data in pageItems)
                    {
                        items.Add(temp_Data);
                    }
                    IsEnabled = true;
                    return items;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    // A failed page puts the row counter back, so the next request asks for it again.
                    if (!(e is OperationCanceledException))
                    {
                        PostDataObject["Cur_Row"] = (int)PostDataObject["Cur_Row"] - 1;
                    }
                    // On any failure, cancellation included, the callback returns null instead of
                    // a list.
                    return null;
                }
            });  

            // Not awaited, so the constructor returns before the first page arrives.
            ExecuteLoadItemCommand();
            SelectionNotificationCommand = new Command(async () => await ExecuteSelectionNotification());
        }

        public async Task ExecuteLoadItemCommand()    
        {
            // Assigns the field directly, replacing the object that the on-demand loader reads and
            // increments.
            postDataObject = new JObject { { "Cur_Row", 1 }, { "limitRow", 30 } }; 

            BusyLoading = true;

            // A load already in progress makes this call return at once, with BusyLoading still
            // set.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                PostDataObject["Cur_Row"] = 1;
                var requestResult = await _DataClient.GetList("RetrieveNotificationData", "RetrieveActiveNotificationData", postDataObject, true, headers);


                // The service returns the text "false" rather than JSON when the call fails, and
                // the list is left untouched.
                if(requestResult != "false")
                {
                    att_req_json = JObject.Parse(requestResult);
                    ret_object = JsonConvert.DeserializeObject<List<Notifications>>(att_req_json["data"].ToString());

                    // An empty first page shows the no-records label and clears any rows left from
                    // an earlier load.
                    if (ret_object.Count() == 0)
                    {
                        LblNoRecordVisible = true;
                        NotificationSource.Clear();

                    }
                    else
                    {
                        LblNoRecordVisible = false;
                        NotificationSource.Clear();

                        foreach (Notifications temp_Data in ret_object)
                        {
                            NotificationSource.Add(temp_Data);
                        }
                    }
                    
                    // Turned on after each successful load, so that paging can resume after an
                    // earlier empty page had turned it off.
                    IsLoadOnDemand = true;
                }         
            }
            catch (Exception)
            {
            }
            finally
            {
                // Any exception from the request or the parsing is swallowed here, so a failed
                // load just leaves the list unchanged.
                IsBusy = false;
            }
            
            BusyLoading = false;


        }

        async Task ExecuteSelectionNotification()
        {
            // The loading overlay is shown before the selection is checked, so it also appears
            // briefly when nothing is selected.
            loadingMessage = resmgr.GetString("Deleting", ci);
            UserDialogs.Instance.ShowLoading(loadingMessage, MaskType.Black);
            titleMessage = resmgr.GetString("Noti Delete", ci);
            try
            {
                // With no selection, nothing is sent and no reload follows. If
                // NotificationSelectedItems is null, the exception goes to the catch block below.
                if (NotificationSelectedItems.SelectedItems.Count() > 0)
                {
                    string _DeleteCardList = JsonConvert.SerializeObject(NotificationSelectedItems.SelectedItems);
                    var jsonRewards = new JObject();
                    // The selected Notifications objects are sent as a JSON array under "data".
                    jsonRewards.Add("data", JToken.Parse(_DeleteCardList));
                    string requestResult = await _DataClient.GetList("RetrieveNotificationData", "DeleteMultiNotificationData", jsonRewards, true, headers);
                    if (requestResult != "false" && !string.IsNullOrEmpty(requestResult))
                    {
                        JObject Verifyjrequestdata = JObject.Parse(requestResult);
                        JToken formToken = Verifyjrequestdata.GetValue("data");
                        // The server reply's "data" is "1" for success and "0" for failure. Any
                        // other value is shown to the user as the message text.
                        switch (formToken.ToString())
                        {
                            case "0":
                                message = resmgr.GetString("DeleteFail", ci);
                                T = App.alertDialogDangerConfig;

                                break;
                            case "1":
                                message = resmgr.GetString("DeleteSuccess", ci);
                                T = App.alertDialogSuccessConfig;
                                break;
                            default:
                                T = App.alertDialogDangerConfig;
                                message = formToken.ToString();
                                break;
                        }
                    }
                    else
                    {
                        T = App.alertDialogWarningConfig;
                        message = "Something Wrong";
                    }

                    // _IsSupportXF_Ios is checked first. Only the Material branch uses the style
                    // in T; both Acr branches show a plain alert.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || (Xamarin.Forms.Device.RuntimePlatform == Device.iOS && !App._IsSupportXF_Ios))
                    {
                        await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", T);
                    }
                    else
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }

                    // The reload is queued after the alert is dismissed, so the deleted rows
                    // disappear only once the user closes the dialog.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExecuteLoadItemCommand();
                    });

                }
            }
            catch (Exception)
            {
                // On any error the overlay is hidden and the list is reloaded, with no message
                // shown.
                UserDialogs.Instance.HideLoading();
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ExecuteLoadItemCommand();
                });
            }

            UserDialogs.Instance.HideLoading();


        }
    }
}
