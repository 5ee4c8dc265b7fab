/*
 * A popup lets the user pick one of four task filters for either the dashboard or the visit
 * check-in page. It preselects the choice last stored in App for that page. On confirm it writes
 * the new numeric code back to that App field, sends the matching string key through
 * MessagingCenter and closes. The four CheckedChanged handlers keep the checkboxes mutually
 * exclusive and fill selectedFilter and taskType, which the filter tap then reads.
 */
using ObveRia.Helpers;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyTaskFilterPopUpPage : PopupPage
    {
        /// <summary>
        /// Set only by the CheckedChanged handlers below; until one of them runs it stays null and
        /// taskType stays 0.
        /// </summary>
        string selectedFilter;
        int taskType;
        /// <summary>
        /// Only "DashboardPage" and "VisitCheckInOutPage" are acted on; any other name preselects
        /// nothing, and the filter tap just closes the popup.
        /// </summary>
        string pageName;
        public DailyTaskFilterPopUpPage(string pageName)
        {
            InitializeComponent();
            this.pageName = pageName;
            int type = 0;
            if (this.pageName == "DashboardPage")
            {
                type = App._DashboardDailyTaskFilterStatus;
            }
            else if (this.pageName == "VisitCheckInOutPage")
            {
                type = App._VisitFilterStatus;
            }
            // Codes 0 to 3 map to All, AssignBy, AssignTo and MyTasks, the same codes the handlers
            // store in taskType; any other code leaves every box unchecked.
            switch (type)
            {
                case 0: AllTask.IsChecked = true; break;
                case 1: AssignBy.IsChecked = true; break;
                case 2: AssignTo.IsChecked = true; break;
                case 3: MyTasks.IsChecked = true; break;
                default: break;
            }
        }

        private async void Close_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void Filter_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // For example, on the dashboard with AssignTo chosen, 2 is stored and "assignto"
                // is sent under "DashboardFilter".
                if (pageName == "DashboardPage")
                {
                    App._DashboardDailyTaskFilterStatus = taskType;
                    MessagingCenter.Send(this, "DashboardFilter", selectedFilter);
                }
                else if (pageName == "VisitCheckInOutPage")
                {
                    App._VisitFilterStatus = taskType;
                    MessagingCenter.Send(this, "Filter", selectedFilter);
                }
                // Not awaited, so a failure inside PopAsync is not caught by this try.
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }

        private void All_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Unchecking also raises this event, so only the checked case acts; clearing the other
            // three boxes raises their handlers, which see them unchecked and do nothing.
            if (AllTask.IsChecked)
            {
                AssignTo.IsChecked = false;
                AssignBy.IsChecked = false;
                MyTasks.IsChecked = false;
                selectedFilter = "all";
                taskType = 0;
            }
        }

        private void AssignBy_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (AssignBy.IsChecked)
            {
                AssignTo.IsChecked = false;
                AllTask.IsChecked = false;
                MyTasks.IsChecked = false;
                selectedFilter = "assignby";
                taskType = 1;
            }
        }

        private void AssignTo_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (AssignTo.IsChecked)
            {
                AllTask.IsChecked = false;
                AssignBy.IsChecked = false;
                MyTasks.IsChecked = false;
                selectedFilter = "assignto";
                taskType = 2;
            }
        }

        private void MyTasks_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (MyTasks.IsChecked)
            {
                AssignTo.IsChecked = false;
                AssignBy.IsChecked = false;
                AllTask.IsChecked = false;
                selectedFilter = "mytask";
                taskType = 3;
            }
        }

    }
}
