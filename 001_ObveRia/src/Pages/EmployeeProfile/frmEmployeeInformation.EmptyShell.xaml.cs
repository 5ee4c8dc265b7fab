using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.EmployeeProfile
{
    public partial class frmEmployeeInformation : ContentPage
    {
    }
}
