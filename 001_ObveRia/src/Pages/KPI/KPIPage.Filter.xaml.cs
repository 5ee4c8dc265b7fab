/*
 * Runs the KPI filter drawer. Its handlers collect an employee or assignment search mode, the
 * chosen departments and a start and end date. Click_Done packs these into an anonymous object for
 * LoadKPIWebViewSearch, which turns them into a query string on the KPI web page's address. The
 * handlers share page fields such as startdateselect, enddateselect, resetStatus, department and
 * throttleCts, so call order matters: the date handlers set the flags that decide whether dates
 * reach the query, and Click_Reset sets resetStatus before moving a picker so the DateSelected
 * event it raises is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveRia.Extensions;
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;
using ObveRia.Models.Local;
using static XF.Material.Forms.UI.Dialogs.MaterialDialog;
using XF.Material.Forms.UI.Dialogs;
using Xamarin.Essentials;

namespace ObveRia.Pages.KPI
{
    public partial class KPIPage : ContentPage
    {
        /// <summary>
        /// The filter is dynamic, so its members are bound at run time. An object without employee,
        /// assignment, department, startdt or enddt throws inside the try, and the catch swallows
        /// it. The department reset and the ExecuteFilters call after the try still run, even when
        /// the try fails.
        /// </summary>
        public async void LoadKPIWebViewSearch(dynamic filter)
        {
            try
            {
                employee = filter.employee;
                assignment = filter.assignment;
                department = filter.department;
                // Dates go into the query only after at least one picker has set its flag. When
                // neither has, both values stay null and appear as empty parameters.
                if (startdateselect == false && enddateselect == false)
                {
                    startDate = null;
                    endDate = null;
                } else
                {
                    // An unpicked date is still DateTime.MinValue, the value Click_Reset sets with
                    // new DateTime(). For example, if only a start date was picked, enddt is
                    // MinValue, so endDate becomes today in yyyy-MM-dd form.
                    startDate = filter.startdt != DateTime.MinValue ? filter.startdt.ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd");
                    endDate = filter.enddt != DateTime.MinValue ? filter.enddt.ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd");
                }

                // Null search values become empty strings before escaping. A department list such
                // as "Sales,HR" is sent as "Sales%2CHR", because EscapeDataString also encodes the
                // comma.
                string parameter = "?employee=" + Uri.EscapeDataString(employee ?? "") + "&assignment=" + Uri.EscapeDataString(assignment ?? "") + "&department=" + Uri.EscapeDataString(department ?? "") + "&startDate=" + startDate + "&endDate=" + endDate;
                // Values are percent-encoded above, so a name like "Jane Doe" becomes "Jane%20Doe".
                // Any whitespace left in the query is escaped the same way.
                parameter = Regex.Replace(parameter, @"\s", "%20");
                // The stored server address picks the matching web host. Any address not listed,
                // including the empty default, falls back to the first host.
                string getApiUrl = Preferences.Get("CSharpServerURL", "");
                string weburl = "https://app.hr-portal.example/";
                if (getApiUrl == "https://api.hr-portal.example/v2_2api/")
                {
                    weburl = "https://app.hr-portal.example/";
                }
                else if (getApiUrl == "https://api.hr-cloud.example/v2_2api/")
                {
                    weburl = "https://www.hr-cloud.example/";
                }
                else if (getApiUrl == "https://liteapi.hr-portal.example/")
                {
                    weburl = "https://lite.hr-portal.example/";
                }
                else if (getApiUrl == "https://payroll-api.bank-client.example/")
                {
                    weburl = "https://payroll.bank-client.example/";
                }
                else if (getApiUrl == "https://api.partner-host.example/")
                {
                    weburl = "https://web.partner-host.example/";
                }
                else if (getApiUrl == "https://apitest.hr-portal.example/v2_1api/")
                {
                    weburl = "https://test.hr-portal.example/";
                }
                else
                {
                    weburl = "https://app.hr-portal.example/";
                }
                // Keeps the chosen host in _allowOrigin, so other page code that reads it sees the
                // host the web view was pointed at.
                _allowOrigin = weburl;
                // The filters go after the "#/kpi-assignment-list" fragment, so the web page reads
                // them from its route rather than sending them to the server.
                kpiWebview.Source = weburl + customer_url + "#/kpi-assignment-list" + parameter;

                await kpiWebview.EvaluateJavaScriptAsync(parameter);
                kpiWebview.Reload();
            }
            catch { }
            // Clears the department state so the next Click_Done builds the comma list from ""
            // again, instead of appending to the last one.
            App.Departments.Clear();
            department = "";
            await kpiviewmodel.ExecuteFilters();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Opening the drawer also hides the end-date picker. startdateselected_Focused
                // shows it faintly again later.
                Drawer.IsOpen = true;
                enddateselected.Opacity = 0;
            }
            catch { }
        }

        /// <summary>
        /// The toggle changes isDepartmentSelected on the objects copied from App.Departments, and
        /// Click_Done reads the flags from App.Departments. This relies on both lists holding the
        /// same Department instances. Setting SelectedItem to null at the end lets the same row be
        /// tapped again. If that raises another SelectionChanged with an empty selection, index 0
        /// throws and the catch absorbs it.
        /// </summary>
        private void DepartmentTapped(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Department dept = (Department)e.CurrentSelection[0];
                tmpdepartment.Clear();
                App.Departments.ToList().ForEach(tmpdepartment.Add);
                foreach (Department item in tmpdepartment)
                {
                    // Matches by name, so every entry with the tapped name is toggled together.
                    if (item.departmentname == dept.departmentname)
                    {
                        if (item.isDepartmentSelected == false)
                        {
                            item.isDepartmentSelected = true;
                        }
                        else
                        {
                            item.isDepartmentSelected = false;
                        }
                    }
                }
                // Refills the view model's list from the copy, so the displayed rows show the new
                // selection state.
                kpiviewmodel.Departments.Clear();
                kpiviewmodel.Departments.AddRange(tmpdepartment);
                ((CollectionView)sender).SelectedItem = null;
            }
            catch { }
        }

        private void Start_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                // When Click_Reset moved the picker, this event is not a user choice. The flag is
                // used up here and the date is ignored.
                if (resetStatus == false)
                {
                    startdt = e.NewDate;
                    // Stores the date as text in the current culture's default format. Click_Done
                    // parses it back with Convert.ToDateTime under the same culture.
                    startdate.Text = startdt.Date.ToString();
                    startdate.FontSize = 12;
                    startdateselect = true;
                } else
                {
                    resetStatus = false;
                }
            }
            catch { }
        }
        private void startdateselected_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // The label still shows defaultDate when the picker closed without DateSelected
                // firing, which happens when the user accepts the date already shown. In that case
                // the picker's current date is taken as the chosen one.
                if (defaultDate == startdate.Text)
                {
                    startdt = startdateselected.Date;
                    startdate.Text = startdt.Date.ToString();
                    startdate.FontSize = 12;
                    startdateselect = true;
                }
            }
            catch { }
        }

        private void End_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                // Picking an end date makes sure the start picker is usable again.
                startdateselected.IsEnabled = true;
                if (resetStatus == false)
                {
                    enddt = e.NewDate;
                    enddate.Text = enddt.Date.ToString();
                    enddate.FontSize = 12;
                    enddateselect = true;
                } else
                {
                    resetStatus = false;
                }
            }
            catch { }
        }
        private void enddateselected_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (defaultDate == enddate.Text)
                {
                    enddt = enddateselected.Date;
                    enddate.Text = enddt.Date.ToString();
                    enddate.FontSize = 12;
                    enddateselect = true;
                }
            }
            catch { }
        }

        void Click_Done(object sender, EventArgs e)
        {
            try
            {
                // Joins the selected department names with commas. For example, Sales then HR
                // gives "Sales,HR". The department field must not be null here; Click_Reset and
                // LoadKPIWebViewSearch leave it at "".
                foreach (Department dept in App.Departments)
                {
                    if (dept.isDepartmentSelected == true)
                    {
                        if (department.Length == 0)
                        {
                            department = dept.departmentname.ToString();
                        } else
                        {
                            department = department + ',' + dept.departmentname.ToString();
                        }
                    }
                }
                // Both toggles read the same searchvalue. If both are on, the text is sent as
                // employee and as assignment.
                if (employeenameselect == true)
                {
                    employee = searchvalue;
                }
                else
                {
                    employee = null;
                }
                if (assignmentnameselect == true)
                {
                    assignment = searchvalue;
                }
                else
                {
                    assignment = null;
                }
                if (startdateselect == true)
                {
                    // Reads the date back from the label text, not from the picker.
                    startdt = Convert.ToDateTime(startdate.Text);
                }
                if (enddateselect == true)
                {
                    enddt = Convert.ToDateTime(enddate.Text);
                }
                filters = new { employee = employee, assignment = assignment, department = department, startdt = startdt, enddt = enddt };
                // This call is not awaited. It runs up to its first await, and the drawer then
                // closes and the web view reloads before the rest of it finishes.
                LoadKPIWebViewSearch(filters);
                Drawer.IsOpen = false;
                departmentExpandar.IsExpanded = false;
                DateStartandEnd.IsExpanded = false;
                kpiWebview.Reload();
            }
            catch { }
        }

        private async void Click_Reset(object sender, EventArgs e)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Reseting Filters...", MaskType.None);
                startdate.FontSize = 15;
                enddate.FontSize = 15;
                startdt = new DateTime();
                // The flag is set only when the date actually changes. Setting the same date
                // raises no DateSelected, and a flag left set would swallow the user's next real
                // pick.
                if (startdateselected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    startdateselected.Date = DateTime.Now;
                }
                // Puts the placeholder text back. Picked dates are shown at font size 12, and this
                // restores size 15.
                startdate.Text = "M/Y";
                enddt = new DateTime();
                if (enddateselected.Date != DateTime.Now.Date)
                {
                    resetStatus = true;
                    enddateselected.Date = DateTime.Now;
                }
                enddate.Text = "M/Y";
                enddate.TextColor = Color.FromHex("#8B8B8B");
                App.Departments.Clear();
                department = "";
                App.fromdoe = new DateTime();
                App.todoe = new DateTime();
                startdateselect = false;
                enddateselect = false;
                // Reloads the filter data before the spinner is hidden, so the loading dialog
                // covers that await.
                await kpiviewmodel.ExecuteFilters();
                UserDialogs.Instance.HideLoading();
                enddateselected.IsEnabled = false;
                Drawer.IsOpen = false;
                departmentExpandar.IsExpanded = false;
                departmentExpandarios.IsExpanded = false;
                DateStartandEnd.IsExpanded = false;
                // Loads the web view with no filter parameters.
                LoadKPIWebView();
            }
            catch (Exception)
            {
                // Hides the spinner on failure, so an exception cannot leave the loading dialog
                // open.
                UserDialogs.Instance.HideLoading();
                return;
            }

        }

        private void assignname_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (assignmentnameselect == false)
                {
                    assignname.BackgroundColor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    assignname.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    assignmentnameselect = true;
                }
                else
                {
                    assignname.BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    assignname.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                    assignmentnameselect = false;
                }
                // Swaps in a new token source and cancels the old one, which drops any search
                // still waiting from an earlier toggle. Both toggle buttons share throttleCts, so
                // toggles less than 1.5 s apart lead to a single search.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                // throttleCts is read after the swap, so the delay uses the new token.
                // OnlyOnRanToCompletion skips the search when the delay was cancelled. The current
                // synchronization context runs PerformSearch on the UI thread.
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                        .ContinueWith(t =>
                        {
                            PerformSearch(searchvalue);
                        },
                        CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch { }
        }

        private void Employeename_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (employeenameselect == false)
                {
                    employeename.BackgroundColor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    employeename.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    employeenameselect = true;
                }
                else
                {
                    employeename.BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    employeename.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                    employeenameselect = false;
                }
                // Uses the same debounce as assignname_Clicked and shares its token source.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                        .ContinueWith(t =>
                        {
                            PerformSearch(searchvalue);
                        },
                        CancellationToken.None,
                        TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch { }
        }

        private void startdateselected_Focused(object sender, FocusEventArgs e)
        {
            Color color = Color.FromHex("#000000");
            // The end picker is disabled after a reset and stays unusable until the start picker
            // gets focus.
            enddateselected.IsEnabled = true;
            if (App.isDarkMode)
            {
                enddate.TextColor = Color.FromHex("#FFFFFF");
            }
            // Makes the end picker faintly visible. TapGestureRecognizer_Tapped hides it again
            // with opacity 0 when the drawer opens.
            enddateselected.Opacity = 0.1;
        }
    }
}
