/*
 * Event handlers for a filter view copy date-picker, checkbox, picker and numeric-input changes
 * into the class's filter fields. The two date handlers share resetStatus: while it is set, an
 * incoming date change is ignored and the flag cleared instead.
 */
using System;
using Xamarin.Forms;
using Telerik.XamarinForms.Primitives.CheckBox;
namespace ObveRia.Pages.FilterforPages {
	public partial class FilterforPagesIOScontent : ContentView {
		void DOR_FromDateSelected(object sender, Xamarin.Forms.DateChangedEventArgs e) {
			// Clearing the flag means one change is skipped per set, and since both pickers share
			// it, whichever fires first consumes it.
			if (!resetStatus) {
				fromdor = e.NewDate;
				dorfrom.FontSize = 12;
				dorfrom.Text = fromdor.Date.ToString();
			} else {
				resetStatus = false;
			}
		}
		void DOR_ToDateSelected(object sender, Xamarin.Forms.DateChangedEventArgs e) {
			if (!resetStatus) {
				todor = e.NewDate;
				dorto.Text = todor.Date.ToString();
				dorto.FontSize = 12;
			} else {
				resetStatus = false;
			}
		}
		void resign_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e) {
			includeresign = e.NewValue.Value;
		}
		void active_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e) {
			includeactive = e.NewValue.Value;
		}
		void inactive_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e) {
			includeinactive = e.NewValue.Value;
		}
		void resignthismonth_IsCheckedChanged(object sender, IsCheckedChangedEventArgs e) {
			includeresignthismonth = e.NewValue.Value;
		}
		void ServiceMonth_SelectedIndexChanged(object sender, EventArgs e) {
			var itemSelected = (sender as Picker).SelectedItem;
			// "Under" maps to 1, "Over" to 2, and any other item, null included, maps to 3,
			// meaning match both.
			if (Equals(itemSelected, "Under")) {
				serviceMstatus = 1;
			} else if (Equals(itemSelected, "Over")) {
				serviceMstatus = 2;
			} else {
				serviceMstatus = 3;
			}
		}
		void servicemonth_ValueChanged(object sender, Telerik.XamarinForms.Input.NumericInput.ValueChangedEventArgs e) {
			// Convert.ToInt32 rounds a fractional value to the nearest integer, ties to even, so
			// 2.5 gives 2.
			serviceMonth = Convert.ToInt32(e.NewValue);
		}
	}
}
