/*
 * Refreshes the dashboard each time the page appears and builds its attendance-rule lists.
 * dashboard_Appearing uses isBusy to block re-entry, shows the supervisor and daily-task buttons
 * only when matching menu names exist, and then, on the main thread, asks the server to calculate
 * this month's attendance, loads history when a reply comes back, and rebuilds local notifications
 * from the saved list. GetAllRuleList fetches the logged-in user's attendance rules. It fills
 * RuleList with eight fixed summary entries followed by the server rules. GetRuleName then copies
 * into DashboardDatas only the server rules whose names differ from those eight.
 */
using ObveRia.Models.Local;
using ObveRia.Pages.Splash;
using ObveRia.Pages.VisitCheckInOut;
using ObveRia.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using System.Runtime.InteropServices;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using ObveRia.Services.LocalNotificationService;
using Plugin.LocalNotification;

namespace ObveRia.Pages.Dashboard;

public partial class DashboardPage
{
    public void dashboard_Appearing(object sender, EventArgs e)
    {
        // isBusy is cleared only at the end of the main-thread lambda below, so a second Appearing
        // while the request is still running returns here at once.
        if (isBusy == true) return;
        isBusy = true;
        App.DownloadedAttendanceList = "";
        Preferences.Get("DashboardCheckValue", "");
       
        try
        {
            bool foundSupervisorDashboard = false;
            bool foundTasksAssign = false;
            
            // The loop stops as soon as both menu names have been seen, because no later item can
            // change either flag.
            foreach (var item in  App.APPLICATION_MENU)
            {
                if (item.MenuName == "Supervisor Dashboard")
                {
                    foundSupervisorDashboard = true;
                }
                else if (item.MenuName == "Tasks Assign")
                {
                    foundTasksAssign = true;
                }
                
                if (foundSupervisorDashboard && foundTasksAssign)
                {
                    break;
                }
            }
            
            // With neither extra button shown, the monthly button takes the freed space by
            // expanding from the start.
            if (!foundSupervisorDashboard && !foundTasksAssign)
            {
                monthlyButton.HorizontalOptions = LayoutOptions.StartAndExpand;
            }
            
            if (foundSupervisorDashboard)
            {
                supervisorButton.IsVisible = true;
            }
            else
            {
                supervisorButton.IsVisible = false;
            }
            
            if (foundTasksAssign)
            {
                dailyTaskButton.IsVisible = true;
            }
            else
            {
                dailyTaskButton.IsVisible = false;
            }
                           
            
            // Returning from a camera check-in raises Appearing. That one time the flag is reset
            // instead of reloading the daily task view, so the next appearance reloads it
            // normally.
            if (isDailyTaskSelected)
            {
                if (!DailyTaskView.IsCheckInOutWithCamera)
                    DailyTaskView.OnAppearing();
                else
                    DailyTaskView.IsCheckInOutWithCamera = false;
            }
        }
        catch (Exception ex)
        {
            GlobalFunctions.SendToAppCenter(ex);
        }

        mobileDashboard_jobject = new JObject();
        
        Device.BeginInvokeOnMainThread(async () =>
        {
            try 
            {
                var width = Application.Current.MainPage.Width;
                var height = Application.Current.MainPage.Height;
                var ind = width / 3.4;
                // The attendance list is given half the page height, so a page 800 units tall
                // gives it 400.
                var ind1 = height / 2;
                stkDailyAttendanceList.HeightRequest = ind1;
                var swidth = stkDailyAttendanceList.Width;

                var headers = new Dictionary<string, string>();
                var paramsData = new JObject();
                // The month is sent as two-digit month then four-digit year, unlike the year-first
                // format that GetAllRuleList sends.
                paramsData.Add("currentMonth", DateTime.Now.Date.ToString("MM-yyyy"));
                var forCheckCalculateAttendanceApi = await HttpGlobalFunction.HttpPostSharedApi
                    ("api",
                        "myattendance", 
                        "CalculateAttendanceDataForEmp", 
                        paramsData,
                        true,
                        headers);
                // Any non-null reply, including an empty string, triggers the history load.
                if (forCheckCalculateAttendanceApi != null)
                {
                    GetAttendanceHistory();  
                }
                // Notification rescheduling runs on a background thread but is awaited, so isBusy
                // is cleared only after it finishes.
                await Task.Run(() =>
                {
                        ILocalNotificationService LocalNotificationService = DependencyService.Get<ILocalNotificationService>();
                        string list = Preferences.Get("NotificationList", "");
                        if (!string.IsNullOrEmpty(list))
                        {
                            List<AlarmModel> ListAlarm = JsonConvert.DeserializeObject<List<AlarmModel>>(list);
                            // On Android each alarm gets its own id in steps of 100: three alarms
                            // get 100, 200 and 300. Other platforms pass 0 for every alarm.
                            int NotifyID = 0;
                            if (DeviceInfo.Platform == DevicePlatform.Android)
                            {
                                // Existing notifications are deleted first so the saved list fully
                                // replaces them.
                                LocalNotificationService.DeleteNotification();
                                foreach (var row in ListAlarm)
                                {
                                    NotifyID += 100;
                                    LocalNotificationService.SendNotification(row, NotifyID);
                                }
                                // The alarm intents are saved only on Android, after all
                                // notifications are sent.
                                LocalNotificationService.SaveAlarmIntentGlobal();
                            }
                            else
                            {
                                
                                LocalNotificationService.DeleteNotification();
                                foreach (var row in ListAlarm)
                                {
                                    LocalNotificationService.SendNotification(row, NotifyID);
                                }
                            }
                        }
                        else
                        {
                            // With no saved list, any scheduled notifications are simply removed.
                            LocalNotificationService.DeleteNotification();
                        }
                });
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
                // The flag is reset on failure as well, so a failed refresh does not block later
                // appearances.
                isBusy = false;
            }
            isBusy = false;
            return;
        });
    }



