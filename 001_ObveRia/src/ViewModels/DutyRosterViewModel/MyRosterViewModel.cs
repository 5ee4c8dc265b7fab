/*
 * Loads the signed-in user's duty roster from the duty roster service and turns it into a roster
 * list plus coloured calendar appointments for binding. The constructor creates both collections,
 * resolves the service and wires LoadmyrosterCommand to ExecuteLoadmyrosterlistCommand. That
 * method sends CurrentMonth, reads the response's "data" field and appends each entry. IsLoading,
 * Nodataicon and LblNoRecord carry the loading and no-shift state for the view.
 */
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services.DutyRosterService;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ObveRia.ViewModels.DutyRosterViewModel
{
    public class MyRosterViewModel : BaseViewModel
    {
        private IDutyRosterService DutyRosterService;
        /// <summary>
        /// Holds the most recently parsed response object between calls.
        /// </summary>
        private JObject myroster_json;
        private ObservableCollection<DutyRosterModel> _myrosterlist;
        private ObservableCollection<Appointment> _myappointlist;
        private bool nodataicon;

        public Command LoadmyrosterCommand { get; set; }
        public Command LoadAppointListCommand { get; set; }

        public ObservableCollection<DutyRosterModel> MyRosterList
        {
            get { return _myrosterlist; }
            set { SetProperty(ref _myrosterlist, value, nameof(MyRosterList)); }
        }

        public ObservableCollection<Appointment> MyAppointmentsList
        {
            get { return _myappointlist; }
            set { SetProperty(ref _myappointlist, value, nameof(MyAppointmentsList)); }
        }

        /// <summary>
        /// Backed by the public field _isLoading, which starts as true, so the view shows loading
        /// before the first load runs.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value, nameof(IsLoading)); }
        }

        /// <summary>
        /// Nodataicon and LblNoRecord are only changed when running on iOS.
        /// </summary>
        public bool Nodataicon
        {
            get { return nodataicon; }
            set { SetProperty(ref nodataicon, value, nameof(Nodataicon)); }
        }

        public string LblNoRecord
        {
            get { return lblNoRecord; }
            set { SetProperty(ref lblNoRecord, value, nameof(LblNoRecord)); }
        }

        /// <summary>
        /// Set once when the view model is built, as a full year-month-day date rather than just a
        /// month, and never refreshed afterwards.
        /// </summary>
        public string CurrentMonth = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Replaced on each successful load by the latest deserialized list.
        /// </summary>
        public List<DutyRosterModel> return_myroster_object = new List<DutyRosterModel>();
        public bool _isLoading = true;
        private string lblNoRecord = "";

        public MyRosterViewModel() : base(null)
        {
            MyRosterList = new ObservableCollection<DutyRosterModel>();
            MyAppointmentsList = new ObservableCollection<Appointment>();
            // The command runs the async load. Any exception ends in the method's own catch, so
            // none reaches the command.
            LoadmyrosterCommand = new Command(async () => await ExecuteLoadmyrosterlistCommand());
            DutyRosterService = DependencyService.Get<IDutyRosterService>();
        }

        public async Task ExecuteLoadmyrosterlistCommand()
        {
            // The resource manager and culture are looked up on every run so that the no-shift
            // text follows the language chosen at that time.
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            IsLoading = true;
            try
            {
                JObject request = new JObject();
                request.Add("CurrentMonth", CurrentMonth);
                // The request body is a JSON object whose only property is CurrentMonth. The reply
                // must parse as a JSON object with a "data" member, or the catch below is reached.
                string response = await DutyRosterService.GetListShare("api", "DutyRoster", "GetMyDutyRosterForMobile", request, true, null);
                myroster_json = JObject.Parse(response);
                string data = myroster_json["data"].ToString();
                // The data token is compared as text with the literal "false"; any other text is
                // deserialized as a roster list.
                if (data != "false")
                {
                    return_myroster_object = JsonConvert.DeserializeObject<List<DutyRosterModel>>(data);
                    if (return_myroster_object.Count == 0)
                    {
                        // An empty reply shows the no-shift message only if nothing has been
                        // loaded before, so earlier results stay visible.
                        if (MyRosterList.Count == 0)
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                Nodataicon = true;
                                LblNoRecord = resmgr.GetString("You have no Shift", ci);
                            }
                            MyRosterList.Clear();
                        }
                    }
                    else
                    {
                        // Entries are appended without clearing either collection first, so
                        // running the load again adds to what is already there.
                        foreach (DutyRosterModel roster in return_myroster_object)
                        {
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                Nodataicon = false;
                                LblNoRecord = "";
                            }
                            MyRosterList.Add(roster);
                            // One roster day can add several appointments for the same AttDate.
                            // For example, OnDuty = 1 with a ShiftName set adds a green entry and
                            // a shift-coloured one. Off days and holidays share the same blue.
                            if (roster.OffDay != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#338edd"), roster.AttDate, roster.AttDate));
                            }
                            if (roster.Holidays != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#338edd"), roster.AttDate, roster.AttDate));
                            }
                            if (roster.OnDuty != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#2ac949"), roster.AttDate, roster.AttDate));
                            }
                            if (roster.LeaveDay != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#ffbf00"), roster.AttDate, roster.AttDate));
                            }
                            if (roster.Travel != 0)
                            {
                                MyAppointmentsList.Add(new Appointment(Color.FromHex("#E7ED19"), roster.AttDate, roster.AttDate));
                            }
                            if (!string.IsNullOrEmpty(roster.ShiftName))
                            {
                                // ShiftColor comes from the server and is parsed as a hex colour
                                // string.
                                MyAppointmentsList.Add(new Appointment(Color.FromHex(roster.ShiftColor), roster.AttDate, roster.AttDate));
                            }
                        }
                    }
                }
                IsLoading = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Clearing the flag in finally ends the loading state after a failure as well as
                // after success.
                IsLoading = false;
            }
        }
    }
}
