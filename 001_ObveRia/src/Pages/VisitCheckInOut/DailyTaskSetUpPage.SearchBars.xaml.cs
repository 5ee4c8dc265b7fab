using System;
using System.Threading;
using Xamarin.Forms;

using ObveRia.ViewModels.Visit;
using ObveRia.Models.Local;
using Telerik.XamarinForms.DataControls.ListView;
using System.Threading.Tasks;

namespace ObveRia.Pages.VisitCheckInOut
{
    public partial class DailyTaskSetUpPage : ContentPage
    {
        #region EmployeeSearchBar
        /// <summary>
        /// Picking an employee invalidates the dependent team and product choices. Both ids are
        /// nulled, placeholders go back to their prompts, and paging restarts from row 0 with
        /// load-on-demand enabled, so the next open refetches for the new employee.
        /// </summary>
        void ListViewOvertimeRequest_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // The placeholder is emptied before it is set to the selected name, so the control
            // redraws even when the same name is chosen again.
            EmployeeListView.Placeholder = string.Empty;
            var selectedItem = e.Item as VisitModel;
            visitViewModel.saveVisitObj.employeeid = selectedItem.val;
            EmployeeListView.Placeholder = selectedItem.employee_name;
            visitViewModel.saveVisitObj.teamid = null;
            TeamListView.Placeholder = resmgr.GetString("Select Team", ci);
            visitViewModel.teamList.Clear();
            visitViewModel.IsTeamLoadOnDemand = true;
            visitViewModel.currentRowTeam = 0;

            // Products depend on the team, which was just cleared, so the product choice is reset
            // as well.
            visitViewModel.saveVisitObj.prdouctID = null;
            ProductListView.Placeholder = resmgr.GetString("Select Product", ci);
            visitViewModel.productList.Clear();
            visitViewModel.IsProductLoadOnDemand = true;
            visitViewModel.currentRowProduct = 0;

            ClosePopup();
        }

        /// <summary>
        /// More employees are fetched only while the view model reports there are more rows to
        /// load.
        /// </summary>
        void ListView_LoadOnDemand(object sender, EventArgs e)
        {
            if (visitViewModel.IsLoadOnDemand)
            {
                visitViewModel.LoadTeamMemberListCommand.Execute(null);
            }
        }
        /// <summary>
        /// Unfocusing after closing lets a later focus raise the Focused event again and reopen the
        /// popup.
        /// </summary>
        void ClosePopup()
        {
            popup.IsOpen = false;
            EmployeeListView.Unfocus();
        }
        #endregion
        #region TaskGroupSearchBar
        /// <summary>
        /// The entry only opens the popup. Unfocusing it stops the soft keyboard from editing the
        /// entry itself, and the search bar inside the popup takes the text instead.
        /// </summary>
        void ShowGroupPopUp(object sender, FocusEventArgs e)
        {
            grouppopup.IsOpen = true;
            TaskGroupListView.Unfocus();
        }
        async void SearchBar_GroupTextChanged(object sender, TextChangedEventArgs e)
        {
            var newValue = e.NewTextValue;
            // Whitespace-only input counts as an empty filter, so the query returns the unfiltered
            // first page.
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }

            visitViewModel.TaskGroupName = newValue;

            //To Reset previous search
            visitViewModel.currentRowGroup = 0;

