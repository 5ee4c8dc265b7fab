using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    public partial class DashboardPage : ContentPage
    {

    }
}
