using Xamarin.Forms;

namespace ObveRia.Pages.Dashboard
{
    
    public partial class DashboardPage :
        ContentPage
    {
    }
}