            // All five search boxes share one throttleCts, so typing in any of them cancels the
            // search still waiting in any other. Only the most recent keystroke on the page, after
            // 1500 ms of quiet, reaches the view model.
            try
            {
                //New timer for this search. Cancel any previous search. You could compare values here and not cancel if the newer 
                //search is a superset of the old search. For example, Searching for "dot" is a superset of "do", so you could continue.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                //Delayed Execute timer task
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token) // Wait for timer Milliseconds
                          .ContinueWith(async task =>
                          {
                              //search after the timer executed
                              await visitViewModel.GetTaskGroup();
                          }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext()); // Use the current synchronization context to run the continuation
            }
            catch
            {
               
            }
        }
        //Autocomplete dropdown selection changed
        void GroupListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // The group id is stored both on the save object and on the view model. GroupID is
            // what the task type query uses, so task types are cleared and reloaded from row 0.
            TaskGroupListView.Placeholder = string.Empty;
            var selectedItem = e.Item as TaskGroups;
            visitViewModel.saveVisitObj.taskgroupid = selectedItem.GroupId;
            TaskGroupListView.Placeholder = selectedItem.GroupName;
            visitViewModel.GroupID = selectedItem.GroupId;

            visitViewModel.saveVisitObj.tasktypeid = null;
            TaskTypeListView.Placeholder = resmgr.GetString("SelectTaskType", ci);
            visitViewModel.taskTypesList.Clear();
            visitViewModel.IsLoadOnDemandType = true;
            visitViewModel.currentRowType = 0;

            CloseGroupPopup();
            // Task type stays disabled until a group is chosen, because its list is scoped by
            // GroupID.
            TaskTypeListView.IsEnabled = true;

        }
        /// <summary>
        /// Paging stops once IsLoadOnDemandGroup turns false. A new group search restores paging by
        /// resetting currentRowGroup.
        /// </summary>
        void GroupListView_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (visitViewModel.IsLoadOnDemandGroup)
            {
                visitViewModel.TaskGroupCommand.Execute(null);
            }
        }
        void CloseGroupPopup()
        {
            grouppopup.IsOpen = false;
            TaskGroupListView.Unfocus();
        }
        #endregion

        #region TaskTypeGroupSearchBar
        void ShowTaskTypePopup(object sender, FocusEventArgs e)
        {
            tasktypepopup.IsOpen = true;
            TaskTypeListView.Unfocus();
        }
        async void SearchBar_TaskTypeTextChanged(object sender, TextChangedEventArgs e)
        {
            var newValue = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }
            visitViewModel.TaskTypeName = newValue;

            //To Reset previous search
            visitViewModel.currentRowType = 0;

            // A cancelled delay makes the awaited task throw, which the catch below absorbs.
            // OnlyOnRanToCompletion also keeps the continuation from running for a superseded
            // keystroke. So "a", "ab", "abc" typed within 1.5 s gives one GetTaskTypes call for
            // "abc".
            try
            {
                //New timer for this search. Cancel any previous search. You could compare values here and not cancel if the newer 
                //search is a superset of the old search. For example, Searching for "dot" is a superset of "do", so you could continue.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                //Delayed Execute timer task
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token) // Wait for timer Milliseconds
                          .ContinueWith(async task =>
                          {
                              //search after the timer executed
                              await visitViewModel.GetTaskTypes();
                          }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext()); // Use the current synchronization context to run the continuation
            }
            catch
            {
                
            }
        }
        //Autocomplete dropdown selection changed
        void TaskTypeListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // Task type is the last link in its chain, so choosing it resets nothing else.
            TaskTypeListView.Placeholder = string.Empty;
            var selectedItem = e.Item as TaskTypes;
            visitViewModel.saveVisitObj.tasktypeid = selectedItem.TaskTypeId;
            TaskTypeListView.Placeholder = selectedItem.TaskType;

            CloseTaskTypePopup();

        }
        /// <summary>
        /// IsLoadOnDemandType is set back to true whenever a new group is chosen.
        /// </summary>
        void TaskTypeListView_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (visitViewModel.IsLoadOnDemandType)
            {
                visitViewModel.TaskTypeCommand.Execute(null);
            }
        }
        void CloseTaskTypePopup()
        {
            tasktypepopup.IsOpen = false;
            TaskTypeListView.Unfocus();
        }
        #endregion
        #region ProductSearchBar
        void ShowProductPopup(object sender, FocusEventArgs e)
        {
            productpopup.IsOpen = true;
            ProductListView.Unfocus();
        }
        async void SearchBar_ProductTextChanged(object sender, TextChangedEventArgs e)
        {
            var newValue = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }
            visitViewModel.prdouctName = newValue;
            //To Reset previous search
            visitViewModel.currentRowProduct = 0;

            // Product search shares the token with the other lists. A product search still waiting
            // is dropped if the user types in the team or location box before 1500 ms pass.
            try
            {
                //New timer for this search. Cancel any previous search. You could compare values here and not cancel if the newer 
                //search is a superset of the old search. For example, Searching for "dot" is a superset of "do", so you could continue.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                //Delayed Execute timer task
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token) // Wait for timer Milliseconds
                          .ContinueWith(async task =>
                          {
                              //search after the timer executed
                              await visitViewModel.GetProductList();
                          }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext()); // Use the current synchronization context to run the continuation
            }
            catch
            {
                
            }
        }
        //Autocomplete dropdown selection changed
        void ProductListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // Product has no dependants, so only its own id and placeholder change.
            ProductListView.Placeholder = string.Empty;
            var selectedItem = e.Item as Products;
            visitViewModel.saveVisitObj.prdouctID = selectedItem.ProductID;
            ProductListView.Placeholder = selectedItem.ProductName;
            CloseProductPopup();

        }
        void ProductListView_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (visitViewModel.IsProductLoadOnDemand)
            {
                visitViewModel.ProductCommand.Execute(null);
            }
        }
        void CloseProductPopup()
        {
            productpopup.IsOpen = false;
            ProductListView.Unfocus();
        }

        #endregion

        #region LocationSearchBar
        void ShowLocationPopup(object sender, FocusEventArgs e)
        {
            locationpopup.IsOpen = true;
            LocationListView.Unfocus();
        }
        async void SearchBar_LocationTextChanged(object sender, TextChangedEventArgs e)
        {
            var newValue = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }
            visitViewModel.LocationName = newValue;
            //To Reset previous search
            visitViewModel.currentRowLocation = 0;

            // The continuation is scheduled on the UI synchronization context, so GetTaskLocation
            // can update bound collections without marshalling. The outer await ends when the
            // async lambda returns its first task, not when loading finishes.
            try
            {
                //New timer for this search. Cancel any previous search. You could compare values here and not cancel if the newer 
                //search is a superset of the old search. For example, Searching for "dot" is a superset of "do", so you could continue.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                //Delayed Execute timer task
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token) // Wait for timer Milliseconds
                          .ContinueWith(async task =>
                          {
                              //search after the timer executed
                              await visitViewModel.GetTaskLocation();
                          }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext()); // Use the current synchronization context to run the continuation
            }
            catch
            {
              
            }
        }
        //Autocomplete dropdown selection changed
        void LocationListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            LocationListView.Placeholder = string.Empty;
            var selectedItem = e.Item as TaskLocation;
            // A location maps to a schedule id, not a location id, on the saved visit.
            visitViewModel.saveVisitObj.scheduleID = selectedItem.ScheduleId;
            LocationListView.Placeholder = selectedItem.Name;
            CloseLocationPopup();

        }
        void LocationListView_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (visitViewModel.IsLoadOnDemandLocation)
            {
                visitViewModel.TaskLocationCommand.Execute(null);
            }
        }
        void CloseLocationPopup()
        {
            locationpopup.IsOpen = false;
            LocationListView.Unfocus();
        }
        #endregion      
        #region TeamSearchBar
        void ShowTeamPopup(object sender, FocusEventArgs e)
        {
            teampopup.IsOpen = true;
            TeamListView.Unfocus();
        }
        /// <summary>
        /// "In progress" (status 3) excludes close and reschedule. Unchecking any of the three is
        /// not tracked here, and clearing this box sets status back to 0 whatever the others show.
        /// </summary>
        private void DoingCheckBox_IsCheckedChanged(object sender, Telerik.XamarinForms.Primitives.CheckBox.IsCheckedChangedEventArgs e)
        {
            // Setting the other boxes to false raises their own changed handlers. Those run before
            // status is set to 3 on the next line.
            if (DoingCheckBox.IsChecked == true)
            {
                CloseCheckBox.IsChecked = false;
                RescheduleCheckBox.IsChecked = false;
                visitViewModel.saveVisitObj.status = 3;
            }
            else
            {
                visitViewModel.saveVisitObj.status = 0;
            }
        }

        async void SearchBar_TeamTextChanged(object sender, TextChangedEventArgs e)
        {
            var newValue = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                newValue = string.Empty;
            }
            visitViewModel.TeamName = newValue;

            //To Reset previous search
            visitViewModel.currentRowTeam = 0;

            // Team search is filtered in the view model by the chosen employee, so results depend
            // on employeeid set by the employee list tap.
            try
            {
                //New timer for this search. Cancel any previous search. You could compare values here and not cancel if the newer 
                //search is a superset of the old search. For example, Searching for "dot" is a superset of "do", so you could continue.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                //Delayed Execute timer task
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token) // Wait for timer Milliseconds
                          .ContinueWith(async task =>
                          {
                              //search after the timer executed
                              await visitViewModel.GetTeamMappingListByEmployee();
                          }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext()); // Use the current synchronization context to run the continuation
            }
            catch
            {
                
            }
        }
        //Autocomplete dropdown selection changed
        void TeamListView_ItemTapped(object sender, ItemTapEventArgs e)
        {
            // A team choice invalidates only the product, not the employee. The product list is
            // enabled only after a team has been picked.
            TeamListView.Placeholder = string.Empty;
            var selectedItem = e.Item as TaskAssignTeamModel;
            visitViewModel.saveVisitObj.teamid = selectedItem.TeamID;
            TeamListView.Placeholder = selectedItem.TeamName;
            visitViewModel.TeamID = selectedItem.TeamID;

            visitViewModel.saveVisitObj.prdouctID = null;
            ProductListView.Placeholder = resmgr.GetString("Select Product", ci);
            visitViewModel.productList.Clear();
            visitViewModel.IsProductLoadOnDemand = true;
            visitViewModel.currentRowProduct = 0;
            CloseTeamPopup();
            ProductListView.IsEnabled = true;
        }

        void CloseTeamPopup()
        {
            teampopup.IsOpen = false;
            TeamListView.Unfocus();
        }
        /// <summary>
        /// IsTeamLoadOnDemand is set back to true by every employee change.
        /// </summary>
        void TeamListView_LoadOnDemand(object sender, System.EventArgs e)
        {
            if (visitViewModel.IsTeamLoadOnDemand)
            {
                visitViewModel.TaskTeamCommand.Execute(null);
            }
        }
        #endregion
    }
}
