using System.Net.Http;
using Telerik.XamarinForms.DataControls.ListView;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media;
using Telerik.XamarinForms.DataControls;
using Xamarin.Essentials;
using ObveRia.Models;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApprove : ContentPage
    {
    }
}
