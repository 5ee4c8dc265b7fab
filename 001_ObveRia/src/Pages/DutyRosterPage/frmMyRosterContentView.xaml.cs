/*
 * Shows the rows of a duty roster view model next to a Telerik calendar that switches between an
 * expanded month view and a collapsed week view. The constructor makes a MyRosterViewModel the
 * binding context and loads the month of the current date. When a date is picked in month mode,
 * the calendar collapses to week view. When a date is picked in week mode, the roster is reloaded
 * if the pick leaves the loaded month, and the list then scrolls to the picked day. A tap gesture
 * expands the calendar back to month view. The handlers share currentlySelectedDate, _calendarmode
 * and calendarViewChange, and they scroll a CollectionView on Android and myrosterioslistview on
 * other platforms.
 */
using FFImageLoading.Forms;
using ObveRia.ViewModels.DutyRosterViewModel;
using System;
using System.Linq;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Input.Calendar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.DutyRosterPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMyRosterContentView : ContentView
    {
        /// <summary>
        /// True while the calendar is expanded to month view after a tap, so the next date pick
        /// collapses it to week view instead of only scrolling.
        /// </summary>
        bool _calendarmode = false;
        /// <summary>
        /// Decides which month is loaded and which day the list scrolls to; it starts at the
        /// current local time, so the first load covers this month.
        /// </summary>
        DateTime currentlySelectedDate = DateTime.Now;
        /// <summary>
        /// Set around the programmatic switch to week view, so a SelectionChanged raised during
        /// that switch takes the else branch and is not handled as a pick.
        /// </summary>
        bool calendarViewChange;
        MyRosterViewModel myrosterviewmodel; 
        public bool Down = true;
        ActivityIndicator calIndicator = new ActivityIndicator();

        public frmMyRosterContentView()
        {
            InitializeComponent();
            // The view model is kept in a field as well as in the binding context because the load
            // and scroll steps read its lists directly.
            BindingContext = myrosterviewmodel = new MyRosterViewModel();
            // 340 is the expanded month height; the selection handler shrinks the container to 170
            // for week view.
            myrostercalendar.HeightRequest = 340;
            Arrow.Margin = new Thickness(163, 140, 0, 0);
            // Appointments show as up to 20 small 4 by 4 rectangle markers at the top right of
            // each day cell, not as full entries.
            myrostercalendar.AppointmentsStyle = new CalendarAppointmentsStyle
            {
                DisplayMode = AppointmentDisplayMode.Marker,
                Padding = new Thickness(5, 25, 5, 5),
                MaxCount = 20,
                Spacing = 3,
                ShapesHorizontalLocation = HorizontalLocation.Right,
                ShapesVerticalLocation = VerticalLocation.Top,
                ShapesOrientation = Telerik.XamarinForms.Common.Orientation.Horizontal,
                ShapeSize = new Size(4, 4),
                ShapeType = CalendarAppointmentShapeType.Rectangle
            };
            calIndicator.Color = Color.Gray;
            calIndicator.Opacity = 0.5;
            calIndicator.IsRunning = false;
            calIndicator.HorizontalOptions = LayoutOptions.Center;
            calIndicator.VerticalOptions = LayoutOptions.Center;
            calIndicator.WidthRequest = 50;
            calIndicator.HeightRequest = 50;
            // Not awaited, so the constructor returns while the first month loads.
            LoadMyRosterList();
        }

        async void LoadMyRosterList()
        {
            try
            {
                // The view model receives the whole picked date in yyyy-MM-dd form, not only the
                // month, as CurrentMonth.
                myrosterviewmodel.CurrentMonth = currentlySelectedDate.ToString("yyyy-MM-dd");
                await myrosterviewmodel.ExecuteLoadmyrosterlistCommand();
                // The appointments source is set only after the await, so the markers come from
                // the month that was just loaded.
                myrostercalendar.AppointmentsSource = myrosterviewmodel.MyAppointmentsList;
                // The scroll has its own catch, so a failed scroll is ignored once the
                // appointments are already set.
                try
                {
                    // Android scrolls the CollectionView by index, while other platforms pass the
                    // row itself to myrosterioslistview.
                    if (Device.RuntimePlatform == "Android")
                    {
                        // Rows are matched on the day of the month alone, which works because a
                        // loaded list holds one month.
                        var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                        var index = myrosterviewmodel.MyRosterList.IndexOf(myitem);
                        // A negative index means no row matched, so no scroll is tried.
                        if (index >= 0)
                            myrostercollectionview.ScrollTo(index, position: Xamarin.Forms.ScrollToPosition.Center, animate: false);
                    }
                    else
                    {
                        var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                        myrosterioslistview.ScrollItemIntoView(myitem);
                    }
                }
                catch
                { }

            }
            catch (Exception e)
            {
            }

        }
        /// <summary>
        /// In month mode this collapses the calendar to week view, loads the picked month if needed
        /// and selects the date again; in week mode it hands off to myrostercalendar_day_change.
        /// </summary>
        private void myrostercalendar_SelectionChanged(object sender, Telerik.XamarinForms.Input.Calendar.CalendarSelectionChangedEventArgs<Object> e)
        {
            try
            {
                // The field is updated before any check, so both branches and the async helpers
                // see the new pick.
                currentlySelectedDate = (DateTime)(e.NewValue);
                
                if (e.NewValue != null && !calendarViewChange)
                {
                    calendarViewChange = false;
                    if (_calendarmode == true)
                    {
                        // calendarViewChange brackets TrySetViewMode: a nested SelectionChanged
                        // raised by the switch sees it as true, takes the else branch and resets
                        // it.
                        calendarViewChange = true;
                        myrostercalendar.TrySetViewMode(CalendarViewMode.Week, true);
                        calendarViewChange = false;
                        // 170 fits the week view, and the arrow shows again so it can be tapped to
                        // expand.
                        MyRosterCalendarPage.HeightRequest = 170;
                        Arrow.IsVisible = true;
                        _calendarmode = false;
                        // Not awaited, so the month check and any reload finish after this handler
                        // returns.
                        myrostercalendar_month_change();
                        // Setting the date again after the switch keeps the week view on the
                        // picked day.
                        myrostercalendar.SelectedDate = currentlySelectedDate;
                        myrostercalendar.DisplayDate = currentlySelectedDate;
                    }
                    else
                    {
                        myrostercalendar_day_change();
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


        /// <summary>
        /// Reloads only when the pick is outside the loaded month, then scrolls to the picked day;
        /// for example, if the rows are for month 3, a pick in month 4 clears both lists and loads
        /// again, while a later pick in month 3 only scrolls.
        /// </summary>
        async void myrostercalendar_day_change()
        {
            try
            {
                // Only MyRosterList[0] is checked because a loaded list holds one month; an empty
                // list always leads to a reload for that pick.
                if (myrosterviewmodel.MyRosterList.Count == 0
                    || currentlySelectedDate.Month != myrosterviewmodel.MyRosterList[0].AttDate.Month
                    || currentlySelectedDate.Year != myrosterviewmodel.MyRosterList[0].AttDate.Year)
                {
                    try
                    {
                        // Both lists are emptied before the load, so the previous month's rows and
                        // markers are gone while it runs.
                        myrosterviewmodel.MyRosterList.Clear();
                        myrosterviewmodel.MyAppointmentsList.Clear();
                        myrosterviewmodel.CurrentMonth = currentlySelectedDate.ToString("yyyy-MM-dd");
                        await myrosterviewmodel.ExecuteLoadmyrosterlistCommand();
                        // Assigned again after the load so the calendar reads the refreshed
                        // appointments.
                        myrostercalendar.AppointmentsSource = myrosterviewmodel.MyAppointmentsList;
                        try
                        {
                            if(Device.RuntimePlatform == "Android")
                            {
                                var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                                var index = myrosterviewmodel.MyRosterList.IndexOf(myitem);
                                if (index >= 0)
                                    myrostercollectionview.ScrollTo(index, position: Xamarin.Forms.ScrollToPosition.Center, animate: false);
                            }
                            else
                            {
                                var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                                myrosterioslistview.ScrollItemIntoView(myitem);
                            }
                            
                        }
                        catch { }

                    }
                    catch (Exception e)
                    {
                    }
                }
                else
                {
                    // The pick is in the loaded month, so nothing is fetched and only the scroll
                    // is done.
                    try
                    {
                        if (Device.RuntimePlatform == "Android")
                        {
                            var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            var index = myrosterviewmodel.MyRosterList.IndexOf(myitem);
                            if (index >= 0)
                                myrostercollectionview.ScrollTo(index, position: Xamarin.Forms.ScrollToPosition.Center, animate: false);
                        }
                        else
                        {
                            var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            myrosterioslistview.ScrollItemIntoView(myitem);
                        }
                    }
                    catch
                    {
                    }
                }



            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Called when a month-view pick collapses the calendar; it runs the same month check,
        /// reload and scroll as myrostercalendar_day_change.
        /// </summary>
        async void myrostercalendar_month_change()
        {
            try
            {
                // An empty list always counts as a different month, so a pick after a load that
                // returned no rows tries the load again.
                if (myrosterviewmodel.MyRosterList.Count == 0
                    || currentlySelectedDate.Month != myrosterviewmodel.MyRosterList[0].AttDate.Month
                    || currentlySelectedDate.Year != myrosterviewmodel.MyRosterList[0].AttDate.Year)
                {
                    try
                    {
                        myrosterviewmodel.MyRosterList.Clear();
                        myrosterviewmodel.MyAppointmentsList.Clear();
                        myrosterviewmodel.CurrentMonth = currentlySelectedDate.ToString("yyyy-MM-dd");
                        await myrosterviewmodel.ExecuteLoadmyrosterlistCommand();
                        myrostercalendar.AppointmentsSource = myrosterviewmodel.MyAppointmentsList;
                        try
                        {
                            if (Device.RuntimePlatform == "Android")
                            {
                                var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                                var index = myrosterviewmodel.MyRosterList.IndexOf(myitem);
                                if (index >= 0)
                                    myrostercollectionview.ScrollTo(index, position: Xamarin.Forms.ScrollToPosition.Center, animate: false);
                            }
                            else
                            {
                                var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                                myrosterioslistview.ScrollItemIntoView(myitem);
                            }
                           
                        }
                        catch { }
                    }
                    catch (Exception e)
                    {
                    }
                }
                else
                {
                    try
                    {
                        if (Device.RuntimePlatform == "Android")
                        {
                            var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            var index = myrosterviewmodel.MyRosterList.IndexOf(myitem);
                            if (index >= 0)
                                myrostercollectionview.ScrollTo(index, position: Xamarin.Forms.ScrollToPosition.Center, animate: false);
                        }
                        else
                        {
                            var myitem = myrosterviewmodel.MyRosterList.Where(x => x.AttDate.Day == currentlySelectedDate.Day).FirstOrDefault();
                            myrosterioslistview.ScrollItemIntoView(myitem);
                        }
                    }
                    catch { }
                    
                }



            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Any switch between week and month view applies the stored date again, so the new view
        /// shows the picked day as both selected and displayed.
        /// </summary>
        private void myrostercalendar_ViewChanged(object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<CalendarViewMode> e)
        {

            myrostercalendar.SelectedDate = currentlySelectedDate;
            myrostercalendar.DisplayDate = currentlySelectedDate;
        }

        /// <summary>
        /// Expands the calendar to month view and sets _calendarmode, so the next pick collapses it
        /// again.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            myrostercalendar.TrySetViewMode(CalendarViewMode.Month, true);
            // This local hides the field of the same name, so currentlySelectedDate itself keeps
            // the value the last pick gave it.
            DateTime currentlySelectedDate = (DateTime)myrostercalendar.SelectedDate;

           
                myrostercalendar.DisplayDate = currentlySelectedDate;
            _calendarmode = true;
            // The arrow is hidden below, so this image and margin only take effect once the week
            // view shows it again.
            Arrow.Source = "movearrowone.png";
            Down = false;
            Arrow.Margin = new Thickness(163, 140, 0, 0);

            // Restores the 340 height of the expanded month view, replacing the 170 set when the
            // calendar collapsed.
            MyRosterCalendarPage.HeightRequest = 340;
            Arrow.IsVisible = false;
        }
    }
}
