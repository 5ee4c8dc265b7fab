using Acr.UserDialogs;
using ObveRia.AppContainer.Pages;
using ObveRia.BusinessObjects.General;
using ObveRia.BusinessObjects.LeaveRequest;
using ObveRia.Dependency;
using ObveRia.Managers;
using ObveRia.Pages.General;
using ObveRia.Utilities;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.ViewModels.PrivateMessage;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveRequestDetail : ContentPage
    {
    }
}
