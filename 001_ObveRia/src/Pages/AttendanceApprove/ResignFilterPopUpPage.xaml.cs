/*
 * Shows a popup with one checkbox for including employees who resign this month, seeded from and
 * saved back to a shared App flag that the page type picks, and broadcast over MessagingCenter so
 * the opening page can react.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace ObveRia.Pages.AttendanceApprove
{
	public partial class ResignFilterPopUpPage : Rg.Plugins.Popup.Pages.PopupPage
	{
		bool includeResignthismonth;
		string pageType;
		/// <summary>
		/// PageType must be "AttendanceApprove", "LeaveApprove" or "OTApprove" to load a saved
		/// flag; any other value leaves the local flag false.
		/// </summary>
		public ResignFilterPopUpPage(string PageType)
		{
			this.InitializeComponent();
			pageType = PageType;
			if (pageType == "AttendanceApprove")
			{
				this.checkResignthismonth.IsChecked = App.isAttIncludeResignthisMonth;
				includeResignthismonth = App.isAttIncludeResignthisMonth;
			}
			else if (pageType == "LeaveApprove")
			{
				this.checkResignthismonth.IsChecked = App.isLeaveIncludeResignthisMonth;
				includeResignthismonth = App.isLeaveIncludeResignthisMonth;
			}
			else if (pageType == "OTApprove")
			{
				this.checkResignthismonth.IsChecked = App.isOTIncludeResignthisMonth;
				includeResignthismonth = App.isOTIncludeResignthisMonth;
			}
		}

		/// <summary>
		/// The local flag, not the checkbox, decides the toggle direction, so the two are always
		/// set together.
		/// </summary>
		void checkResignthismonth_Tapped(System.Object sender, System.EventArgs e)
		{
			try
			{
				if (includeResignthismonth == true)
				{
					this.checkResignthismonth.IsChecked = false;
					includeResignthismonth = false;
				}
				else
				{
					this.checkResignthismonth.IsChecked = true;
					includeResignthismonth = true;
				}

				// Only the three known page types store the new value and send a message; any
				// other type still closes the popup.
				if (pageType == "AttendanceApprove")
				{
					App.isAttIncludeResignthisMonth = includeResignthismonth;
					MessagingCenter.Send(this, "AttendanceIncludeResignthismonth", includeResignthismonth);

				}
				else if (pageType == "LeaveApprove")
				{
					App.isLeaveIncludeResignthisMonth = includeResignthismonth;
					MessagingCenter.Send(this, "LeaveIncludeResignthismonth", includeResignthismonth);
				}
				else if (pageType == "OTApprove")
				{
					App.isOTIncludeResignthisMonth = includeResignthismonth;
					MessagingCenter.Send(this, "OTIncludeResignthismonth", includeResignthismonth);

				}
				// Every tap ends here, so one tap both changes the filter and dismisses the popup.
				PopupNavigation.Instance.PopAsync(true);
			}
			catch (Exception ex)
			{

			}

		}
	}
}
