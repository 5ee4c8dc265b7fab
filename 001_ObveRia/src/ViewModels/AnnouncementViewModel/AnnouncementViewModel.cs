/*
 * Loads a list of announcements and exposes it to a bound view, along with a busy flag and a
 * no-records flag. Executing LoadItemsCommand calls ExecuteLoadItemCommand, which sends
 * Selected_Date and Headers to the service resolved in the constructor. It then reads the "data"
 * array from the JSON reply and refills AnnouncementListSource in place.
 */
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.Services.AnnouncementServvice;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia.ViewModels.AnnouncementViewModel
{
    public class AnnouncementViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        JObject att_req_json;
         /// <summary>
         /// Replaced by each successful parse, so it holds the most recent result list.
         /// </summary>
         public List<Announcement> ret_object= new List<Announcement>();

        /// <summary>
        /// Created once in the constructor, then cleared and refilled on each load, so bindings get
        /// change notifications instead of a new collection.
        /// </summary>
        private ObservableCollection<Announcement> _announcementListSource;
        public ObservableCollection<Announcement> AnnouncementListSource
        {
            get
            {
                return _announcementListSource;
            }
            set
            {
                SetProperty(ref _announcementListSource, value);
            }
        }

        /// <summary>
        /// Passed unchanged to every service call; stays empty unless something outside this class
        /// fills it.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string> { };

        /// <summary>
        /// Sent with every load; setting it does not start a load by itself.
        /// </summary>
        private JObject selected_date = new JObject();
        public JObject Selected_Date
        {
            get
            {
                return selected_date;
            }
            set
            {
                 SetProperty(ref selected_date, value);
            }
        }
        private bool lblNoRecordVisible;
        public bool LblNoRecordVisible
        {
            get
            {
                return lblNoRecordVisible;
            }
            set
            {
                SetProperty(ref lblNoRecordVisible, value);
            }
        }

		/// <summary>
		/// Starts as true so the busy state shows before the first load; it is reset to false after
		/// a load or an exception.
		/// </summary>
		private bool busyLoading = true;

		public bool BusyLoading
		{
			get
			{
				return busyLoading;
			}
			set
			{
				SetProperty(ref busyLoading, value);
			}
		}

		public Command LoadItemsCommand { get; set; }

		public AnnouncementViewModel()
        {
            AnnouncementListSource = new ObservableCollection<Announcement>();

            Data_Client = DependencyService.Get<IAnnouncementService>();

            // Nothing loads until this command is executed.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemCommand());

        }

      
        #region Service
        IAnnouncementService Data_Client;
         private async Task ExecuteLoadItemCommand()
        {
            try
            {
                LblNoRecordVisible = false;
                BusyLoading = true;
                string response = await Data_Client.GetListShare("api", "Announcement", "GetAnnouncement", Selected_Date, true, Headers);

                // The service can return the literal text "false", an empty string or null; each
                // counts as no data, clears the list and shows the no-records label.
                if (response != "false" && response != "" && response != null)
                {
                    att_req_json = JObject.Parse(response);
                    // For example, {"data":[]} gives an empty list, which shows the no-records
                    // label. A reply without "data" throws and goes to the catch block.
                    ret_object = JsonConvert.DeserializeObject<List<Announcement>>(att_req_json["data"].ToString());

                    AnnouncementListSource.Clear();
                    if (ret_object == null || ret_object.Count() <= 0)
                    {
                        LblNoRecordVisible = true;
                    }
                    else
                    {
                        LblNoRecordVisible = false;
                        AnnouncementListSource.Clear();
                        foreach (var obj in ret_object)
                        {
                            AnnouncementListSource.Add(obj);
                        }
                    }
                }
                else
                {
                    AnnouncementListSource.Clear();
                    LblNoRecordVisible = true;
                }
                BusyLoading = false;
            }
            catch (Exception ex)
            {
				BusyLoading = false;
            }
        }

        
        #endregion
    }
}
