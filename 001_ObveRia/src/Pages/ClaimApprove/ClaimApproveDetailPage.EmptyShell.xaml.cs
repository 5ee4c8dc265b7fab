using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimApprove
{
    public partial class ClaimApproveDetailPage : ContentPage
    {
    }
}
