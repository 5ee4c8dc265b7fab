/*
 * Drives the dashboard's rule checklist from a JSON list of rule names saved in Preferences under
 * "checkedList", where an empty saved value means every rule is selected. CheckCheckedList
 * rebuilds the shown dashboard items and rule cards from that list, ticks the matching rows of the
 * rule list and sizes the items list. RuleList_CheckedChanged keeps the in-memory CheckList in
 * step as rows are ticked or unticked. ListView_LoadOnDemand reapplies the saved ticks after more
 * rules load. CheckList, Rules and the view model's collections are shared by these handlers,
 * which also open a detail page for a tapped item and warn of password expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.Extensions;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Pages.Reports;
using ObveRia.Pages.Reports.DashboardDetail;
using ObveRia.Util;
using ObveRia.ViewModels.DashboardViewModel;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using Newtonsoft.Json;


namespace ObveRia.Pages.Dashboard
{
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Rebuilds DefaultDBValues and Rules from scratch on each call, so calling it again
        /// replaces the previous selection instead of appending to it.
        /// </summary>
        private void CheckCheckedList()
        {
            try
            {
                var CheckedList = Preferences.Get("checkedList", "");
                dashboardViewModel.DefaultDBValues.Clear();
                Rules.Clear();
                // An empty saved string selects everything: all dashboard items, all rules and
                // every rule-list row ticked.
                if (CheckedList == "")
                {
                    dashboardViewModel.DefaultDBValues.AddRange(DashboardDatas);
                    Rules.AddRange(allRules);

                    foreach (var d in dashboardViewModel.RuleListDataSource)
                    {
                        d.IsChecked = true;
                    }
                }
                else
                {
                    // Every row is unticked first, so only names found in the saved list end up
                    // ticked.
                    foreach (var d in dashboardViewModel.RuleListDataSource)
                    {
                        d.IsChecked = false;
                    }

                    CheckList = JsonConvert.DeserializeObject<List<string>>(CheckedList);
                    // Sorting by name makes items and rule cards appear in name order rather than
                    // in the order the names were saved. CheckList now refers to this sorted list,
                    // so later checkbox toggles edit it.
                    CheckList = CheckList.OrderBy(x => x).ToList();
                    for (int i = 0; i < CheckList.Count; i++)
                    {
                        // Each saved name is matched three ways: dashboard items by RuleName,
                        // rules by FormulaName and rule-list rows by RuleName. Only the first
                        // match is used, and a name with no match is skipped. A name saved twice
                        // would add the same item and rule twice.
                        var someClass = DashboardDatas.Where(x => x.RuleName == CheckList[i]).FirstOrDefault();
                        if (someClass != null)
                        {
                            dashboardViewModel.DefaultDBValues.Add(someClass);
                        }

                        var rules = allRules.Where(x => x.FormulaName == CheckList[i]).FirstOrDefault();
                        if (rules != null)
                        {
                            Rules.Add(rules);
                        }

                        var listrules = dashboardViewModel.RuleListDataSource.Where(x => x.RuleName == CheckList[i]).FirstOrDefault();
                        if (listrules != null)
                        {
                            listrules.IsChecked = true;
                        }
                    }
                }

                ItemsListView.ItemsSource = dashboardViewModel.DefaultDBValues;
                rulecollection.ItemsSource = Rules;

                // Height grows in steps of 100 for every two items and stops at 555. For example,
                // 5 items gives 455, 7 or more give 555, and 0 items collapse the list to height
                // 0.
                var count = dashboardViewModel.DefaultDBValues.Count;
                if (count == 0)
                {
                    ItemsListView.HeightRequest = 0;
                }
                else if (count <= 2)
                {
                    ItemsListView.HeightRequest = 255;
                }
                else if (count <= 4)
                {
                    ItemsListView.HeightRequest = 355;
                }
                else if (count <= 6)
                {
                    ItemsListView.HeightRequest = 455;
                }
                else
                {
                    ItemsListView.HeightRequest = 555;
                }
            }
            catch (Exception ex)
            {
                // Failures are only reported to App Center, so the collections keep whatever state
                // they reached before the exception.
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        /// <summary>
        /// Warns only when the remaining-days count is positive. For example, 3 days gives "Your
        /// login password will be expired in 3 Day(s)." The iOS flag is checked first. The Material
        /// dialog is used when the general flag is set or when running on iOS with the iOS flag
        /// off; otherwise the page's own DisplayAlert is used.
        /// </summary>
        private async void CheckPasswordExpired()
        {
            if (App._PasswordExpireDays > 0)
            {
                string title = "Password Expire";
                string message = string.Format("Your login password will be expired in {0} Day(s).", App._PasswordExpireDays);

                #region --Ios--
                if (App._IsSupportXF_Ios == true)
                {
                    await UserDialogs.Instance.AlertAsync(message: message, title: title, okText: "OK");
                }
                #endregion
                else if (App._IsSupportXF == true || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                {
                    await MaterialDialog.Instance.AlertAsync(message, title, "Ok", App.alertDialogWarningConfig);
                }
                else
                {
                    await this.DisplayAlert(title, message, "OK");
                }
            }
        }

        /// <summary>
        /// Handles a rule-list checkbox toggle by updating only the in-memory CheckList; nothing
        /// here writes "checkedList".
        /// </summary>
        private void RuleList_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
                var checkbox = (CheckBox)sender;
                AttendanceData dataobj = checkbox.BindingContext as AttendanceData;
                // The row's data is written to the "CheckOut" preference on every toggle, before
                // the null check, so a row without AttendanceData stores a serialized null.
                Preferences.Set("CheckOut", JsonConvert.SerializeObject(dataobj));

                if (dataobj != null)
                {
                    if (dataobj.IsChecked)
                    {
                        var index = CheckList.FindIndex(x => x == dataobj.RuleName);

                        // The name is added only if it is not already present, so repeated checked
                        // events do not create duplicates.
                        if (index == -1)
                        {
                            CheckList.Add(dataobj.RuleName);
                        }
                    }
                    else
                    {
                        // List.Remove drops only the first matching name and does nothing if the
                        // name is absent.
                        CheckList.Remove(dataobj.RuleName);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }

        }

        /// <summary>
        /// Hides the popup by clearing its IsOpen flag.
        /// </summary>
        private void ClosePopup(object sender, EventArgs e)
        {
            try
            {
                popup.IsOpen = false;
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        /// <summary>
        /// The tap's command parameter is expected to be the row's AttendanceData. Its ShowName is
        /// compared with eight fixed labels, and an unmatched label does nothing. A missing
        /// parameter throws on the ShowName access and is reported by the catch block.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var tappedEvent = e as TappedEventArgs;
                AttendanceData tapdata = new AttendanceData();
                tapdata = tappedEvent.Parameter as AttendanceData;
                if (tapdata.ShowName == "Attendance")
                {
                    // Each branch opens the report page for its label, passing a lowercase key and
                    // the shared objDashboardDetail. It then subscribes to "Object" messages from
                    // frmDetailTab so that objDetailTab holds the latest JObject sent. The
                    // subscription is made only after the push completes.
                    await Navigation.PushAsync(new frmAttendance("attendance", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Absent")
                {
                    await Navigation.PushAsync(new frmAbsent("absent", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Leave")
                {
                    await Navigation.PushAsync(new frmLeave("leave", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Late")
                {
                    await Navigation.PushAsync(new frmLate("late", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Early Out")
                {
                    await Navigation.PushAsync(new frmEarlyout("earlyout", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Off Day")
                {
                    await Navigation.PushAsync(new frmOffDay("offday", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Overtime")
                {
                    await Navigation.PushAsync(new frmOverTime("overtime", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
                if (tapdata.ShowName == "Pending")
                {
                    await Navigation.PushAsync(new frmPending("pending", objDashboardDetail));
                    MessagingCenter.Subscribe<frmDetailTab, JObject>(this, "Object", (objSender, arg) =>
                    {
                        objDetailTab = arg;
                    });
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }

        /// <summary>
        /// Runs only while the view model reports load-on-demand as active. After the next batch of
        /// rules loads, it reapplies the saved ticks to the whole list, including rows loaded
        /// earlier.
        /// </summary>
        private async void ListView_LoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                if (dashboardViewModel.IsLoadOnDemandActice)
                {
                    try
                    {
                        await dashboardViewModel.ExecuteGetRuleList();

                        var CheckedList = Preferences.Get("checkedList", "");
                        // Same rule as CheckCheckedList: an empty saved value ticks every row, and
                        // otherwise only the saved names are ticked.
                        if (CheckedList == "")
                        {
                            foreach (var d in dashboardViewModel.RuleListDataSource)
                            {
                                d.IsChecked = true;
                            }
                        }
                        else
                        {
                            foreach (var d in dashboardViewModel.RuleListDataSource)
                            {
                                d.IsChecked = false;
                            }

                            // CheckList is replaced by the saved list without sorting. Toggles
                            // made since the last load that were not written to "checkedList" are
                            // therefore lost from memory.
                            CheckList = JsonConvert.DeserializeObject<List<string>>(CheckedList);
                            for (int i = 0; i < CheckList.Count; i++)
                            {
                                var someClass = dashboardViewModel.RuleListDataSource.Where(x => x.RuleName == CheckList[i]).FirstOrDefault();
                                if (someClass != null)
                                {
                                    someClass.IsChecked = true;
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // This inner catch keeps a failed load or parse from skipping the
                        // ItemsSource assignment below, so the list still shows whatever rules are
                        // present.
                        GlobalFunctions.SendToAppCenter(ex);
                    }
                    // The source is reassigned after ticks are applied, so the list shows the
                    // updated checked states.
                    ruleList.ItemsSource = dashboardViewModel.RuleListDataSource;
                }
            }
            catch (Exception ex)
            {
                GlobalFunctions.SendToAppCenter(ex);
            }
        }
    }
}
