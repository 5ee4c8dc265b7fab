/*
 * Shows a searchable list of early-out records and strips the page of its floating menu and
 * toolbar items. The list is filled only when the user holds either of two permissions, once at
 * construction and again on each appearance, after labels and the separator color are refreshed.
 * On leaving, the page prunes the navigation stack, and errors are handed to SendError instead of
 * being rethrown.
 */
using System;
using System.Linq;
using static ObveRia.Utils.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.DataModels;
using ObveRia.Utils;
using ObveRia.ViewModels.Reports.DashboardDetail;
using Microsoft.AppCenter.Analytics;
using ObveRia.Resources;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmEarlyout : ContentPage
    {
        private EarlyoutData_View EarlyoutModel { get; set; }

        public frmEarlyout()
        {
            try
            {
                InitializeComponent();
                // The menu button and every one of its entries are hidden and disabled, so none of
                // their actions can be reached from this page.
                MenuButton5.IsOpen = false;
                MenuButton5.IsVisible = false;
                MenuButton5.IsEnabled = false;

                MenuNewAttendance5.IsVisible = false;
                MenuNewAttendance5.IsEnabled = false;
                MenuNewApprove5.IsVisible = false;
                MenuNewApprove5.IsEnabled = false;
                MenuNewAbsent5.IsVisible = false;
                MenuNewAbsent5.IsEnabled = false;
                MenuNewLate5.IsVisible = false;
                MenuNewLate5.IsEnabled = false;
                MenuNewOverTime5.IsVisible = false;
                MenuNewOverTime5.IsEnabled = false;
                MenuNewEarly5.IsVisible = false;
                MenuNewEarly5.IsEnabled = false;
                MenuNewOff5.IsVisible = false;
                MenuNewOff5.IsEnabled = false;
                MenuNewPending5.IsVisible = false;
                MenuNewPending5.IsEnabled = false;

                ToolbarItems.Clear();

                // Without either permission the list stays empty; OnAppearing repeats this same
                // check.
                if (IsPermission("TimeOff") || IsPermission("MyTeam"))
                {
                    LoadData_EarlyOut();
                }
                else
                {
                    ListEarlyout.ItemsSource = null;
                }
            }
            catch (Exception exe)
            {                
                SendError(exe);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Set_Label();
            // Clearing first drops rows from the previous load, so a user who has lost both
            // permissions sees nothing.
            ListEarlyout.ItemsSource = null;

            if (IsPermission("TimeOff") || IsPermission("MyTeam"))
            {
                LoadData_EarlyOut();
            }
            else
            {
                ListEarlyout.ItemsSource = null;
            }
        }

        public void LoadData_EarlyOut()
        {
            try
            {
                var searchtext = SearchController.Text;
                var empty = " ";

                // A null or empty search box is replaced by a single space before it is passed to
                // OnSearchEarlyout.
                if ((searchtext == null) || (searchtext == string.Empty))
                {
                    searchtext = empty;
                }
                // filter by firstname, lastname and others
                var lists = OnSearchEarlyout(searchtext);
                ListEarlyout.ItemsSource = lists;

                // Casting to object counts the items whatever their type; zero items shows
                // Nodataicon. If OnSearchEarlyout returns null, Cast throws, and the catch leaves
                // the icon as it was.
                var Listcount = ListEarlyout.ItemsSource.Cast<object>().Count();
                if (Listcount > 0)
                {
                    Nodataicon.IsVisible = false;
                }
                else
                {
                    Nodataicon.IsVisible = true;
                }
            }
            catch (Exception exe)
            {                
                SendError(exe);
            }
        }

        private void Set_Label()
        {
            try
            {
                lblearlyout.Text = AppResources.Label_EarlyOut;
                lblearlyoutinfo.Text = AppResources.Label_InfoEarlyOut;
                // An unparsable Settings.Color string throws here and is reported like any other
                // error.
                ListEarlyout.SeparatorColor = Color.FromHex(Settings.Color);
            }
            catch (Exception exe)
            {                
                SendError(exe);
            }
        }

        // this will be called when the ViewModel.Settings changed
        private void vm_OnDashboardChanged(object sender, EventArgs e)
        {
            try
            {
                var parentValues = Navigation.NavigationStack.ToArray();

                // Every page on the stack loses its BindingContext, this page included.
                for (int pageCntr = 0; pageCntr < parentValues.Length; pageCntr++)
                {
                    var root = parentValues[pageCntr];
                    root.BindingContext = null;
                }
            }
            catch (Exception exe)
            {                
                SendError(exe);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning false marks the press as unhandled, so the default back navigation still
            // happens.
            return false;
        }

        protected override async void OnDisappearing()
        {
            try
            {
                var parentValues = Navigation.NavigationStack.ToList();

                // The top entry is dropped from the copy so that page is never removed; an empty
                // stack makes RemoveAt(-1) throw, and the empty catch ignores it.
                parentValues.RemoveAt(parentValues.Count - 1);
                foreach (Page root in parentValues)
                {
                    // For a stack of Dashboard, A, this page and B, B is skipped as the top and A
                    // is removed. Dashboard is kept by its title, and this page is kept because
                    // its title matches its own.
                    if (root.Title != "Dashboard" && root.Title != Title)
                    {
                        Navigation.RemovePage(root);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
