using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Pages.Employees;
using ObveRia.Statics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm_LeaveRequest : ContentPage
    {
        public frm_LeaveRequest()
        {
            this.InitializeComponent();

            // Named controls are assigned by InitializeComponent, so selecting the first segment
            // must come after it.
            this.controlCase.SelectedIndex = 0;
        }
    }
}
