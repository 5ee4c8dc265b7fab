/*
 * Fetches a supervisor's attendance log entries from the "File" service and turns their
 * coordinates into usable map points. Callers fill PostDataObject with the request body and then
 * call ExecuteActualInOutCommand. That method replaces DailyLogList with the parsed "data" array,
 * removes entries that lack a latitude or longitude, and rewrites the remaining dash-separated
 * coordinate text into decimal form. On any exception it restores the earlier list and shows the
 * exception message in an alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using ObveRia.Services.DailyAttendanceDetailService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.DailyAttendanceDetailViewModel
{
    class DailyAttendanceDetailViewModel : BaseViewModel
    {
        public string checkBoxStatus = "All";
        IDailyAttendanceDetailService _DailyAttendanceDetailService = null;
        public ObservableCollection<DailyAttendanceMap> DailyLogList;

        JObject postDataObject;
        public JObject PostDataObject
        {
            get { return postDataObject; }
            set { SetProperty(ref postDataObject, value); }
        }
        public DailyAttendanceDetailViewModel() : base()
        {
            _DailyAttendanceDetailService = DependencyService.Get<IDailyAttendanceDetailService>();
            PostDataObject = new JObject();
            DailyLogList = new ObservableCollection<DailyAttendanceMap>();
        }
        public async Task ExecuteActualInOutCommand()
        {
            // A failure partway through parsing or rewriting puts this reference back, so the
            // caller keeps the last good list.
            var previous = DailyLogList;
            try
            {
                var back = await _DailyAttendanceDetailService.GetList("File", "GetAttLogBySupervisor", PostDataObject, true);
                // An empty reply, or the text "False", counts as no data and leaves DailyLogList
                // unchanged.
                if (!string.IsNullOrEmpty(back) && back != "False")
                {
                    JObject att_req_json = JObject.Parse(back);
                    DailyLogList = JsonConvert.DeserializeObject<ObservableCollection<DailyAttendanceMap>>(att_req_json["data"].ToString());

                    for (int i = 0; i < DailyLogList.Count; i++)
                    {
                        var old = DailyLogList[i];

                        if (string.IsNullOrEmpty(old.lattitude) || string.IsNullOrEmpty(old.longitude))
                        {
                            DailyLogList.RemoveAt(i);
                            // RemoveAt shifts the next entry into index i, so stepping back makes
                            // the loop check that entry instead of skipping it.
                            i--;
                        }
                        else
                        {
                            string getLati = old.lattitude;
                            string[] substrings = getLati.Split('-');
                            // Example: "3-1415" splits into "3" and "1415" and becomes "3.1415".
                            // Text with no dash has no second part, which throws and lands in the
                            // catch below.
                            old.lattitude = substrings[0] + "." + substrings[1];
                            string getLongi = old.longitude;
                            string[] substrings2 = getLongi.Split('-');
                            old.longitude = substrings2[0] + "." + substrings2[1];
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                DailyLogList = previous;
                Acr.UserDialogs.UserDialogs.Instance.Alert(ex.Message);
            }
        }
    }
}
