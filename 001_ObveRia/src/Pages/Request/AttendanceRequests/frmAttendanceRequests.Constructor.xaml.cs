/*
 * Constructs the attendance requests page and loads its XAML-defined layout.
 */
using ObveRia.ViewModels.Request.AttendanceRequests;
using Xamarin.Forms;

namespace ObveRia.Pages.Request.AttendanceRequests
{
    public partial class frmAttendanceRequests : ContentPage
    {
        public frmAttendanceRequests()
        {
            // Named XAML controls stay null until this call runs.
            InitializeComponent();
        }
    }
}
