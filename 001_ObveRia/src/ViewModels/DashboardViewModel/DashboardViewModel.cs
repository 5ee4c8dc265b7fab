/*
 * Builds the dashboard's attendance rule tiles. Each run of the command first fills
 * RuleListDataSource with eight fixed rows whose count is zero, then asks the dashboard service
 * for the current month's rule data and merges the returned rows into that list by RuleName.
 * IsBusy stops two runs from overlapping, and IsLoadOnDemandActice stays raised while a load is in
 * progress. Both flags are lowered whether the load succeeds or fails. Exceptions are passed to
 * GlobalFunctions.SendToAppCenter and are not rethrown.
 */
using ObveRia.Models.Local;
using ObveRia.Services.DashboardService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using Plugin.Media;
using ObveRia.Util;
using OBVERIA.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Acr.UserDialogs;
using VersionTracking = Xamarin.Essentials.VersionTracking;

namespace ObveRia.ViewModels.DashboardViewModel
{
    public class DashboardViewModel : BaseViewModel
    {
        private IDashboardService _DataClient;
        /// <summary>
        /// Starts true, so anything bound to IsLoadOnDemandActice shows as active before the first
        /// load finishes.
        /// </summary>
        bool _isLoadOnDemandActice = true;

        public bool IsLoadOnDemandActice
        {
            get => _isLoadOnDemandActice;
            set => SetProperty(ref _isLoadOnDemandActice, value);
        }
        public ObservableCollection<AttendanceData> _defaultDBValues;
        public ObservableCollection<AttendanceData> DefaultDBValues
        {
            get => _defaultDBValues;
            set => SetProperty(ref _defaultDBValues, value);
        }

        public Xamarin.Forms.Command LoadRuleListCommand { get; set; }
        public ObservableCollection<AttendanceData> RuleListDataSource { get; set; }


        public DashboardViewModel() : base()
        {
            RuleListDataSource = new ObservableCollection<AttendanceData>();
            DefaultDBValues = new ObservableCollection<AttendanceData>();
            // GlobalInstance asks DependencyService for its shared registered instance of the
            // service, not a new one.
            _DataClient = DependencyService.Get<IDashboardService>(DependencyFetchTarget.GlobalInstance);
            // The command just awaits ExecuteGetRuleList, which catches its own exceptions.
            LoadRuleListCommand = new Xamarin.Forms.Command(async () => await ExecuteGetRuleList());
        }

        public async Task ExecuteGetRuleList()
        {
            try
            {
                // Guard against re-entry: a second run while a load is in progress returns at once
                // and leaves the list and both flags untouched.
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;
                IsLoadOnDemandActice = true;
                // Each run starts again from the defaults, so a repeated load never duplicates
                // rows.
                RuleListDataSource.Clear();


                // These placeholder rows keep every tile visible with a count of 0 when the server
                // returns nothing or the call fails. Their RuleName values are the keys that
                // server rows are matched against below.
                RuleListDataSource.Add(new AttendanceData { RuleName = "Attendance", ShowName = "Attendance", ShowCount = 0, image = "attendance.png" });

                RuleListDataSource.Add(new AttendanceData { RuleName = "Absent", ShowName = "Absent", ShowCount = 0, image = "absentdashboard.png" });
                RuleListDataSource.Add(new AttendanceData { RuleName = "Leave", ShowName = "Leave", ShowCount = 0, image = "approvedleave.png" });
                RuleListDataSource.Add(new AttendanceData { RuleName = "Late", ShowName = "Late", ShowCount = 0, image = "latedashboard.png" });
                RuleListDataSource.Add(new AttendanceData { RuleName = "Early Out", ShowName = "Early Out", ShowCount = 0, image = "earlyout.png" });
                RuleListDataSource.Add(new AttendanceData { RuleName = "Off Day", ShowName = "Off Day", ShowCount = 0, image = "offday.png" });
                RuleListDataSource.Add(new AttendanceData { RuleName = "Overtime", ShowName = "Overtime", ShowCount = 0, image = "overtime.png" });
                RuleListDataSource.Add(new AttendanceData { RuleName = "Pending", ShowName = "Pending", ShowCount = 0, image = "pending.png" });




                JObject postDataObject = new JObject();
                postDataObject.Add("CurrentMonth", DateTime.Now);


                var str = await _DataClient.GetListShare("api", "myattendance", "GetAttendanceRules", postDataObject);
                // The literal string "false", an empty string and null all count as no data, and
                // the eight zero-count defaults stay as they are.
                if (str != "false" && str != "" && str != null)
                {
                    JObject resultJObject = JObject.Parse(str);
                    // If the response has no "data" member, the indexer yields null and ToString
                    // throws before any row is merged. The catch below then handles it, and the
                    // list still holds the defaults.
                    List<AttendanceData> data = JsonConvert.DeserializeObject<List<AttendanceData>>(resultJObject["data"].ToString());

                    foreach (AttendanceData item in data)
                    {
                        // A server row replaces the default row with the same RuleName; rows
                        // with no matching default are appended after the defaults.
                        AttendanceData existing = RuleListDataSource.FirstOrDefault(row => row.RuleName == item.RuleName);
                        if (existing != null)
                        {
                            // Replacing by index keeps the tile in its default position. For
                            // example, a server row with RuleName "Late" takes slot 3 in place of
                            // the placeholder.
                            RuleListDataSource[RuleListDataSource.IndexOf(existing)] = item;
                        }
                        else
                        {
                            RuleListDataSource.Add(item);
                        }
                    }
                }

                IsBusy = false;
                IsLoadOnDemandActice = false;
            }
            catch (Exception ex)
            {
                // This path mirrors the success path, so the guard at the top can admit the next
                // run after a failure.
                IsBusy = false;
                IsLoadOnDemandActice = false;
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
    }
}
