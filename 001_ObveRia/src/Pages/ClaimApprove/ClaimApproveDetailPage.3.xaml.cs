using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimApproveDetailPage : ContentPage
    {
    }
}
