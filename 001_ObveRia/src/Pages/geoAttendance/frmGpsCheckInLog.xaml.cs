/*
 * Shows GPS check-in log entries for one date chosen in a date picker. Each time the page appears,
 * the picker is reset to today and the logs are fetched. Picking a new date fetches them again. A
 * fetch posts the date to the mobile API and binds the returned list to the list view.
 */
using System;
using System.Collections.Generic;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmGpsCheckInLog : ContentPage
    {
        /// <summary>
        /// Sent with every log request and filled once in the constructor.
        /// </summary>
        Dictionary<string, string> headers = new Dictionary<string, string>();
        List<GpsLog> lstLog = new List<GpsLog>();
        public frmGpsCheckInLog()
        {
            InitializeComponent();
            headers.Add("currentMenu", "Mobile CheckIn/Out");
            if (Device.RuntimePlatform == global::Xamarin.Forms.Device.iOS)
            {
                Icon = "list.png";
            }
        }

        public void Handle_ValueChanged(object o, int e)
        {
        }

        private void LoadGpsLogs()
        {
            // Runs on the main thread, so setting ItemsSource after the await updates the UI from
            // that thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    JObject a = new JObject();
                    a.Add("LogDate", dtpfilterLog.Date.ToString("yyyy-MM-dd"));
                    var s = await Util.HttpGlobalFunction.HttpPostMobileApi("GpsLocation", "RetrieveGPSLogs", a, true, headers);
                    if (s != "false" | s.Contains("ERROR_"))
                    {
                        var json = JObject.Parse(s);
                        // If the response has no "data" field, the lookup yields null and ToString
                        // throws; the catch below swallows it and leaves the list unchanged.
                        var d = JsonConvert.DeserializeObject<List<GpsLog>>(json["data"].ToString());
                        lstLog = d;
                        ListfrmGpsCheckInLog.ItemsSource = lstLog;
                    }
                }
                catch (Exception)
                { }
            });
        }
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Every time the page appears, the filter resets to today.
            dtpfilterLog.Date = DateTime.Now;
            LoadGpsLogs();
        }

        /// <summary>
        /// Reloads the logs for the newly picked date.
        /// </summary>
        void selectDate(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            dtpfilterLog.Date = dtpfilterLog.Date;
            LoadGpsLogs();
        }
    }
}
