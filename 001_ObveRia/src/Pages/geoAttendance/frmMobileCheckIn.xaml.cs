/*
 * Code-behind for a Xamarin.Forms tabbed page whose layout is loaded from its XAML at
 * construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.geoAttendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMobileCheckIn : TabbedPage
    {
        public frmMobileCheckIn()
        {
            // Loads the XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
