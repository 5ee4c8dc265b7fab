/*
 * Code-behind for a Telerik attendance list page that reacts to two list controls. A toggle change
 * reloads attendance through the bound view model, but only when the app-wide
 * App.IsAttendanceSyncPending flag is set. A swipe that ends far enough calls the view model's
 * DAListScreenToDAListRightDetail; any shorter swipe is undone.
 */
using System;
using ObveRia.Helpers;
using ObveRia.Helpers.Constants;
using ObveRia.Helpers.Extension;
using ObveRia.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Essentials;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmDailyAttendanceSupervisorList : ContentPage
    {
        public frmDailyAttendanceSupervisorList()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        void btnAttendanceAbsent_ValueChanged(System.Object sender, Telerik.XamarinForms.Input.ToggleButtonValueChangedEventArgs e)
        {
            // The flag is cleared before the command runs, so one pending sync causes one reload
            // rather than one on every later toggle change.
            if (App.IsAttendanceSyncPending)
            {
                App.IsAttendanceSyncPending = false;
                (BindingContext as DailyAttendanceSupervisorListViewModel)?.GetAllAttendanceCommand.Execute(null);
            }
        }

        void AttendanceRightSwipe(System.Object sender, Telerik.XamarinForms.DataControls.ListView.DataControlSwipeEndedEventArgs e)
        {
            // A swipe that stops short of MaxSwipeOffsetForThreshold1 is cleared, so the row snaps
            // back instead of staying half open.
            if (e.SwipeOffset >= e.Range.MaxSwipeOffsetForThreshold1)
            {
                (BindingContext as DailyAttendanceSupervisorListViewModel).DAListScreenToDAListRightDetail();
            }
            else (sender as Telerik.XamarinForms.DataControls.ListView.RadListView).ClearSwipe();
        }
    }
}
