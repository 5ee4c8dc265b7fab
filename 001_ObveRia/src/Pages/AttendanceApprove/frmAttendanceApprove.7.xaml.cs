using ObveRia.Constant;
using ObveRia.DataAccess;
using ObveRia.DataModel;
using ObveRia.Pages.TicketApprove;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceApprove
{
    /// <summary>
    /// Defines the <see cref="frmAttendanceApprove" />.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendanceApprove : ContentPage
    {
    }
}
