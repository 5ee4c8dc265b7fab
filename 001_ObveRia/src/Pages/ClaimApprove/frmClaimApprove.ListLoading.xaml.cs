/*
 * Loads the first page of claim-approval records: getSource builds a JSON body with a date range
 * and paging values, stores it with a request header on ClaimApproveViewModel, runs its
 * LoadItemsCommand, then takes the view model's AttendanceApproveSource as the page's
 * ClaimApproveSource. Any exception inside the method is caught and discarded.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ObveRia.ViewModels;
using Plugin.Messaging;
using Rg.Plugins.Popup.Extensions;

using Plugin.Connectivity;
using Microsoft.AppCenter.Crashes;
using Plugin.Multilingual;
using System.Collections.Generic;
using Acr.UserDialogs;
using XF.Material.Forms.UI.Dialogs;
using Rg.Plugins.Popup.Pages;

using Telerik.XamarinForms.DataControls.ListView;
using Predicate = System.Predicate<object>;

using Utils = ObveRia.Resources.AppResources;
using MvvmHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObveRia.Pages.ClaimApprove
{
    public partial class frmClaimApprove : ContentPage
    {
        async void getSource()
        {
            try
            {
                var nowDate = DateTime.Now;
                var date_now_Month = nowDate.Month;
                var firstOfMonth = new DateTime(nowDate.Year, nowDate.Month, 1);
                // The last day of the current month is the first of next month minus one day.
                var lastOfMonth = firstOfMonth.AddMonths(1).AddDays(-1);

                JObject json = new JObject();
                
            // Both month and year are compared, so a pick of the same month in another year is
            // honoured.
            if(this.dateselection.Month != date_now_Month || this.dateselection.Year != nowDate.Year)
            {
                var dateSelect = this.dateselection;
                // The range starts on the picked day itself, not on the first of its month, so a
                // pick on the 10th ends on the 9th of the next month.
                lastOfMonth = dateSelect.AddMonths(1).AddDays(-1);
                json.Add("FromDate", dateSelect);
                json.Add("ToDate", lastOfMonth);
            }
                else
                {
                    json.Add("FromDate", firstOfMonth);
                    json.Add("ToDate", lastOfMonth);
                }

                // Paging starts at row 1 with 15 rows per request.
                json.Add("Cur_Row", 1);
                json.Add("limitRow", 15);

                Dictionary<string, string> headers = new Dictionary<string, string>
{
            { "currentMenu", "Claim Approve" }
        };
                // All three view-model values are assigned before the command runs.
                this.ClaimApproveViewModel.PostDataObject = json;
                this.ClaimApproveViewModel.Headers = headers;
                this.ClaimApproveViewModel.IsFirstTimeFunction = true;
                this.ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                this.ClaimApproveSource = this.ClaimApproveViewModel.AttendanceApproveSource;
            }
            catch (Exception) { }

        }

    }
}
