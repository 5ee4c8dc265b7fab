/*
 * Shows a team duty roster under a Telerik calendar that switches between a tall month view and a
 * short week view, plus an autocomplete for finding employees. Each picked date reloads either the
 * first page of the team roster for that date, or, when one employee's detail panel is open, that
 * employee's monthly roster, which is reloaded only when the month changes and then scrolled to
 * the picked day. Tapping a search result swaps the team list for the employee detail, and tapping
 * the token's image swaps back. The handlers share currentlySelectedDate, the view-mode flags and
 * the view model's lists, which are cleared before each reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.ViewModels.DutyRosterViewModel;
using FFImageLoading.Svg.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Globalization;
using System.Resources;
using System.Reflection;
using Plugin.Multilingual;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmTeamRosterContentView : ContentView
    {
        /// <summary>
        /// The same instance is the BindingContext, so the XAML bindings and this code-behind read
        /// and write one shared set of lists and properties.
        /// </summary>
        private TeamRosterViewModel teamrosterviewmodel;
        /// <summary>
        /// Taken once in the constructor from the view model and not reassigned afterwards.
        /// </summary>
        public ListViewLoadOnDemandCollection _teamrosterlist;
        /// <summary>
        /// Re-read from the view model after each team roster load.
        /// </summary>
        ListViewLoadOnDemandCollection TeamRosterList;
        /// <summary>
        /// True while the month view opened by the arrow tap is showing; the next date picked in it
        /// collapses the calendar back to week view and clears the flag.
        /// </summary>
        bool _calendarmode;
        /// <summary>
        /// Raised around programmatic view-mode switches so a SelectionChanged raised during the
        /// switch goes to the else branch of the handler, which skips the reload and lowers the
        /// flag again.
        /// </summary>
        bool calendarViewChange = false;
        public int emp_code=0;
        public string emp_name="";
        public string emp_design="";
        public ImageSource emp_image;
        /// <summary>
        /// Starts at the current time and is the date sent in every roster request and used to pick
        /// the row to scroll to.
        /// </summary>
        DateTime currentlySelectedDate = DateTime.Now;
        ActivityIndicator calIndicator = new ActivityIndicator();
        const string ResourceId = "ObveRia.Resources.AppResources";
        private double halfheight;
        /// <summary>
        /// Read once when the view is built; later screen-size changes are not picked up here.
        /// </summary>
        private double deviceheight = App._SCREEN_HEIGHT;
        /// <summary>
        /// Holds the val of each current token while a tapped employee is checked against them.
        /// </summary>
        List<string> CheckDuplicate = new List<string>();
        public bool Down = true;
        /// <summary>
        /// Looks up localized strings from the app resource set; the culture in ci is captured once
        /// at construction, so later culture changes do not affect it.
        /// </summary>
        ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        string searchingMessage = string.Empty;
        /// <summary>
        /// Replaced on every keystroke; cancelling the old source abandons the delay started by the
        /// previous keystroke.
        /// </summary>
        CancellationTokenSource throttleCts = new CancellationTokenSource();   
        public frmTeamRosterContentView()
        {
            InitializeComponent();

            BindingContext = teamrosterviewmodel = new TeamRosterViewModel();
            // 340 is the expanded month-view height; picking a date in month view sets 170 for
            // week view.
            teamrostercalendar.HeightRequest = 340;
            Arrow.Margin=new Thickness(163,140,0,0); 
             
            _teamrosterlist = teamrosterviewmodel.TeamRosterList;
            // Async void, so the first load runs without being awaited while the constructor goes
            // on to style the calendar.
            LoadTeamRosterList();

            //Setting the styles for appointments
            teamrostercalendar.AppointmentsStyle = new CalendarAppointmentsStyle
            {
                DisplayMode = AppointmentDisplayMode.Fill,
                Padding = new Thickness(5, 25, 5, 5),
                MaxCount = 20,
                Spacing = 3,
                ShapesHorizontalLocation = HorizontalLocation.Center,
                ShapesVerticalLocation = VerticalLocation.Center,
                ShapesOrientation = Telerik.XamarinForms.Common.Orientation.Horizontal,
                ShapeSize = new Size(4, 4),
                ShapeType = CalendarAppointmentShapeType.Rectangle,
            };
            // The indicator is only configured here; it is not placed in any layout in this class.
            calIndicator.Color = Color.Gray;
            calIndicator.Opacity = 0.5; 
            calIndicator.IsRunning = false;
            calIndicator.HorizontalOptions = LayoutOptions.Center;
            calIndicator.VerticalOptions = LayoutOptions.Center;
            calIndicator.WidthRequest = 50;
            calIndicator.HeightRequest = 50;
        }

        //Loading the Team Roster List Async
        async void LoadTeamRosterList()
        {
            try
            {
                // Makes the team list take the full screen height read at construction.
                TeamRosterPage.HeightRequest = deviceheight;

                // Request body for page 1 with 30 rows, with the date formatted as year-month-day
                // so it does not depend on the device culture.
                JObject post = new JObject();
                post.Add("pageNumber", 1);
                post.Add("SelectedDate", currentlySelectedDate.ToString("yyyy-MM-dd"));
                post.Add("pageSize", 30);

                // Both properties are set before the load because the view model's load command
                // reads them.
                teamrosterviewmodel.IsFirstTimeFunction = false;
                teamrosterviewmodel.PostDataObject = post;
                await teamrosterviewmodel.ExecuteLoadteamrosterlistCommand();
                TeamRosterList = teamrosterviewmodel.TeamRosterList;
            }
            catch
            {
            }
        }

        //For Date picking
        void teamrostercalendar_SelectionChanged(object sender, Telerik.XamarinForms.Input.Calendar.CalendarSelectionChangedEventArgs<object> e)
        {
            // Any exception in the handler is caught and ignored, so a failed step leaves the
            // calendar and lists as they were.
            try
            {
                currentlySelectedDate = (DateTime)e.NewValue;
                // Selections raised by a programmatic view switch arrive with calendarViewChange
                // true and are skipped here.
                if (e.NewValue != null && calendarViewChange == false)
                {
                    calendarViewChange = false;
                    // In month mode a pick collapses the calendar: week view, height 170, arrow
                    // shown, then the month-level reload.
                    if (_calendarmode)
                    {
                        calendarViewChange = true;
                        // The guard flag is true only for the duration of this call, so only
                        // selections raised by the switch itself are ignored.
                        teamrostercalendar.TrySetViewMode(CalendarViewMode.Week);
                        calendarViewChange = false;

                        TeamRosterCalendarPage.HeightRequest = 170;
                        Arrow.IsVisible = true;
                        _calendarmode = false;
                        teamroster_calendarmonth_change();
                        // Re-applied after the collapse so the week view shows and highlights the
                        // picked date.
                        teamrostercalendar.SelectedDate = currentlySelectedDate;
                        teamrostercalendar.DisplayDate = currentlySelectedDate;
                    }
                    else
                    {
                        // In week mode a pick only needs the day-level handling.
                        teamroster_calendarday_change();
                    }
                }
                else
                {
                    calendarViewChange = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        //For Controlling the Month change
        async void teamroster_calendarmonth_change()
        {
            try
            {
                // The employee detail panel being visible decides between the per-employee roster
                // and the team list.
                if (EmployeeInformationDetail.IsVisible)
                {
                    // Only the month is compared, using the first roster entry as the month
                    // currently loaded. An empty list is treated as not loaded, so the roster is
                    // reloaded.
                    if (teamrosterviewmodel.emprosterlist.Count == 0 || currentlySelectedDate.Month != teamrosterviewmodel.emprosterlist[0].AttDate.Month)
                    {
                        // Both lists are emptied first so entries from the previous month do not
                        // mix with the new month's.
                        teamrosterviewmodel.emprosterlist.Clear();
                        teamrosterviewmodel.MyAppointmentsList.Clear();
                        // The full date string of the picked day is passed; the view model is left
                        // to derive the month from it.
                        teamrosterviewmodel.CurrentMonth = currentlySelectedDate.ToString("yyyy-MM-dd");
                        await teamrosterviewmodel.ExecuteLoademprosterlistCommand();
                        // Reassigned after the await so the calendar shows the appointments
                        // produced by the new load.
                        teamrostercalendar.AppointmentsSource = teamrosterviewmodel.MyAppointmentsList;


                    }

                    try
                    {
                        // Android scrolls a CollectionView by index, while other platforms scroll
                        // a separate list control by item.
                        if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                        {
                            // Matches by day of month only, which works because the list holds a
                            // single month; picking the 14th scrolls to the first entry whose
                            // AttDate.Day is 14. If no entry matches, item is null, IndexOf
                            // returns -1 and no scroll happens.
                            DutyRosterModel item = teamrosterviewmodel.emprosterlist.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            var index = teamrosterviewmodel.emprosterlist.IndexOf(item);

                            if (index >= 0)
                            {
                                eachemployeecollectionview.ScrollTo(index, position: ScrollToPosition.Start, animate: false);
                            }
                        }
                        else
                        {
                            DutyRosterModel itemtoscroll = teamrosterviewmodel.emprosterlist.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            eachemployeeioscollectionview.ScrollItemIntoView(itemtoscroll);

                        }

                    }
                    catch (Exception EX)
                    {
                    }
                }
                else
                {
                    // Without the detail panel, the team list for the picked date is reloaded from
                    // page 1.
                    TeamRosterPage.HeightRequest = deviceheight;

                    JObject post = new JObject
                    {
                        { "pageNumber", 1 },
                        { "SelectedDate", currentlySelectedDate.ToString("yyyy-MM-dd") },
                        { "pageSize", 30 }
                    };

                    teamrosterviewmodel.PostDataObject = post;
                    teamrosterviewmodel.IsFirstTimeFunction = false;
                    // Awaited, so TeamRosterList below is read after the load finishes.
                    await teamrosterviewmodel.ExecuteLoadteamrosterlistCommand();
                    TeamRosterList = teamrosterviewmodel.TeamRosterList;
                }
            }
            catch
            {
            }
        }

        //For contolling the day change
        async void teamroster_calendarday_change()
        {
            try
            {
                if (EmployeeInformationDetail.IsVisible)
                {
                    try
                    {
                        // In week view, moving to a day in another month (for example from the
                        // 31st to the 1st of the next month) also triggers a full reload of the
                        // employee's roster.
                        if (teamrosterviewmodel.emprosterlist.Count == 0 || currentlySelectedDate.Month != teamrosterviewmodel.emprosterlist[0].AttDate.Month)
                        {
                            teamrosterviewmodel.emprosterlist.Clear();
                            teamrosterviewmodel.MyAppointmentsList.Clear();
                            teamrosterviewmodel.CurrentMonth = currentlySelectedDate.ToString("yyyy-MM-dd");
                            await teamrosterviewmodel.ExecuteLoademprosterlistCommand();
                            teamrostercalendar.AppointmentsSource = teamrosterviewmodel.MyAppointmentsList;

                        }
                        if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                        {
                            DutyRosterModel item = teamrosterviewmodel.emprosterlist.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            var index = teamrosterviewmodel.emprosterlist.IndexOf(item);

                            if (index >= 0)
                            {
                                eachemployeecollectionview.ScrollTo(index, position: ScrollToPosition.Start, animate: false);
                            }
                        }
                        else
                        {
                            DutyRosterModel itemtoscroll = teamrosterviewmodel.emprosterlist.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            eachemployeeioscollectionview.ScrollItemIntoView(itemtoscroll);
                        }
                    }
                    catch (Exception EX)
                    {
                    }
                }
                else
                {
                    JObject post = new JObject
                    {
                        { "pageNumber", 1 },
                        { "SelectedDate", currentlySelectedDate.ToString("yyyy-MM-dd") },
                        { "pageSize", 30 }
                    };

                    teamrosterviewmodel.PostDataObject = post;
                    teamrosterviewmodel.IsFirstTimeFunction = false;

                    // Unlike the month handler, the command is executed without awaiting it, so
                    // TeamRosterList is read right away.
                    teamrosterviewmodel.LoadTeamRosterListCommand.Execute(null);
                    TeamRosterList = teamrosterviewmodel.TeamRosterList;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// After any view-mode change the calendar is pointed back at currentlySelectedDate, so
        /// switching views keeps the picked date selected and on screen.
        /// </summary>
        void teamrostercalendar_ViewChanged(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<Telerik.XamarinForms.Input.CalendarViewMode> e)
        {
            teamrostercalendar.SelectedDate = currentlySelectedDate;
            teamrostercalendar.DisplayDate = currentlySelectedDate;
        }
        /// <summary>
        /// The arrow tap expands the calendar to month view and sets _calendarmode, so the next
        /// date picked collapses it again.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            teamrostercalendar.TrySetViewMode(CalendarViewMode.Month);
            var selectedDate = teamrostercalendar.SelectedDate;
            // The display is moved to the calendar's current selection so the month shown is the
            // one holding that date.
            teamrostercalendar.DisplayDate = (DateTime)selectedDate;
            _calendarmode = true;
            Arrow.Source = "movearrowone.png";
            Down = false;
            Arrow.Margin=new Thickness(163,140,0,0); 
            TeamRosterCalendarPage.HeightRequest = 340;
            Arrow.IsVisible = false;
        }
        void EmployeeListView_Focused(object sender, FocusEventArgs e)
        {             
            EmployeeListView.Text = " ";
        }
        void EmployeeListView_SuggestionItemSelected(object sender, Telerik.XamarinForms.Input.AutoComplete.SuggestionItemSelectedEventArgs e)
        {
            // Only the chosen suggestion's val is kept as the employee id.
            EmployeeListView.Tokens.Clear();
            var selectedUsername = e.DataItem as DutyRosterModel;
            teamrosterviewmodel.EmployeeID = selectedUsername.val;

        }
        void EmployeeListView_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The name is stored and paging reset to 0 on every keystroke, before the throttled
            // search starts.
            teamrosterviewmodel.EmployeeName = e.NewTextValue;
            teamrosterviewmodel.pageNumber = 0;
            // Swaps in a new token source and cancels the previous one, so a delay from an earlier
            // keystroke never reaches its continuation. Typing one letter, then another 500 ms
            // later, cancels the first delay and runs a single search 1.5 s after the second.
            Interlocked.Exchange(ref this.throttleCts, new CancellationTokenSource()).Cancel();
            Task.Delay(TimeSpan.FromMilliseconds(1500), this.throttleCts.Token) // 1.5s is the time window for the Throttle operation
            .ContinueWith(task =>                               // Got here after 1.5s elapsed from the time the values were entered
                {
                    // Runs on the UI synchronization context captured here, and only when the
                    // delay completed uncancelled; earlier results are cleared so the new search
                    // replaces them.
                    teamrosterviewmodel.employeeList.Clear();
                    PerformSearch();
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        async void PerformSearch()
        {
            try
            {                
                // Empty text starts no search and shows no loading dialog.
                if (teamrosterviewmodel.EmployeeName.Length > 0)
                {
                    // The localized "search" text is shown in a black-masked loading dialog while
                    // the employee list loads.
                    searchingMessage = resmgr.GetString("search", ci);
                    UserDialogs.Instance.ShowLoading(searchingMessage, MaskType.Black);
                    await teamrosterviewmodel.ExecuteLoademployeelistCommand();
                }   
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the image inside a selected-employee token: the token is removed and the view
        /// returns from the employee detail to the team list.
        /// </summary>
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            try
            {
                var btntap = sender as Image;
                if (btntap != null)
                {
                    // The image's BindingContext is the token's DutyRosterModel, which is the same
                    // object held in Tokens.
                    var items = btntap.BindingContext as DutyRosterModel;
                    if (items != null)
                    {
                        EmployeeListView.Tokens.Remove(items);
                    }
                }

                TeamRosterPage.IsVisible = true;
                TeamRosterPage.HeightRequest = deviceheight;
                // Only the platform-specific employee panel is hidden, matching the one shown when
                // an employee was selected.
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    EachEmpPage.IsVisible = false;
                }
                else
                {
                    EachEmpiosPage.IsVisible = false;
                }
                EmployeeInformationDetail.IsVisible = false;
                // The employee's roster and appointments are cleared so the calendar no longer
                // shows that employee's entries.
                teamrosterviewmodel.MyAppointmentsList.Clear();
                teamrosterviewmodel.emprosterlist.Clear();

                // The team list is reloaded from page 1 for the date still selected in the
                // calendar.
                JObject post = new JObject
                {
                    { "pageNumber", 1 },
                    { "SelectedDate", currentlySelectedDate.ToString("yyyy-MM-dd") },
                    { "pageSize", 30 }
                };
                
                teamrosterviewmodel.PostDataObject = post;
                teamrosterviewmodel.IsFirstTimeFunction = false;
                teamrosterviewmodel.LoadTeamRosterListCommand.Execute(null);
                TeamRosterList = teamrosterviewmodel.TeamRosterList;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the detail for the tapped employee: fills the header, clears the team and employee
        /// lists, switches panels, then loads that employee's roster for the month of the selected
        /// date.
        /// </summary>
        async void RadListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            CheckDuplicate.Clear();
            EmployeeListView.Tokens.Clear();
            EmployeeListView.Text = string.Empty;
            var empitems = e.Item as DutyRosterModel;
            if (EmployeeListView.Tokens.Count > 0)
            {
                foreach (DutyRosterModel tokenitem in EmployeeListView.Tokens)
                {
                    CheckDuplicate.Add(tokenitem.val);
                }
                if (!CheckDuplicate.Contains(empitems.val))
                {
                    EmployeeListView.Tokens.Add(empitems);
                }
            }
            else
            {
                EmployeeListView.Tokens.Add(empitems);
            }

            // Builds a comma-separated id string when one already exists; the id is replaced by
            // the single tapped employee's val further down before the roster load.
            if (teamrosterviewmodel.EmployeeID != null)
            {
                if (teamrosterviewmodel.EmployeeID.Contains(empitems.val))
                {
                    teamrosterviewmodel.EmployeeID.Replace(empitems.val, empitems.val);
                }
                else
                {
                    teamrosterviewmodel.EmployeeID = teamrosterviewmodel.EmployeeID + "," + empitems.val;
                }
            }
            else
            {
                teamrosterviewmodel.EmployeeID = empitems.val;
            }

            EmployeeListView.Focus();
            // Header fields are set from the tapped item before any loading, so they show while
            // the roster loads.
            emp_name = empitems.SelectEmpName;
            emp_code = empitems.EnrollNumber;
            emp_design =empitems.designation;
            txtname.Text = emp_name;
            txtcode.Text = emp_code.ToString();
            txtdesign.Text = emp_design;
            emp_img.Source = empitems.EmployeeDefaultImage;
            // All three lists are cleared so neither the team rows nor a previous employee's
            // roster remain visible.
            teamrosterviewmodel.TeamRosterList.Clear();
            teamrosterviewmodel.MyAppointmentsList.Clear();
            teamrosterviewmodel.emprosterlist.Clear();

            TeamRosterPage.IsVisible = false;
            EmployeeInformationDetail.IsVisible = true;
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                EachEmpPage.IsVisible = true;
            }
            else
            {
                EachEmpiosPage.IsVisible = true;
            }
            // The roster load uses this single id.
            teamrosterviewmodel.EmployeeID = empitems.val;
            // The roster opens on the month of the currently selected calendar date.
            teamrosterviewmodel.CurrentMonth = currentlySelectedDate.ToString("yyyy-MM-dd");
            await teamrosterviewmodel.ExecuteLoademprosterlistCommand();
            teamrostercalendar.AppointmentsSource = teamrosterviewmodel.MyAppointmentsList;

            // Same scroll-to-day lookup as in the calendar handlers, run once the load has
            // finished.
            try
            {
                if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                {
                    DutyRosterModel item = teamrosterviewmodel.emprosterlist.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                    var index = teamrosterviewmodel.emprosterlist.IndexOf(item);

                    if (index >= 0)
                    {
                        eachemployeecollectionview.ScrollTo(index, position: ScrollToPosition.Start, animate: false);
                    }
                }
                else
                {
                    DutyRosterModel itemtoscroll = teamrosterviewmodel.emprosterlist.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                    eachemployeeioscollectionview.ScrollItemIntoView(itemtoscroll);
                }
            }
            catch (Exception EX)
            {
            }
            // Focus was taken earlier in this handler and is released once loading and scrolling
            // are done.
            EmployeeListView.Unfocus();
        }

        void RadListView_LoadOnDemand(object sender, EventArgs e)
        {
            // The view model's flag decides whether another page of employees is requested; the
            // command runs on the main thread.
            if (teamrosterviewmodel.IsLoadOnDemand)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    teamrosterviewmodel.LoadEmployeeListCommand.Execute(null);
                });
            }
        }
    }
}
