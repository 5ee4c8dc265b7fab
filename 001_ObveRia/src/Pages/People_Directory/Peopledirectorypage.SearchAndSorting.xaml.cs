/*
 * Drives the people directory screen: it copies the filter choices stored on App into the page's
 * view model and asks the view model to load employees. Appearing, the sort toggle, the sort popup
 * and a search each reset currentRow to 0 and set newlist before calling LoadPeopleDirectory. The
 * list's load-on-demand event instead clears newlist and calls the view model command directly.
 * Search text changes and the five search-field toggles share one throttleCts, so each of them
 * restarts a single 1500 ms wait, and only the last action in that window reaches PerformSearch.
 * Tapping a phone number sets fromPhCall, which makes the next OnAppearing skip its reload.
 */
using ObveRia.ViewModels;
using ObveRia.ViewModels.PeopleDirectoryViewModel;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.Pages.People_Directory
{
    public partial class Peopledirectorypage : ContentPage
    {
        /// <summary>
        /// Disables the notification image while the shell navigates to the "notification" route,
        /// which blocks further taps during the await. It is re-enabled both after navigation and
        /// in the catch, so a failed navigation does not leave the icon dead.
        /// </summary>
        private async void Noti_Tabbed(object sender, System.EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                notiImg.IsEnabled = true;
            }
        }
        /// <summary>
        /// Reloads the list from its first row each time the page appears, except for the one
        /// appearance that follows a phone-number tap.
        /// </summary>
        protected override void OnAppearing()
        {
            // fromPhCall is set in onPhoneCallTap before the dialer opens. When the page shows
            // again after the call, this branch only clears the flag, so the list and scroll state
            // are kept. It also skips base.OnAppearing in that case.
            if (!fromPhCall)
            {
                PeopledirectoryViewModel.newlist = true;
                PeopledirectoryViewModel.currentRow = 0;
                base.OnAppearing();
                LoadPeopleDirectory();
            }
            else
                fromPhCall = false;
        }

        /// <summary>
        /// Fired by the list when it wants more rows. newlist is cleared here, while every
        /// fresh-load path sets it true and resets currentRow. The view model is called directly
        /// rather than through LoadPeopleDirectory, so the filter strings are not rebuilt.
        /// </summary>
        private void ListView_LoadOnDemand(object sender, EventArgs e)
        {
            PeopledirectoryViewModel.newlist = false;
            // When the view model's IsLoadOnDemand flag is false, the event does nothing beyond
            // clearing newlist.
            if (PeopledirectoryViewModel.IsLoadOnDemand == true)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                   await PeopledirectoryViewModel.ExecuteLoadPeopleDirectoryCommand();
                });
            }
        }
        /// <summary>
        /// Posts the whole load to the main thread because it updates notiCount and other UI state.
        /// Any exception inside, including one from the view model command, is caught and dropped,
        /// so a failed load leaves the list as it was.
        /// </summary>
        private void LoadPeopleDirectory()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Shows the notification badge only when App._NOTI_DATA["data"] has entries.
                    // It deserializes that token into a list of Notifications and displays the
                    // list's count; an empty token hides the badge.
                    if ((App._NOTI_DATA["data"]).Count() > 0)
                {
                    objNotification = JsonConvert.DeserializeObject<System.Collections.Generic.List<Models.Local.Notifications>>(App._NOTI_DATA["data"].ToString());
                    notiCount.Text = Convert.ToString(objNotification.Count);
                    notiCount.IsVisible = true;
                }
                else
                    notiCount.IsVisible = false;
                LoadStatus = false;
                // Each filter set below joins the ids of its selected entries into a
                // comma-separated string on the view model. For example, with an empty company
                // field and companies 3 and 7 selected, the first pass sets "3" and the second
                // appends ",7", giving "3,7". The append is made onto whatever value the field
                // already holds.
                if (App.Companies.Count != 0)
                {
                    foreach (var company in App.Companies)
                    {
                        if (company.isCompanySelected)
                        {
                            if (PeopledirectoryViewModel.company.Length == 0)
                                PeopledirectoryViewModel.company = company.companyid.ToString();
                            else
                                PeopledirectoryViewModel.company = PeopledirectoryViewModel.company + "," + company.companyid.ToString();
                        }
                    }
                }
                if (App.Departments.Count != 0)
                {
                    foreach (var department in App.Departments)
                    {
                        if (department.isDepartmentSelected)
                        {
                            if (PeopledirectoryViewModel.department.Length == 0)
                                PeopledirectoryViewModel.department = department.departmentid.ToString();
                            else
                                PeopledirectoryViewModel.department = PeopledirectoryViewModel.department + "," + department.departmentid.ToString();
                        }
                    }
                }
                if (App.Designations.Count != 0)
                {
                    foreach (var designation in App.Designations)
                    {
                        if (designation.isDesignationSelected)
                        {
                            if (PeopledirectoryViewModel.designation.Length == 0)
                                PeopledirectoryViewModel.designation = designation.designationid.ToString();
                            else
                                PeopledirectoryViewModel.designation = PeopledirectoryViewModel.designation + "," + designation.designationid.ToString();
                        }
                    }
                }
                if (App.Locations.Count != 0)
                {
                    foreach (var location in App.Locations)
                    {
                        if (location.isLocationSelected)
                        {
                            if (PeopledirectoryViewModel.location.Length == 0)
                                PeopledirectoryViewModel.location = location.locationid.ToString();
                            else
                                PeopledirectoryViewModel.location = PeopledirectoryViewModel.location + "," + location.locationid.ToString();
                        }
                    }
                }
                if (App.Shifts.Count != 0)
                {
                    foreach (var shift in App.Shifts)
                    {
                        if (shift.isShiftSelected)
                        {
                            if (PeopledirectoryViewModel.shift.Length == 0)
                                PeopledirectoryViewModel.shift = shift.shiftid.ToString();
                            else
                                PeopledirectoryViewModel.shift = PeopledirectoryViewModel.shift + "," + shift.shiftid.ToString();
                        }
                    }
                }

                // The date ranges, gender, status switches and service-month values are copied
                // from App as they stand, with no checks, so the view model always receives the
                // latest values kept on App.
                PeopledirectoryViewModel.fromdoe = App.fromdoe;
                PeopledirectoryViewModel.todoe = App.todoe;
                PeopledirectoryViewModel.fromdor = App.fromdor;
                PeopledirectoryViewModel.todor = App.todor;

                PeopledirectoryViewModel.gender = App.gender;
                PeopledirectoryViewModel.includeresign = App.includeresign;
                PeopledirectoryViewModel.includeactive = App.includeactive;
                PeopledirectoryViewModel.includeinactive = App.includeinactive;
                PeopledirectoryViewModel.includeresignthismonth = App.includeresignthismonth;

                PeopledirectoryViewModel.serviceMstatus = App.serviceMstatus;
                PeopledirectoryViewModel.serviceMonth = App.serviceMonth;
                // Awaited inside the main-thread callback, so the catch above also covers errors
                // the view model raises while loading.
                await PeopledirectoryViewModel.ExecuteLoadPeopleDirectoryCommand();
                }
                catch (Exception ex)
                {

                }
            });
        }
        /// <summary>
        /// Toggles sort order on each tap. When sortassending is true, orderby becomes "dsc" and
        /// the flag flips to false; otherwise orderby becomes "asc" and the flag becomes true. Both
        /// branches restart from row 0 as a new list before reloading.
        /// </summary>
        private void sorting(object sender, EventArgs e)
        {
            PeopledirectoryViewModel.newlist = true;
            PeopledirectoryViewModel.currentRow = 0;
            if (sortassending)
            {
                PeopledirectoryViewModel.orderby = "dsc";
                LoadPeopleDirectory();
                sortassending = false;
                return;
            }
            else
            {
                PeopledirectoryViewModel.orderby = "asc";
                sortassending = true;
                LoadPeopleDirectory();
            }
        }
        /// <summary>
        /// Opens the sorting popup and waits for its "OrderBy" message. The culture is read before
        /// the popup is pushed, so the label text uses the culture that was current when the button
        /// was tapped.
        /// </summary>
        private async void PeopleDirectorySorting(object sender, EventArgs e)
        {
            CultureInfo ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
            await PopupNavigation.Instance.PushAsync(new PeopleDirectorySortingPopUpPage());
            // Unsubscribing first keeps a single handler on this page. Without it, each time the
            // popup opens another subscription would be added, and one message would trigger
            // several reloads.
            MessagingCenter.Unsubscribe<Pages.People_Directory.PeopleDirectorySortingPopUpPage, dynamic>(this, "OrderBy");
            MessagingCenter.Subscribe<Pages.People_Directory.PeopleDirectorySortingPopUpPage, dynamic>(this, "OrderBy", (objSender, arg) =>
            {
                // The popup sends a dynamic object with sortby, orderby and sort members. sortby
                // is stored on the view model and also used as a resource key for the localized
                // text of peopledirectory_sorting.
                string sortby = arg.sortby;
                PeopledirectoryViewModel.orderby = arg.orderby;
                PeopledirectoryViewModel.sortby = arg.sortby;
                PeopledirectoryViewModel.sortassending = arg.sort;
                PeopledirectoryViewModel.newlist = true;
                PeopledirectoryViewModel.currentRow = 0;
                peopledirectory_sorting.Text = resmgr.GetString(sortby, ci);
                LoadPeopleDirectory();
            });
        }
        /// <summary>
        /// Opens the phone dialer with the number bound as the tap's command parameter.
        /// </summary>
        private void onPhoneCallTap(object sender, EventArgs e)
        {
            try
            {
                fromPhCall = true;
                // fromPhCall is set before the dialer is opened, so the page's next appearance
                // does not reload the list. If Parameter is null, ToString throws, and the outer
                // catch handles it.
                var value = ((TappedEventArgs)e).Parameter.ToString();
                try
                {
                    PhoneDialer.Open(value);
                }
                catch (ArgumentNullException anEx)
                {
                    // Number was null or white space
                }
                catch (FeatureNotSupportedException ex)
                {
                    // Phone Dialer is not supported on this device.
                }
                catch (Exception ex)
                {
                    // Other error has occurred.
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Stores the new search text on the view model at once and marks the next load as a fresh
        /// list from row 0. The visible effect is then throttled.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            PeopledirectoryViewModel.searchvalue = e.NewTextValue;
            PeopledirectoryViewModel.currentRow = 0;
            PeopledirectoryViewModel.newlist = true;
            // An empty search box hides the filter bar and drops focus, and it does not call
            // PerformSearch.
            if (e.NewTextValue.Length == 0)
            {
                // Swaps a new token source into throttleCts and cancels the old one, which cancels
                // any delay still pending from an earlier keystroke or toggle. The continuation
                // runs only if its own delay finishes, and it runs on the UI context. Example:
                // typing at 0 ms and again at 400 ms cancels the first wait, so the action runs
                // once, at about 1900 ms.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        searchbarfilter.IsVisible = false;
                        searchbar.Unfocus();
                        // This calls ContentPage's OnAppearing, not this class's override, so
                        // clearing the search does not start a reload here.
                        base.OnAppearing();
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

            }
            else
            {
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        // The current rows are removed before the search runs, so results from the
                        // previous query are not shown under the new one.
                        PeopledirectoryViewModel.employeeList.Clear();
                        searchbarfilter.IsVisible = true;
                        PerformSearch();
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Runs only when the stored search text is non-empty. It turns the five toggle flags into
        /// the searchwith field list and then starts a fresh load.
        /// </summary>
        private async void PerformSearch()
        {
            if (PeopledirectoryViewModel.searchvalue.Length > 0)
            {
                // searchwith is rebuilt from empty on every call, so the toggles alone decide its
                // value. The fields are added in a fixed order; for example, with employee name
                // and NRC selected, the result is "employeename,nrc". With no toggles on,
                // searchwith stays empty.
                PeopledirectoryViewModel.searchwith = "";
                if (employeenameselect)
                {
                    if (PeopledirectoryViewModel.searchwith.Length == 0)
                        PeopledirectoryViewModel.searchwith = "employeename";
                    else
                        PeopledirectoryViewModel.searchwith = PeopledirectoryViewModel.searchwith + ",employeename";
                }
                if (enrollnumberselect)
                {
                    if (PeopledirectoryViewModel.searchwith.Length == 0)
                        PeopledirectoryViewModel.searchwith = "enrollnumber";
                    else
                        PeopledirectoryViewModel.searchwith = PeopledirectoryViewModel.searchwith + ",enrollnumber";
                }
                if (employeecodeselect)
                {
                    if (PeopledirectoryViewModel.searchwith.Length == 0)
                        PeopledirectoryViewModel.searchwith = "employeecode";
                    else
                        PeopledirectoryViewModel.searchwith = PeopledirectoryViewModel.searchwith + ",employeecode";
                }
                if (nrcselect)
                {
                    if (PeopledirectoryViewModel.searchwith.Length == 0)
                        PeopledirectoryViewModel.searchwith = "nrc";
                    else
                        PeopledirectoryViewModel.searchwith = PeopledirectoryViewModel.searchwith + ",nrc";
                }
                if (phoenumberselect)
                {
                    if (PeopledirectoryViewModel.searchwith.Length == 0)
                        PeopledirectoryViewModel.searchwith = "phonenumber";
                    else
                        PeopledirectoryViewModel.searchwith = PeopledirectoryViewModel.searchwith + ",phonenumber";
                }
                // A search always starts a new list at row 0, even when it is reached from a
                // toggle click, so paging never carries over between queries.
                PeopledirectoryViewModel.currentRow = 0;
                PeopledirectoryViewModel.newlist = true;
                LoadPeopleDirectory();
                searchbar.Unfocus();
            }
        }

        private void SearchBar_Focused(object sender, FocusEventArgs e)
        {

        }
        private void SearchBar_Unfocused()
        {

        }

        /// <summary>
        /// Flips the employee-name search toggle and switches its colors between the selected and
        /// primary resource colors. It then restarts the shared throttle, so the search reruns 1500
        /// ms after the last click or keystroke.
        /// </summary>
        private void Employeename_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!employeenameselect)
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
                // Uses the same throttleCts as the search bar. A toggle click therefore cancels a
                // pending text search, and the reverse is also true, so only the final state is
                // searched.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        PerformSearch();

                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same toggle-and-throttle pattern as Employeename_Clicked, for the enroll-number field.
        /// </summary>
        private void EnrollNumber_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!enrollnumberselect)
                {
                    enrollnumber.BackgroundColor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    enrollnumber.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    enrollnumberselect = true;
                }
                else
                {
                    enrollnumber.BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    enrollnumber.TextColor = (Color)Application.Current.Resources["PrimaryButtonTextColor"];
                    enrollnumberselect = false;
                }
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        PerformSearch();

                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same toggle-and-throttle pattern for the employee-code field. When it is deselected, the
        /// text color comes from a literal hex value rather than a resource.
        /// </summary>
        private void EmployeeCode_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!employeecodeselect)
                {
                    employeecode.BackgroundColor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    employeecode.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    employeecodeselect = true;
                }
                else
                {
                    employeecode.BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    employeecode.TextColor = Color.FromHex("#919AA3");
                    employeecodeselect = false;
                }
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        PerformSearch();
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same toggle-and-throttle pattern for the nrc field. PerformSearch rebuilds searchwith
        /// from the flags, so nrcselect alone decides whether "nrc" is sent.
        /// </summary>
        private void NRC_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!nrcselect)
                {
                    nrc.BackgroundColor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    nrc.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    nrcselect = true;
                }
                else
                {
                    nrc.BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    nrc.TextColor = Color.FromHex("#919AA3");
                    nrcselect = false;
                    PeopledirectoryViewModel.searchwith.Replace("nrc", "");
                }
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        PerformSearch();
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same toggle-and-throttle pattern for the phone-number field. As with nrc, the
        /// phoenumberselect flag controls whether "phonenumber" appears after PerformSearch
        /// rebuilds searchwith.
        /// </summary>
        private void PhoneNumber_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!phoenumberselect)
                {
                    PhoneNumber.BackgroundColor = (Color)Application.Current.Resources["SelectButtonBackgroundColor"];
                    PhoneNumber.TextColor = (Color)Application.Current.Resources["SelectButtonTextColor"];
                    phoenumberselect = true;
                }
                else
                {
                    PhoneNumber.BackgroundColor = (Color)Application.Current.Resources["PrimaryButtonBackgroundColor"];
                    PhoneNumber.TextColor = Color.FromHex("#919AA3");
                    phoenumberselect = false;
                    PeopledirectoryViewModel.searchwith.Replace("phonenumber", "");
                }
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();
                Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(delegate
                    {
                        PerformSearch();
                    }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Opens the detail page for the tapped employee. A null item is ignored, and errors during
        /// navigation are caught and dropped.
        /// </summary>
        async void PeopleDirectory_ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            try
            {
                var item = (Models.Local.PeopleDirectory)e.Item;
                if (item != null)
                {
                    await (Navigation).PushAsync(new PeopleDirectoryDetailpage(item));
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
