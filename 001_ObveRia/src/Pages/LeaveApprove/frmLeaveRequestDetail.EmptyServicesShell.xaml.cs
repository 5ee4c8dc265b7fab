using Acr.UserDialogs;
using ObveRia.LocalDb;
using ObveRia.Services.Leave;
using ObveRia.Services.LeaveApprove;
using ObveRia.Services.LocalNotifications;
using ObveRia.Services.RootCheck;
using ObveRia.Services.User;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveRequestDetail : ContentPage
    {
    }
}
