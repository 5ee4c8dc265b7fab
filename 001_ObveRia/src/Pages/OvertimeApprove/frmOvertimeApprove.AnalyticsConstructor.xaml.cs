/*
 * Records a page-view analytics event when the page is built and, when it appears, links the list
 * view's pull-to-refresh to reloading data through the page's view model. Errors in either step
 * are sent to analytics, the log and debug output, not thrown.
 */
using ObveRia.Class;
using ObveRia.Services;
using ObveRia.ViewModels.OvertimeApprove;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.OvertimeApprove
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmOvertimeApprove : ContentPage
	{
		private bool isRefreshedHooked;
        public frmOvertimeApprove ()
		{
			try
			{
				InitializeComponent();

				// Analytics Tracking
				Analytics.TrackEvent("MENU=IOT:TOPIC[Claim and Approve]:PAGE[Overtime Approval]");
			}
			catch (Exception ex)
			{
				Analytics.TrackEvent("Error caught : " + ex.ToString());
				GlobalMethod.writeToLog(ex.ToString(), azuAppLogs.Errorlevel.Fatal);
				Debug.WriteLine(ex.Message);
			}
		}

		protected override void OnAppearing()
		{
			try
			{
				// Reassigned on every appearance, unlike the handler below, which is attached only
				// once.
				lvwApproveViewCell.BindingContext = rlvApprovalList;

				// The handler is attached only on the first appearance, so each refresh runs the
				// loads once.
				if (!isRefreshedHooked)
				{
				isRefreshedHooked = true;
				lvwApproveViewCell.Refreshed += async (sender, e) =>
				{
					var ui = BindingContext as OvertimeApproveViewModel;
					// Loading finishes before the search runs; this handler runs on later
					// refreshes, outside the surrounding try block.
					await ui.loadData();
					await ui.btnSearch();

					await Task.Delay(250);
					// Clearing IsRefreshing after the short delay ends the pull-to-refresh
					// indicator.
					lvwApproveViewCell.IsRefreshing = false;
				};
				}
			}
			catch (Exception ex)
			{
				Analytics.TrackEvent("Error caught : " + ex.ToString());
				GlobalMethod.writeToLog(ex.ToString(), azuAppLogs.Errorlevel.Fatal);
				Debug.WriteLine(ex.Message);
			}
		}
	}
}
