/*
 * Shows a Xamarin.Forms page whose content is built from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveApprove : ContentPage
    {
        public frmLeaveApprove()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
