using ObveRia.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	public partial class frmLate : ContentPage
	{
		public frmLate()
		{
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			try
			{
				await Task.Run(async () =>
				{
					// Stack changes must run on the UI thread, so the work is marshalled back from
					// the background task.
					Device.BeginInvokeOnMainThread(() =>
					{
						// Works on a copy of the stack, so pages can be removed from the live
						// stack while this loop runs.
						var Navigation_Page = Navigation.NavigationStack.ToList();
						// Drops the top entry (this page) from the copy so it is never removed.
						Navigation_Page.RemoveAt(Navigation_Page.Count - 1);
						foreach (var X in Navigation_Page)
						{
							// Keeps the shell's root (null), any page titled "Dashboard" or sharing
							// this page's title; every other page under this one is removed,
							// leaving the dashboard as the back target. A page opened from the
							// attendance history keeps the history beneath it.
							if (X != null && X.Title != "Dashboard" && X.Title != Title && !isAttendanceSummary)
							{
								Navigation.RemovePage(X);
							}
						}
					});
				});
			}
			catch (Exception) { }
		}
	}
}
