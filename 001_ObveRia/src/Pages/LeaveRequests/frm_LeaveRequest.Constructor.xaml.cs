/*
 * Builds the frm_LeaveRequest page from its XAML markup when constructed.
 */
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveRequests
{
    public partial class frm_LeaveRequest : ContentPage
    {
        public frm_LeaveRequest()
        {
            // Named XAML elements stay null until this call creates them.
            this.InitializeComponent();
        }
    }
}