    /// <summary>
    /// async void: callers cannot await it, so every exception is caught and reported here.
    /// </summary>
    private async void GetAllRuleList()
    {
        try
        {
            var ruleParamValue = new JObject();

            var getMeUserInfo = GlobalFunctions.PreferencesGetLoginData();
            // Without stored login data, the splash page is shown modally and no request is made.
            if (string.IsNullOrEmpty(getMeUserInfo))
            {
                await Navigation.PushModalAsync(new SplashPage());
                return;
            }

            dynamic dymMeData = JsonConvert.DeserializeObject<dynamic>(getMeUserInfo);
            ruleParamValue.Add("EmployeeID", dymMeData.UserID.ToString());
            // Uses invariant culture so the year-first month format does not depend on device
            // locale.
            ruleParamValue.Add("CurrentMonth", DateTime.Now.Date.ToString("yyyy-MM", System.Globalization.CultureInfo.InvariantCulture));

            var ret_rules = await HttpGlobalFunction.HttpPostSharedApi("api", "myattendance", "GetAttendanceRules", ruleParamValue, true, null);

            // A reply of "false", an empty string or null is treated as failure and leaves
            // RuleList unchanged.
            if (ret_rules != "false" && ret_rules != "" && ret_rules != null)
            {
                var obj = JObject.Parse(ret_rules);
                // The rules are read from the reply's "data" property as a list.
                ret_rulesList = JsonConvert.DeserializeObject<List<AttendanceData>>(obj["data"].ToString());
                

                // RuleList is cleared first, so calling this again rebuilds the list instead of
                // duplicating entries.
                RuleList.Clear();


                // Each summary count comes from the matching day-count field as it stands when
                // this runs.
                RuleList.Add(new AttendanceData { RuleName = "Attendance", ShowName = "Attendance", ShowCount = dblAttendanceDays, image = "attendance.png" });
                RuleList.Add(new AttendanceData { RuleName = "Absent", ShowName = "Absent", ShowCount = dblAbsentDays, image = "absentdashboard.png" });
                RuleList.Add(new AttendanceData { RuleName = "Leave", ShowName = "Leave", ShowCount = dblLeaveDays, image = "approvedleave.png" });
                RuleList.Add(new AttendanceData { RuleName = "Late", ShowName = "Late", ShowCount = dblLateDays, image = "latedashboard.png" });
                RuleList.Add(new AttendanceData { RuleName = "Early Out", ShowName = "Early Out", ShowCount = dblEarlyoutDays, image = "earlyout.png" });
                RuleList.Add(new AttendanceData { RuleName = "Off Day", ShowName = "Off Day", ShowCount = dblOffDays, image = "offday.png" });
                RuleList.Add(new AttendanceData { RuleName = "Overtime", ShowName = "Overtime", ShowCount = dblovertimeDays, image = "overtime.png" });
                RuleList.Add(new AttendanceData { RuleName = "Pending", ShowName = "Pending", ShowCount = dblpendingDays, image = "pending.png" });
                // Server rules follow the eight fixed entries. If the server returns "Late" and
                // "Night Shift", RuleList ends with ten items.
                RuleList.AddRange(ret_rulesList);

                GetRuleName(ret_rulesList);
            }
        }
        catch (Exception eve)
        {
            GlobalFunctions.SendToAppCenter(eve);
        }
    }

    /// <summary>
    /// Adds to DashboardDatas without clearing it; only rules outside the eight fixed names are
    /// added.
    /// </summary>
    private void GetRuleName(List<AttendanceData> ret_rulesList)
    {
        try
        {
            for (int i = 0; i < ret_rulesList.Count; i++)
            {
                // The names are compared exactly, including case. In the example above, only
                // "Night Shift" passes this check.
                if (ret_rulesList[i].RuleName != "Attendance" && ret_rulesList[i].RuleName != "Absent" && ret_rulesList[i].RuleName != "Leave" && ret_rulesList[i].RuleName != "Late" && ret_rulesList[i].RuleName != "Early Out" && ret_rulesList[i].RuleName != "Off Day" && ret_rulesList[i].RuleName != "Overtime" && ret_rulesList[i].RuleName != "Pending")
                {
                    DashboardDatas.Add(ret_rulesList[i]);
                }
            }
        }
        catch (Exception ex)
        {
            GlobalFunctions.SendToAppCenter(ex);
        }
    }
}
