using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Services;
using ObveRia.ViewModels;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Request.ClaimRequest
{
    public partial class frmClaimRequests : ContentPage
    {
    }
}
