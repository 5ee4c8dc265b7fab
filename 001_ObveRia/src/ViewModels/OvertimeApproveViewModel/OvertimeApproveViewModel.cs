using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Extensions;
using ObveRia.Models.Local;
using ObveRia.Services.OvertimeApproveService;
using Xamarin.Forms;

namespace ObveRia.ViewModels.OvertimeApproveViewModel
{
    /// <summary>
    /// View model of the overtime approve list (frmOvertimeApprove): the
    /// page fills PostDataObject (FromDate, ToDate, Cur_Row, limitRow, showApproved, ...) and
    /// Headers, sets currentRow and SegStatus, and runs the commands. Each load posts to
    /// api/OTApprove/GetOTApproveList, as the other approve view models post to their own list.
    /// </summary>
    class OvertimeApproveViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        IOvertimeApproveService _DataClient;
        JObject postDataObject;
        Dictionary<string, string> headers;
        bool isLoadOnDemand;
        bool isFirstTimeFunction;
        string segStatus = "Pending";
        int _currentRow = 1;

        public ObservableCollection<OvertimeRequest> OvertimeApproveSource { get; set; }
        public JObject PostDataObject { get => postDataObject; set => SetProperty(ref postDataObject, value); }
        public Dictionary<string, string> Headers { get => headers; set => SetProperty(ref headers, value); }
        public bool IsLoadOnDemand { get => isLoadOnDemand; set => SetProperty(ref isLoadOnDemand, value); }
        public bool IsFirstTimeFunction { get => isFirstTimeFunction; set => SetProperty(ref isFirstTimeFunction, value); }
        public string SegStatus { get => segStatus; set => SetProperty(ref segStatus, value); }
        /// <summary>The page of the list to load next; 1 starts the list again.</summary>
        public int currentRow { get => _currentRow; set => SetProperty(ref _currentRow, value); }
        public bool isIncludeResignthisMonth { get; set; }
        /// <summary>The approver's note sent with each approval.</summary>
        public Entry _noteTxt { get; set; } = new Entry { Text = "" };

        /// <summary>Loads page currentRow; page 1 replaces the list, later pages are appended.</summary>
        public Command LoadItemsCommand { get; set; }
        /// <summary>Loads the list again from page 1 with the status in SegStatus.</summary>
        public Command LoadItemsCommandSegStatus { get; set; }

        public OvertimeApproveViewModel() : base()
        {
            _DataClient = DependencyService.Get<IOvertimeApproveService>();
            OvertimeApproveSource = new ObservableCollection<OvertimeRequest>();
            LoadItemsCommand = new Command(async () => await OvertimeApproveListLoad());
            LoadItemsCommandSegStatus = new Command(async () =>
            {
                currentRow = 1;
                await OvertimeApproveListLoad();
            });
        }

        public Task ClearData()
        {
            OvertimeApproveSource.Clear();
            currentRow = 1;
            IsLoadOnDemand = false;
            return Task.CompletedTask;
        }

        public async Task OvertimeApproveListLoad()
        {
            if (PostDataObject == null)
                return;
            IsBusy = true;
            try
            {
                PostDataObject["Cur_Row"] = currentRow;
                PostDataObject["Status"] = SegStatus;
                PostDataObject["isIncludeResignthisMonth"] = isIncludeResignthisMonth;
                string result = await _DataClient.GetListShare("api", "OTApprove", "GetOTApproveList", PostDataObject, true, Headers);
                // "false" is the HTTP helper's failure answer; the list is then left as it was.
                if (string.IsNullOrEmpty(result) || result == "false")
                    return;
                var rows = JsonConvert.DeserializeObject<List<OvertimeRequest>>(JObject.Parse(result)["data"].ToString());
                if (currentRow <= 1)
                    OvertimeApproveSource.Clear();
                OvertimeApproveSource.AddRange(rows);
                // A full page means there may be another one behind it.
                int limit = PostDataObject["limitRow"] != null ? (int)PostDataObject["limitRow"] : 0;
                IsLoadOnDemand = rows.Count > 0 && (limit == 0 || rows.Count >= limit);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
