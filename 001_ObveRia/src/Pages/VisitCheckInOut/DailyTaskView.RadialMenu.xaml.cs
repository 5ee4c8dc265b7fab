/*
 * Builds a radial menu of daily tasks. The constructor loads the task set for the current account
 * type, sets every item's AvailableTimes to 1 when the server time is before a fixed cutoff, and
 * shows the no-task panel when there are no add items. It then binds the set to the view. Choosing
 * a menu item shows a toast for completed or unavailable tasks, or otherwise opens a DailyTask
 * page.
 */
using Acr.UserDialogs;
using System;
using Telerik.XamarinForms.DataControls.RadialMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyTaskView : ContentView
    {
        public DailyTaskView()
        {
            try
            {
                InitializeComponent();
                var setting = (Setting_B_FNQ02Q3)App.FNQ02Q3Data;
                var dt = ResourceFtraget.GetTask((int)setting.MyAccount.AccountType);
                if (Extension.ConvertTM(setting.AssignServerDatetimeTM) < new DateTime(2023, 6, 2))
                {
                    foreach (var item in dt.DtAddItems)
                    {
                        item.AvailableTimes = 1;
                    }
                    foreach (var item in dt.ClientTasks)
                    {
                        item.AvailableTimes = 1;
                    }
                    // Only the warehouse add list is checked for null or empty before the loop.
                    if (dt.WarehouseTask.DtAddItems != null && dt.WarehouseTask.DtAddItems.Count > 0)
                    {
                        foreach (var item in dt.WarehouseTask.DtAddItems)
                        {
                            item.AvailableTimes = 1;
                        }
                    }
                    foreach (var item in dt.WarehouseTask.DtItems)
                    {
                        item.AvailableTimes = 1;
                    }

                }
                // scrNoTask is only ever made visible here, never hidden.
                if (dt == null || dt.DtAddItems == null || dt.DtAddItems.Count == 0)
                {
                    scrNoTask.IsVisible = true;
                }

                // Binding happens after the AvailableTimes changes, so the menu shows the updated
                // values.
                this.BindingContext = dt;
            }
            catch (Exception ex)
            {
                // If an exception is thrown before the binding line, the view is left without a
                // binding context.
                UserDialogs.Instance.Alert(ex.ToString());
            }

        }

        private void RadialMenu_OnSelected(object sender, RadialMenuItemEventArgs e)
        {
            SCTaskPoperty taskProperty = e.Item as SCTaskPoperty;
            switch (taskProperty.Status)
            {
                case DailyTaskStatus.completed:
                    UserDialogs.Instance.Toast(ResourceLang.TaskIsCompleted);
                    break;
                case DailyTaskStatus.not_available:
                    UserDialogs.Instance.Toast(ResourceLang.TaskNotAvailable);
                    break;
                // Any status other than completed or not_available opens the page, and PushAsync
                // is not awaited.
                default:
                    Navigation.PushAsync(new DailyTask(taskProperty.MyReportType));
                    break;
            }
        }
    }
}
