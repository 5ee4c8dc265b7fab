/*
 * A supervisor dashboard view that turns taps on summary lists, charts and status labels into
 * navigation to the attendance, leave or overtime approval pages. Each navigation handler reads
 * the month selected in cmrDatePicker at the moment of the tap and passes it to the page it
 * pushes, along with isTab. Most list and label handlers also pass a tab index. The constructor
 * creates one monthlyApprovalViewModel, and LoadSupervisorDashboard binds that same instance
 * again. Date changes from the custom picker are passed on to datePicker_DateSelected.
 */
using ObveRia.Models.Local;
using ObveRia.Pages.AttendanceApprove;
using ObveRia.Pages.LeaveApprove;
using ObveRia.Pages.OvertimeApprove;
using ObveRia.ViewModels.MonthlyApproval;
using Newtonsoft.Json.Linq;
using System;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viwMonthlyApproval : ContentView
	{
		/// <summary>
		/// Holds the view model created in the constructor, so LoadSupervisorDashboard can rebind
		/// that same instance instead of a new one.
		/// </summary>
		monthlyApprovalViewModel monthlyApprovalViewModel;
		/// <summary>
		/// Passed unchanged as the second argument to every approval page constructor below.
		/// </summary>
		private bool isTab;
		public viwMonthlyApproval()
		{
			// Set before InitializeComponent so bindings created while the XAML loads already
			// resolve against the view model.
			this.BindingContext = monthlyApprovalViewModel = new monthlyApprovalViewModel();
			InitializeComponent();
		}
		/// <summary>
		/// Reattaches the same view model instance so the dashboard keeps one source of data, and
		/// loads the current month.
		/// </summary>
		public void LoadSupervisorDashboard()
		{
			// The rebind and OnAppearing run on the main thread, because binding-context changes
			// touch the UI and callers may not be on the UI thread.
			Device.BeginInvokeOnMainThread(async () =>
			{
				BindingContext = monthlyApprovalViewModel;
				OnAppearing();
			});
		}
		private async void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
		{
			DateTime dtSelected = cmrDatePicker.DateSelecting;
			// Passes the same sender and arguments on, so a date change from the custom picker is
			// handled exactly like a normal date selection.
			datePicker_DateSelected(senderdate, e);
		}
		#region Summary
		private async void onTappedList(object sender, ItemTappedEventArgs e)
		{
			try
			{
				// The date is read when the tap happens, so the pushed page opens for the month
				// shown now, not the month shown when the list was built.
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = e.Item as SupervisorDashboard;
				if (chat != null)
				{
					// The Type comparisons are exact and case-sensitive; any other value, such as
					// "attendance", matches no branch and opens nothing.
					if (chat.Type == "Attendance")
					{
						// No tab index is given here, so the page uses whatever its two-argument
						// constructor chooses.
						await Navigation.PushAsync(new frmAttendanceApprove(dtSelected, isTab));
					}
					else if (chat.Type == "Leave")
					{
						await Navigation.PushAsync(new frmLeaveApprove(dtSelected, isTab));
					}
					else if (chat.Type == "Overtime")
					{
						await Navigation.PushAsync(new frmOvertimeApprove(dtSelected, isTab));
					}
				}
			}
			catch (Exception ex)
			{
			}

		}

		/// <summary>
		/// Chart taps need no tapped item and open the page without a tab index.
		/// </summary>
		private async void OnTapLeaveChart(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				await Navigation.PushAsync(new frmLeaveApprove(dtSelected, isTab));
			}
			catch (Exception ex)
			{
			}

		}

		private async void OnTapAttendanceChart(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				await Navigation.PushAsync(new frmAttendanceApprove(dtSelected, isTab));
			}
			catch (Exception ex)
			{
			}

		}
		/// <summary>
		/// Opens the attendance page for any SupervisorDashboard item without checking Type, unlike
		/// the leave and overtime list handlers.
		/// </summary>
		private async void onTappedList_Attendance(object sender, ItemTappedEventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = e.Item as SupervisorDashboard;
				// List taps all use tab index 3. Label taps use 0 for pending, 1 for approved and
				// 2 for rejected.
				int tabId = 3;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmAttendanceApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void onTappedList_Leave(object sender, ItemTappedEventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = e.Item as SupervisorDashboard;
				int tabId = 3;
				if (chat != null)
				{
					// Items whose Type is not "Leave" are ignored even when they are
					// SupervisorDashboard rows.
					if (chat.Type == "Leave")
					{
						await Navigation.PushAsync(new frmLeaveApprove(dtSelected, isTab, tabId));
					}
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void onTappedList_Overtime(object sender, ItemTappedEventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = e.Item as SupervisorDashboard;
				int tabId = 3;
				if (chat != null && chat.Type == "Overtime")
				{
					await Navigation.PushAsync(new frmOvertimeApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		/// <summary>
		/// Label handlers take the row from the gesture's Parameter rather than from a list item.
		/// </summary>
		private async void AttlblApproved_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				// If e is not a TappedEventArgs, the cast throws and the catch ends the handler
				// without navigating. A null or non-dashboard Parameter also leads to no
				// navigation.
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 1;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmAttendanceApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void AttlblPending_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 0;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmAttendanceApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void AttlblReject_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 2;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmAttendanceApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		/// <summary>
		/// Same pattern as the attendance label handlers, but it pushes the leave approval page.
		/// </summary>
		private async void LeavelblApproved_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 1;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmLeaveApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void LeavelblPending_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 0;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmLeaveApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void LeavelblReject_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 2;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmLeaveApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		/// <summary>
		/// Same pattern again for the overtime approval page, with the same 0/1/2 tab mapping.
		/// </summary>
		private async void OvertimelblApproved_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 1;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmOvertimeApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void OvertimelblPending_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 0;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmOvertimeApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		private async void OvertimelblReject_TapEvent(object sender, EventArgs e)
		{
			try
			{
				DateTime dtSelected = cmrDatePicker.DateSelecting;
				var chat = ((TappedEventArgs)e).Parameter as SupervisorDashboard;
				int tabId = 2;
				if (chat != null)
				{
					await Navigation.PushAsync(new frmOvertimeApprove(dtSelected, isTab, tabId));
				}
			}
			catch (Exception ex)
			{
			}

		}
		#endregion
	}
}
