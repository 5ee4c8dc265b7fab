/*
 * Loads one month of pending attendance entries into the bindable PendingListModel collection.
 * LoadItemsCommand runs InitializeAsync, which sends the month in CustomDate (or the current
 * month) to the pending-list service. It then deserializes the response's data array into
 * return_attsummary_object and appends each entry to the collection. IsBusy stops a second load
 * from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using ObveRia.Services.PendingListService;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.PendingListViewModel
{
    public class PendingListViewModel : BaseViewModel
    {
        public ObservableCollection<PendingListModel> PendingListModel { get; set; }
        private IPendingListService _PendingListService;
        public Command LoadItemsCommand { get; }

        /// <summary>
        /// When set, this is sent as-is; when null, the request uses the current month formatted as
        /// year-month with the invariant culture.
        /// </summary>
        public string CustomDate;
        JObject pending_req_json;
        JObject attsummarylist_json;
        public Task Initialization { get; private set; }
        public PendingListViewModel()
        {
            _PendingListService = DependencyService.Get<IPendingListService>();
            PendingListModel = new ObservableCollection<PendingListModel>();
            LoadItemsCommand = new Command(async () => await InitializeAsync());
        }
        public async Task InitializeAsync()
        {
            // IsBusy is cleared in finally, so a failure anywhere below still allows the next
            // load.
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;
                Dictionary<string, string> AccessHeaders = new Dictionary<string, string>();
                JObject reqstJson = new JObject();

                if (CustomDate == null)
                    reqstJson.Add("CustomDate", (DateTime.Now).ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture));
                else
                    reqstJson.Add("CustomDate", CustomDate);

                // AccessHeaders is passed empty on every call.
                string result = await _PendingListService.GetListShare("api", "myattendance", "GetAttendancePendingDetailList", reqstJson, true, AccessHeaders);

                pending_req_json = JObject.Parse(result);

                return_attsummary_object = JsonConvert.DeserializeObject<List<PendingListModel>>(pending_req_json["data"].ToString());

                // Entries are appended without clearing PendingListModel, so each successful run
                // adds its entries after those already there.
                if (return_attsummary_object.Count() != 0)
                {
                    foreach (var items in return_attsummary_object)
                    {
                        PendingListModel.Add(items);
                    }
                }

            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        public List<PendingListModel> return_attsummary_object = new List<PendingListModel>();
    }
}
