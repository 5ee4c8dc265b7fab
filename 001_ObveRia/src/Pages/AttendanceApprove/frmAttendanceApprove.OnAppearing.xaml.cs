/*
 * Builds the filter request for the attendance-approval list and hands it to the page's view
 * model, both when the page appears and when the user pulls to refresh. Each handler puts a
 * one-month date range and paging fields into a JObject and a menu name into a header dictionary.
 * It sets both on the view model, runs one of its load commands, then takes the view model's
 * resulting source. Exceptions in either handler are caught and discarded.
 */
using System;
using ObveRia.Services;
using ObveRia.ViewModels;
using ObveRia.Views;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace ObveRia.Pages.AttendanceApprove
{
	public partial class frmAttendanceApprove : ContentPage
	{
		/// <summary>
		/// Static, so one list is shared by every instance of the page.
		/// </summary>
		public static List<Models.Local.AttendanceRequest> Lst_Att_Req = new List<Models.Local.AttendanceRequest>();



		protected override async void OnAppearing()
		{
			try
			{
			DateTime DateNow = DateTime.Now;
			int dateMonth = DateNow.Month;
			DateTime FirstDay = new DateTime(DateNow.Year, DateNow.Month, 1);
			// Last day of the current month: the 1st plus one month, minus one day, so the 1st of
			// a 30-day month gives the 30th.
			DateTime LastDay = FirstDay.AddMonths(1).AddDays(-1);
			
					JObject Oj = new JObject();
					Oj.Add("valCri", "RefreshAllEmployee");


			
			// Only the month is compared, not the year. When it differs, the range runs from the
			// selected date to one month later minus a day, so a selection on the 15th ends on the
			// 14th of the next month.
			if (dateselection.Month != dateMonth)
			{
				DateTime dateselectionfirst = dateselection;
				DateTime dateselectionlast = dateselectionfirst.AddMonths(1).AddDays(-1);
				
						Oj.Add("FromDate", dateselectionfirst);
						Oj.Add("ToDate", dateselectionlast);
			}
					else
					{
						Oj.Add("FromDate", FirstDay);
						Oj.Add("ToDate", LastDay);
					}	
				Oj.Add("IsInit", true);
				Oj.Add("RType", "0");
				Oj.Add("NormalView", true);
				Oj.Add("Cur_Row", "1");
				Oj.Add("limitRow", 10);
				Oj.Add("showApproved", false);
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("currentMenu", "Attendance Approve");



				AttendanceApproveViewModel.PostDataObject = Oj;
				AttendanceApproveViewModel.Headers = dic;
				AttendanceApproveViewModel.IsFirstTimeFunction = true;
				AttendanceApproveViewModel.LoadItemsCommand.Execute(null);
				AttendanceApproveSource = AttendanceApproveViewModel.AttendanceApproveSource;							
			}
			catch (Exception)
			{
			}
		}

		protected async void OnRefreshing(object sender, EventArgs e)
		{
			try
			{
					DateTime DateNow = DateTime.Now;
					int dateMonth = DateNow.Month;
					DateTime FirstDay = new DateTime(DateNow.Year, DateNow.Month, 1);
					DateTime LastDay = FirstDay.AddMonths(1).AddDays(-1);
					JObject Oj = new JObject();
					Oj.Add("valCri", "RefreshAllEmployee");
					if (dateselection.Month != dateMonth)
					{
						DateTime dateselectionfirst = dateselection;
						DateTime dateselectionlast = dateselectionfirst.AddMonths(1).AddDays(-1);

						Oj.Add("FromDate", dateselectionfirst);
						Oj.Add("ToDate", dateselectionlast);
					}
					else
					{
						Oj.Add("FromDate", FirstDay);
						Oj.Add("ToDate", LastDay);
					}
					Oj.Add("IsInit", true);
					Oj.Add("RType", "0");
					Oj.Add("NormalView", true);
					Oj.Add("Cur_Row", "1");
					Oj.Add("limitRow", 10);
					Oj.Add("showApproved", false);
					Dictionary<string, string> dic = new Dictionary<string, string>();
					dic.Add("currentMenu", "Attendance Approve");							
					AttendanceApproveViewModel.PostDataObject = Oj;
					AttendanceApproveViewModel.Headers = dic;
					AttendanceApproveViewModel.IsFirstTimeFunction = true;
					// Same request as OnAppearing, but run through the refresh command instead of
					// the initial load command.
					AttendanceApproveViewModel.LoadRefreshCommand.Execute(null);
					AttendanceApproveSource = AttendanceApproveViewModel.AttendanceApproveSource;
				
				// Stops the pull-to-refresh indicator after the refresh command has been run.
				ListViewAttendanceRequest.EndRefresh(false);
			}
			catch (Exception)
			{
			}
		}
	}
}
