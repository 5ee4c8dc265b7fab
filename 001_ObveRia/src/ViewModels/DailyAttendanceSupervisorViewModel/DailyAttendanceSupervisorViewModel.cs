/*
 * Loads the supervisor dashboard's attendance counts for the date in SelectDate and exposes each
 * count as a bindable number. LoadItemsCommand runs ExecuteLoadItemCommand, which shows a loading
 * dialog and calls either the teammate endpoint or the full-count endpoint, depending on
 * IsViewAsTeam. It then copies the counts from the reply's "data" object into the properties.
 * IsBusy stops a second call from running while one is in flight, and DisablePage is switched off
 * for the length of the load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Reflection;
using ObveRia.Models.Local;
using ObveRia.Services.DailyAttendanceSupervisorService;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using Telerik.XamarinForms.DataControls.ListView;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ObveRia.Resources;
using Xamarin.Essentials;
using ObveRia.ViewModels;
using OBVERIA.ViewModels;

namespace ObveRia.ViewModels.DailyAttendanceSupervisorViewModel
{
    public class DailyAttendanceSupervisorViewModel : BaseViewModel
    {
        IDailyAttendanceSupervisorService _DataClient = null;

        double step;
        double totalEmp;
        int interval;
        double earlyOutCount;
        double attendancePendingCount;
        double lateCount;
        double absentCount;
        double attendanceCount;
        double leaveCount;
        /// <summary>
        /// Request body for the count endpoints; callers set it to the chosen date before running
        /// the command.
        /// </summary>
        JObject selectDate = new JObject();
        double leaveFake;
        double offDayFake;
        double offCount;
        bool _IsViewAsTeam = true;
        bool busyLoading;

        public JObject SelectDate
        {
            get { return selectDate; }
            set
            {
                SetProperty(ref selectDate, value); 
            }
        }

        public double Step
        {
            get { return step; }
            set
            {
                SetProperty(ref step, value);
            }
        }

        public double TotalEmp
        {
            get { return totalEmp; }
            set
            {
                SetProperty(ref totalEmp, value);
            }
        }

        public int Interval
        {
            get { return interval; }
            set 
            { 
                SetProperty(ref interval, value);
            }
        }


        public double EarlyOutCount
        {
            get { return earlyOutCount; }
            set
            {
                SetProperty(ref earlyOutCount, value);
            }
        }


        public double AttendancePendingCount
        {
            get { return attendancePendingCount; }
            set
            {
                SetProperty(ref attendancePendingCount, value);
            }
        }

        public double LateCount
        {
            get { return lateCount; }
            set
            {
                SetProperty(ref lateCount, value);
            }
        }

        public double AbsentCount
        {
            get { return absentCount; }
            set
            {
                SetProperty(ref absentCount, value);
            }
        }

        public double AttendanceCount
        {
            get { return attendanceCount; }
            set
            {
                SetProperty(ref attendanceCount, value);
            }
        }



        public double LeaveCount
        {
            get { return leaveCount; }
            set
            {
                SetProperty(ref leaveCount, value);
            }
        }

        public double LeaveFake
        {
            get { return leaveFake; }
            set
            {
                SetProperty(ref leaveFake, value);
            }
        }


        public double OffDayFake
        {
            get { return offDayFake; }
            set
            {
                SetProperty(ref offDayFake, value);
            }

        }

        public double OffCount
        {
            get { return offCount; }
            set
            {
                SetProperty(ref offCount, value);
            }
        }


        public bool IsViewAsTeam
        {
            get { return _IsViewAsTeam; }
            set { SetProperty(ref _IsViewAsTeam, value); }
        }


        bool disablePage = true;
        public bool DisablePage
        {
            get { return disablePage; }
            set
            {
                SetProperty(ref disablePage, value);
            }
        }

        public ObservableCollection<DailyAttendanceSupervisor> DailyAttendanceSource { get; set; }
        public Command LoadItemsCommand { get; set; }
        public Command LoadDailyAttendanceList { get; set; }
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Typed dynamic, so the GetString call below is bound at run time.
        /// </summary>
        readonly dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the view model is created, so the loading text keeps that culture even if
        /// the app language changes later.
        /// </summary>
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        public DailyAttendanceSupervisor get_object;
        /// <summary>
        /// Holds the last parsed reply; get_object is its "data" part deserialized into a
        /// DailyAttendanceSupervisor.
        /// </summary>
        JObject dailyAtt = new JObject();
        string LoadingMessage = string.Empty;

        #region Constructor
        public DailyAttendanceSupervisorViewModel() : base()
        {
            _DataClient = DependencyService.Get<IDailyAttendanceSupervisorService>();
            LoadItemsCommand = new Command(async () =>
            {
                await ExecuteLoadItemCommand();
            });
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns at once when another load holds IsBusy. DisablePage is still switched off first,
        /// and the running load switches it back on in its finally.
        /// </summary>
        private async Task ExecuteLoadItemCommand()
        {
            DisablePage = false;
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, Acr.UserDialogs.MaskType.Black);
                
                Dictionary<string, string> _headers = new Dictionary<string, string>();
                // Every count request carries this menu header, and the dictionary is built fresh
                // on each call.
                _headers.Add("currentMenu", "Supervisor Dashboard");

                var back = "";
                if (IsViewAsTeam)
                {
                    back = await _DataClient.GetListShare("api", "SupervisorDashboardWeb", "GetAttendanceEmployeeCountByTeammate", SelectDate, true, _headers);
                }
                else
                {
                    back = await _DataClient.GetListShare("api", "SupervisorDashboardWeb", "GetAttendanceEmployeeCount", SelectDate, true, _headers);
                }
                // A reply of "false" or an empty reply leaves every count at its previous value.
                if (back != "false" && back != "")
                {
                    dailyAtt = JObject.Parse(back);
                    get_object = JsonConvert.DeserializeObject<DailyAttendanceSupervisor>(dailyAtt["data"].ToString());
                    // Step and TotalEmp both take the employee count, and Interval is fixed at 1.
                    Step = get_object.EmpCount;
                    Interval = 1;
                    TotalEmp = get_object.EmpCount;
                    AbsentCount = get_object.AbsentCount;
                    AttendanceCount = get_object.AttendanceCount;
                    LeaveCount = get_object.LeaveCount;
                    OffCount = get_object.OffCount;

                    // Cumulative sums in the order attendance, leave, off day. Example: with 10
                    // attendance, 3 leave and 2 off, LeaveFake is 13 and OffDayFake is 15.
                    LeaveFake = get_object.AttendanceCount + get_object.LeaveCount;
                    OffDayFake = get_object.AttendanceCount + get_object.LeaveCount + get_object.OffCount;

                    EarlyOutCount = get_object.EarlyOutCount;
                    LateCount = get_object.LateCount;
                    AttendancePendingCount = get_object.AttendancePendingCount;
                }


            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
            finally
            {
                // Runs after success, after failure and after an exception, so the busy flag, the
                // loading dialog and the page state are reset whichever way the try block exits.
                IsBusy = false;
                UserDialogs.Instance.HideLoading();
                DisablePage = true;
            }
        }
        #endregion
    }
}
