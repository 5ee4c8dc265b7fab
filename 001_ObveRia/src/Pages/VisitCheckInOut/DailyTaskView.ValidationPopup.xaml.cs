/*
 * Checks the task form's type picker and text fields, adds a message to an alert popup for each
 * one left null, shows that popup through the dialog navigation and returns a fixed string. The
 * checks are independent, so every missing field gets its own line, in form order.
 */
using System;
using System.Threading.Tasks;
using ObveRia.Models;
using ObveRia.PopUpViews;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.VisitCheckInOut
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DailyTaskView : ContentView
    {
        /// <summary>
        /// Asynchronous method to show validation 
        /// </summary>
        /// <returns>Detail String</returns>
        public async Task<string> ShowValidation()
        {
            // The popup is built first so each check below can append its message to DetailItems.
            var popup = new AlertPopupView();
            popup.Title = "Please fill below details";

            if (TaskTypeCodeEN.SelectedItem == null)
            {
                popup.DetailItems.Add("Task Type is empty, please select");

            }
            // Only null counts as missing for these text fields.
            if (TaskTitle.Text == null)
            {
                popup.DetailItems.Add("Task title is empty, please fill");

            }
            if (TaskComment.Text == null)
            {
                popup.DetailItems.Add("Task comment is empty, please fill");

            }
            if (TaskDueDate.Text == null)
            {
                popup.DetailItems.Add("Task Date is empty, please fill");

            }
            if (TaskTime.Text == null)
            {
                popup.DetailItems.Add("Task Time is empty, please fill");

            }

            // The popup is pushed after all checks have run. The returned text is the same
            // whichever fields were missing.
            await DialogNavigation.PushPopupAsync(popup);
            return "Details to fill";
        }
    }
}
