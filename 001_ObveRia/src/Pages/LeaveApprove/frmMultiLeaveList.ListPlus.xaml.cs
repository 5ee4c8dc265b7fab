/*
 * On the multi-leave list page, a list selection whose action string matches opens a detail page
 * for the selected leave application, while any other action does nothing.
 */
using ObveRia.HelpControl.ListPlus;
using ObveRia.ModelXamForms.LeaveApprove;
using ObveRia.Pages.Process;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMultiLeaveList : ContentPage {
        private void ListPlus_ItemSelected(object sender, ListPlusSelectedEventArgs e) {
            switch (e.Action) {
                case "ListPlus_ItemSelected":
                    // A selected item of any other type makes this cast throw
                    // InvalidCastException.
                    Navigation.PushAsync(new frmMlvDetail((clsMobileStaffApprove_Multiple_Leave_Apps)e.SelectedItem));
                    break;
                default:
                    break;
            }
        }
    }
}
