/*
 * Loads the logged-in employee's attendance summary for one month and exposes it as a Rules
 * collection plus per-category day counts. ExecuteAttendanceListCommand reads the stored login
 * data and posts its UserID with CurrentMonth, or the current month if none is set, to the shared
 * attendance API. It then copies the returned rules and counts into public fields. IsBusy blocks
 * overlapping runs, and the loading dialog is hidden on every return path.
 */
using System;
using ObveRia.Extensions;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Reflection;
using Xamarin.Forms;
using OBVERIA.ViewModels;
using ObveRia.Models;
using ObveRia.Util;
using System.Threading.Tasks;
using Plugin.Multilingual;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;

namespace ObveRia.ViewModels.AttendanceSummaryViewModel
{
    public class AttendanceSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the whole parsed response; objDashboardDetail keeps its data.objresponse part for
        /// consumers of this model.
        /// </summary>
        public JObject objDashboard = new JObject();
        public JObject mobileDashboard_jobject;
        public JToken objDashboardDetail;
        /// <summary>
        /// The counts are parsed one after another, so if a later parse fails, the earlier ones
        /// hold new values and the rest keep their previous values.
        /// </summary>
        public double dblAttendanceDays = 0;
        public double dblAbsentDays = 0;
        public double dblLeaveDays = 0;
        public double dblLateDays = 0;
        public double dblEarlyoutDays = 0;
        public double dblOffDays = 0;
        public double dblovertimeDays = 0;
        public double dblpendingDays = 0;
        /// <summary>
        /// When set, this is sent as is; the default it replaces uses the form yyyy-MM.
        /// </summary>
        public string CurrentMonth = null;
        public List<Rules> ret_rules = new List<Rules>();
        public ObservableCollection<Rules> _Rules = new ObservableCollection<Rules>();
        /// <summary>
        /// The setter raises the change notification itself, but refreshes Clear and refill the
        /// existing collection, so the setter is not needed for them.
        /// </summary>
        public ObservableCollection<Rules> Rules
        {

            get { return _Rules; }
            set
            {
                _Rules = value;
                OnPropertyChanged("Rules");

            }
        }

        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Strings are read from the assembly that contains TranslateExtension, in the culture held
        /// by ci.
        /// </summary>
        readonly dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string LoadingMessage = string.Empty;
        public AttendanceSummaryViewModel() : base(null)
        {
            LoadGetAttendanceListCommand = new Command(async () => await ExecuteAttendanceListCommand());
        }

        public Command LoadGetAttendanceListCommand { get; set; }
        /// <summary>
        /// A call made while another is running returns at once; the finally clears IsBusy so the
        /// next call can proceed.
        /// </summary>
        public async Task ExecuteAttendanceListCommand()
        {
            if (IsBusy) { return; }
            try
            {
                IsBusy = true;
                LoadingMessage = resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
                JObject pdata = new JObject();
                string sID = Util.GlobalFunctions.PreferencesGetLoginData();
                // Without stored login data there is no employee to query, so the loading dialog
                // is hidden and the splash page is pushed instead.
                if (string.IsNullOrEmpty(sID))
                {
                    UserDialogs.Instance.HideLoading();
                    await Navigation.PushModalAsync(new ObveRia.Pages.Splash.SplashPage());
                    return;
                }
                var userModel = JsonConvert.DeserializeObject<dynamic>(sID);

                // UserID is read dynamically, so login data without it throws, and the outer catch
                // hides the dialog.
                pdata.Add("EmployeeID", userModel.UserID.ToString());
                if (CurrentMonth != null)
                    pdata.Add("CurrentMonth", CurrentMonth);
                else
                    pdata.Add("CurrentMonth", DateTime.Now.Date.ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture));

                //website call
                var getToken = await ObveRia.Util.HttpGlobalFunction.HttpPostSharedApi("api", "myattendance", "GetAttendanceHistoryReportForDetail", pdata, true);
                if (getToken != null && getToken != "false")
                {
                    objDashboard = JObject.Parse(getToken);
                    objDashboardDetail = objDashboard["data"]["objresponse"];
                    // A missing Rule token throws here and is handled by the outer catch.
                    var rules = objDashboard["data"]["Rule"].ToString();
                    try
                    {
                        if (rules != null)
                        {
                            ret_rules = JsonConvert.DeserializeObject<List<Rules>>(rules.ToString());
                            // The collection is refilled in place, so bindings to Rules see the
                            // new rules without it being reassigned.
                            Rules.Clear();
                            Rules.AddRange(ret_rules);

                            // double.Parse uses the current culture, so decimal counts are read
                            // with that culture's separator.
                            dblAttendanceDays = double.Parse(objDashboard["data"]["AttendanceCount"].ToString());
                            dblAbsentDays = double.Parse(objDashboard["data"]["AbsentCount"].ToString());
                            dblLeaveDays = double.Parse(objDashboard["data"]["LeaveCount"].ToString());
                            dblLateDays = double.Parse(objDashboard["data"]["LateCount"].ToString());
                            dblEarlyoutDays = double.Parse(objDashboard["data"]["EarlyOutCount"].ToString());
                            dblOffDays = double.Parse(objDashboard["data"]["OffDayCount"].ToString());
                            dblovertimeDays = double.Parse(objDashboard["data"]["OverTimeCount"].ToString());
                            dblpendingDays = double.Parse(objDashboard["data"]["AttendancePendingCount"].ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();

                    }
                }
                // This also covers a null or "false" response, which updates nothing but must
                // still close the dialog.
                UserDialogs.Instance.HideLoading();
                return;
            }
            catch
            {
                UserDialogs.Instance.HideLoading();
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
