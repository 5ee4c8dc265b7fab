/*
 * Loads one month's approved overtime entries from the attendance API, shows them in a bound
 * collection and sums their durations into an hours:minutes total. LoadItemsCommand runs
 * InitializeAsync, which uses IsBusy to refuse a load while one is still running. CustomDate picks
 * the month and falls back to the current month when it is null. Any exception is shown in an
 * alert, and IsBusy is reset in finally so the next load can start.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.OverTimeList;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia.ViewModels.OverTimeListViewModel
{
    public class OverTimeListViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved from DependencyService in the constructor; GetListShare posts the month request
        /// and returns the raw JSON text.
        /// </summary>
        private IOverTimeListService _OverTimeService;
        public ObservableCollection<OverTimeModel> OverTimeListModel { get; set; }
       
        public Command LoadItemsCommand { get; }
        private string _strTotalOvertimeDuration = "";

        public Task Initialization { get; private set; }
        public string StrTotalOvertimeDuration
        {
            get => _strTotalOvertimeDuration;
            set => SetProperty(ref _strTotalOvertimeDuration, value);
        }
        /// <summary>
        /// Holds the list from the latest response and is replaced on every successful load.
        /// </summary>
        public List<OverTimeModel> return_attsummary_object = new List<OverTimeModel>();
        private JObject ot_req_json;
        /// <summary>
        /// Must be set before LoadItemsCommand runs; null means the current month, and any other
        /// value is sent unchanged.
        /// </summary>
        public string CustomDate;
        public OverTimeListViewModel() : base(null)
        {
            _OverTimeService = DependencyService.Get<IOverTimeListService>();
            OverTimeListModel = new ObservableCollection<OverTimeModel>();
            LoadItemsCommand = new Command(async () => await InitializeAsync());
        }

        public async Task InitializeAsync()
        {
            // A second call made during a load returns at once, so repeated triggers cannot
            // interleave Clear and Add on the collection.
            if (IsBusy)
                return;
            try
            {
                IsBusy = true;


                var Headers = new Dictionary<string, string>();

                var PostDataObject = new JObject();

                if (CustomDate == null)
                {
                    // The invariant culture keeps the year-month digits independent of the device
                    // locale.
                    PostDataObject.Add("CustomDate", DateTime.Now.Date.ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    PostDataObject.Add("CustomDate", CustomDate);
                }
                
                var ret = await _OverTimeService.GetListShare("api", "myattendance", "GetOTApprovedListForDetail", PostDataObject,true, Headers);

                ot_req_json = JObject.Parse(ret);

                // The response must hold a "data" array; if the key is missing, ToString on null
                // throws and the message goes to the alert.
                return_attsummary_object = JsonConvert.DeserializeObject<List<OverTimeModel>>(ot_req_json["data"].ToString());

                OverTimeListModel.Clear();
                // duration2 starts at zero, so an empty month shows "0:00".
                TimeSpan duration = new TimeSpan();
                TimeSpan duration2 = new TimeSpan();

                if (return_attsummary_object.Count() != 0)
                {
                    foreach (OverTimeModel item in return_attsummary_object)
                    {
                        // The collection is cleared before this loop, so a second load
                        // replaces the existing rows.
                        OverTimeListModel.Add(item);
                        // DurationTime must parse as a TimeSpan such as "02:30". A bad value
                        // throws mid-loop, which keeps the rows already added and leaves the
                        // previous total.
                        duration = TimeSpan.Parse(item.DurationTime);
                        duration2 = duration2.Add(duration);
                    }
                } 
                // Days are folded into hours so totals past 24h stay whole, and minutes are
                // zero-padded; 1.02:05:00 shows as "26:05".
                StrTotalOvertimeDuration = Convert.ToString(duration2.Days * 24 + duration2.Hours) + ":" + duration2.Minutes.ToString("00");
            }
            catch (Exception e)
            {
                UserDialogs.Instance.Alert(e.Message);
            }
            finally
            {
                // Runs on success and on failure, so IsBusy never stays set.
                IsBusy = false;
            }
        }


    }


}
