/*
 * Sets the visibility of the floating menu entries from the user's permissions. MainService is
 * asked once per module in a fixed order, and each call is awaited before the next. An answer of
 * "N" hides the module's entries. Any other answer is split on '|' and read field by field: "Y"
 * shows an entry and anything else hides it.
 */
using ObveRia.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class frmLate : ContentPage
	{
		MainService _MainService = new MainService();

		async void CheckPermission()
		{
			string strResult;
			strResult = await _MainService.CheckUserPermission(CommonConstant.User.FID, CommonConstant.ModuleMenuItem.Attendance);
			if (strResult == "N")
			{
				MenuNewAttendance4.IsVisible = false;
			}
			else
			{
				string[] Results = strResult.Split('|');
				// Attendance needs at least four fields and reads fields 0, 2 and 3; field 1 is
				// not used. With three fields or fewer, the three entries keep their current
				// visibility. For example, "Y|N|Y|N" shows attendance and late and hides absent.
				if (Results.Length > 3)
				{
					if (Results[0] == "Y")
						MenuNewAttendance4.IsVisible = true;
					else
						MenuNewAttendance4.IsVisible = false;
					if (Results[2] == "Y")
						MenuNewLate4.IsVisible = true;
					else
						MenuNewLate4.IsVisible = false;
					if (Results[3] == "Y")
						MenuNewAbsent4.IsVisible = true;
					else
						MenuNewAbsent4.IsVisible = false;
				}
			}
			strResult = await _MainService.CheckUserPermission(CommonConstant.User.FID, CommonConstant.ModuleMenuItem.OnLeave);
			if (strResult == "N")
			{
				MenuNewOff4.IsVisible = false;
			}
			else
			{
				string[] Results = strResult.Split('|');
				// The other modules read only field 0. Split returns at least one element, so an
				// answer without '|' is read whole; "Y" shows the entry.
				if (Results.Length > 0)
				{
					if (Results[0] == "Y")
						MenuNewOff4.IsVisible = true;
					else
						MenuNewOff4.IsVisible = false;
				}
			}
			strResult = await _MainService.CheckUserPermission(CommonConstant.User.FID, CommonConstant.ModuleMenuItem.PendingApproval);
			if (strResult == "N")
			{
				MenuNewPending4.IsVisible = false;
			}
			else
			{
				var Results = strResult.Split('|');
				if (Results.Length > 0)
				{
					if (Results[0] == "Y")
						MenuNewPending4.IsVisible = true;
					else
						MenuNewPending4.IsVisible = false;
				}
			}
			strResult = await _MainService.CheckUserPermission(CommonConstant.User.FID, CommonConstant.ModuleMenuItem.Overtime);
			if (strResult == "N")
			{
				MenuNewOverTime4.IsVisible = false;
			}
			else
			{
				var Results = strResult.Split('|');
				if (Results.Length > 0)
				{
					if (Results[0] == "Y")
						MenuNewOverTime4.IsVisible = true;
					else
						MenuNewOverTime4.IsVisible = false;
				}
			}
			strResult = await _MainService.CheckUserPermission(CommonConstant.User.FID, CommonConstant.ModuleMenuItem.LeaveEarly);
			if (strResult == "N")
			{
				MenuNewEarly4.IsVisible = false;
			}
			else
			{
				var Results = strResult.Split('|');
				if (Results.Length > 0)
				{
					if (Results[0] == "Y")
						MenuNewEarly4.IsVisible = true;
					else
						MenuNewEarly4.IsVisible = false;
				}
			}
		}
	}
}
