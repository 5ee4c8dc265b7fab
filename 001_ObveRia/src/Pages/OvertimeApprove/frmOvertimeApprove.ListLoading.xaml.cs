/*
 * Loads the overtime requests awaiting approval for one month. It builds a JSON request body with
 * a date range, a paging start and fixed filter values, stores it with a menu header on the view
 * model, runs the view model's load command, then binds the page to the view model's collection
 * and re-enables the lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ObveRia.Pages.OvertimeApprove.SingleorDoubleOT;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;
using ObveRia.Services;
using System.Net.Http;
using ObveRia.Models;
using MvvmHelpers;
using Telerik.XamarinForms.Input;
using ObveRia.Models.Local;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
        /// <summary>
        /// Being static, this one list is shared by every instance of this page.
        /// </summary>
        public static List<OvertimeRequest> Lst_Att_Req = new List<OvertimeRequest>();

        private async void Load()
        {
            try
            {
                DateTime thisMonthdt = DateTime.Now;
                var thismonth = thisMonthdt.Month;
                // The list stays disabled while the request is prepared and the command runs, and
                // is enabled again after the page is bound to the results.
                overtime_request_list.IsEnabled = false;
                // Paging restarts at row 1 and is sent as Cur_Row, with limitRow 10 rows per page.
                OvertimeApproveViewModel.currentRow = 1;
              
                DateTime thismonthstartdt = DateTime.Now;
                DateTime temp = new DateTime(thismonthstartdt.Year, thismonthstartdt.Month, 1);
                // The month's last day is the first of the next month minus one day, so a 30-day
                // month ends on day 30.
                DateTime thismonthenddt = temp.AddMonths(1).AddDays(-1);

                var objs = new JObject();
                // The month and the year are both compared, so only the current month of the
                // current year uses the current range.
                if (dateselection.Month != thismonth || dateselection.Year != thisMonthdt.Year)
                {
                    // The selected date is used as the start unchanged, so a selection on day 15
                    // gives a range ending on day 14 of the next month.
                    DateTime dateselectionmonthstartdt = dateselection;
                    DateTime dateselectionmonthenddt = dateselectionmonthstartdt.AddMonths(1).AddDays(-1);

                    objs.Add("FromDate", dateselectionmonthstartdt);
                    objs.Add("ToDate", dateselectionmonthenddt);
                }
                else
                {
                    objs.Add("FromDate", temp);
                    objs.Add("ToDate", thismonthenddt);
                }

                objs.Add("valCri", "RefreshAllEmployee");
                objs.Add("RType", "1");
                objs.Add("Cur_Row", OvertimeApproveViewModel.currentRow);
                objs.Add("limitRow", 10);
                objs.Add("showApproved", "0");
                var headers = new Dictionary<string, string>()
                {
                    {"currentMenu", "OT Approve"}
                };
                // These values must be set before the command executes, because the command is run
                // with no parameter.
                OvertimeApproveViewModel.PostDataObject = objs;
                OvertimeApproveViewModel.Headers = headers;
                OvertimeApproveViewModel.IsFirstTimeFunction = true;
                OvertimeApproveViewModel.LoadItemsCommand.Execute(null);

                OvertimeApproveSource = OvertimeApproveViewModel.OvertimeApproveSource;
                overtime_request_list.IsEnabled = true;
                ListViewOvertimeRequest.IsEnabled = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
