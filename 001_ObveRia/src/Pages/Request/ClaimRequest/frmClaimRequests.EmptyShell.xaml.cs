using Xamarin.Forms;

namespace ObveRia.Pages.Request.ClaimRequest
{
    public partial class frmClaimRequests : ContentPage
    {
    }
}
