/*
 * When the page appears, and whenever a date is picked, the view model's SelectDate is set to a
 * JObject whose FromDate is the first day of the chosen month. LoadItemsCommand then runs, and any
 * exception is swallowed.
 */
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;

namespace ObveRia.Pages.Dashboard
{
    public partial class viwMonthlyApproval
    {
        protected async void OnAppearing()
        {
            try
            {
                cmrDatePicker.DateSelecting = DateTime.Now.Date;
                var now = DateTime.Now;
                // The day is dropped, so the 17th of a month becomes day 1 of that same month and
                // year.
                var customDate = new DateTime(now.Year, now.Month, 1);
                monthlyApprovalViewModel.SelectDate = new JObject
                                {
                                    { "FromDate", customDate },
                                };
                // This runs after SelectDate is assigned, so the load sees the new month.
                monthlyApprovalViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception)
            {
            }
        }

        private async void datePicker_DateSelected(object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            try
            {
                var selected = ((DatePicker)sender).Date;
                // The picker's day is ignored, so any date in a month yields the same FromDate.
                var customDateX = new DateTime(selected.Year, selected.Month, 1);
                monthlyApprovalViewModel.SelectDate = new JObject
                                {
                                    { "FromDate", customDateX },
                                };
                monthlyApprovalViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
