/*
 * Builds a supervisor's monthly approval dashboard from a single server call that returns counts
 * for every request type. The rows are split into three bound collections: overtime, leave and
 * attendance. A category with no rows gets one zero-filled row, so each list shows something after
 * a successful load. IsBusy keeps loads from overlapping, and a localized loading dialog stays up
 * until the call ends. SelectDate is sent as the request body, so it must hold the chosen period
 * before LoadItemsCommand runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services.MonthlyApprovalSupervisorService;
using OBVERIA.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Forms;

namespace ObveRia.ViewModels.MonthlyApproval
{
    public class monthlyApprovalViewModel : BaseViewModel
    {
        #region Model
        /// <summary>
        /// Reads localized strings from the ObveRia.Resources.AppResources resources in the
        /// assembly that holds TranslateExtension.
        /// </summary>
        private readonly System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// The culture is captured once when the view model is created, so later language changes
        /// do not affect the loading text of this instance.
        /// </summary>
        private readonly System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        #endregion


        #region Variable

        private string LoadingMessage = string.Empty;
        /// <summary>
        /// Holds the last parsed server reply; only its data array is used.
        /// </summary>
        JObject objSupervisorDashboard = new JObject();
        const string ResourceId = "ObveRia.Resources.AppResources";
        JObject _selectDate = new JObject();
        #endregion

        #region Datasource
        private ObservableCollection<SupervisorDashboard> _overtimeSource;

        public ObservableCollection<SupervisorDashboard> OvertimeSource
        {
            get { return _overtimeSource; }
            set
            {
                SetProperty(ref _overtimeSource, value);
            }
        }

        private ObservableCollection<SupervisorDashboard> _attendanceSource;

        public ObservableCollection<SupervisorDashboard> AttendanceSource
        {
            get { return _attendanceSource; }
            set
            {
                SetProperty(ref _attendanceSource, value);
            }
        }

        private ObservableCollection<SupervisorDashboard> _leaveSource;

        public ObservableCollection<SupervisorDashboard> LeaveSource
        {
            get { return _leaveSource; }
            set
            {
                SetProperty(ref _leaveSource, value);
            }
        }
        #endregion

        #region public property

        public JObject SelectDate
        {
            get { return _selectDate; }
            set
            {
                SetProperty(ref _selectDate, value);
            }
        }
        #endregion

        #region command
        public Command LoadItemsCommand { get; set; }
        #endregion

        #region Constructor
        public monthlyApprovalViewModel() :base()
        {
            OvertimeSource = new ObservableCollection<SupervisorDashboard>();
            LeaveSource = new ObservableCollection<SupervisorDashboard>();
            AttendanceSource = new ObservableCollection<SupervisorDashboard>();
            _DataClient = DependencyService.Get<IMonthlyApprovalSupervisorService>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemCommand());

        }
        #endregion

        #region Function
        /// <summary>
        /// This field is static, so the last dashboard rows are shared by every instance of this
        /// view model.
        /// </summary>
        static List<SupervisorDashboard> Supervisor = new List<SupervisorDashboard>();
        private IMonthlyApprovalSupervisorService _DataClient;
        /// <summary>
        /// Fetches dashboard counts for SelectDate and refills the three collections in place, so
        /// bindings keep the same collection objects.
        /// </summary>
        async Task ExecuteLoadItemCommand()
        {

            // A second tap while a load is running returns at once instead of sending another
            // request.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                this.LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);

                // Sent to the service along with the menu name it reports for this request.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                    {
                      { "currentMenu", "Supervisor Dashboard" },
                    };
                string ret = await _DataClient.GetList("SupervisorDashboard", "GetAttendanceListForSupervisor", SelectDate, true, parameters);
                // A literal "false" reply leaves the three collections with their previous
                // contents.
                if (ret != "false")
                { 

                    // The collections are cleared before parsing, so a reply that fails to parse
                    // or deserialize leaves them empty.
                    OvertimeSource.Clear();
                    LeaveSource.Clear();
                    AttendanceSource.Clear();
                    objSupervisorDashboard = JObject.Parse(ret);
                    Supervisor = JsonConvert.DeserializeObject<List<SupervisorDashboard>>(objSupervisorDashboard["data"].ToString());

                    if (Supervisor.Count() >= 0)
                    {

                        // Type is compared in lower case, so "Overtime" and "OVERTIME" both match;
                        // a row whose Type is null throws, and the catch block ends the load.
                        var ovtDash = Supervisor.Where(o => o.Type.ToLower() == "overtime").ToList();
                        if (ovtDash.Count() > 0)
                        {
                            foreach (var _soclient in ovtDash)
                            {
                                OvertimeSource.Add(_soclient);
                            }
                        }
                        else
                        {
                            // The placeholder keeps the overtime list from being empty. For
                            // example, if the reply holds only leave rows, overtime gets one row
                            // with Total 0 and Pending 0.
                            ObservableCollection<SupervisorDashboard> reports = new ObservableCollection<SupervisorDashboard>();
                            reports.Add(new SupervisorDashboard
                            {
                                Total = 0,
                                Pending = 0,
                                Approved = 0,
                                Rejected = 0,
                                Type = "overtime",
                                AppRej = 0,
                                AppRejPen = 0,

                            });

                            foreach (var _soclient in reports)
                            {
                                OvertimeSource.Add(_soclient);
                            }
                        }

                        // Matches the leave rows the same way, with a zero-filled "leave"
                        // placeholder when there are none.
                        var leaveDash = Supervisor.Where(o => o.Type.ToLower() == "leave").ToList();
                        if (leaveDash.Count() > 0)
                        {
                            foreach (var _soclient in leaveDash)
                            {
                                LeaveSource.Add(_soclient);
                            }
                        }
                        else
                        {
                            ObservableCollection<SupervisorDashboard> reports = new ObservableCollection<SupervisorDashboard>();
                            reports.Add(new SupervisorDashboard
                            {
                                Total = 0,
                                Pending = 0,
                                Approved = 0,
                                Rejected = 0,
                                Type = "leave",
                                AppRej = 0,
                                AppRejPen = 0,

                            });

                            foreach (var _soclient in reports)
                            {
                                LeaveSource.Add(_soclient);
                            }
                        }

                        // Matches the attendance rows the same way, with a zero-filled
                        // "attendance" placeholder when there are none.
                        var attendanceDash = Supervisor.Where(o => o.Type.ToLower() == "attendance").ToList();
                        if (attendanceDash.Count() > 0)
                        {
                            foreach (var _soclient in attendanceDash)
                            {
                                AttendanceSource.Add(_soclient);
                            }

                        }
                        else
                        {

                            ObservableCollection<SupervisorDashboard> reports = new ObservableCollection<SupervisorDashboard>();
                            reports.Add(new SupervisorDashboard
                            {
                                Total = 0,
                                Pending = 0,
                                Approved = 0,
                                Rejected = 0,
                                Type = "attendance",
                                AppRej = 0,
                                AppRejPen = 0,

                            });

                            foreach (var _soclient in reports)
                            {
                                AttendanceSource.Add(_soclient);
                            }
                        }
                    }

                }

            }
            catch (Exception)
            {
                // The dialog is hidden here as well as in finally, so errors are swallowed with no
                // message to the user.
                UserDialogs.Instance.HideLoading();

                return;
            }
            finally
            {
                // IsBusy is reset on every path so the next load can run.
                IsBusy = false;
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion
    }
}
