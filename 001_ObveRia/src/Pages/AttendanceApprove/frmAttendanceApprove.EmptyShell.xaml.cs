using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.AttendanceApprove
{
    /// <summary>
    /// Defines the <see cref="frmAttendanceApprove" />.
    /// </summary>
    public partial class frmAttendanceApprove : ContentPage
    {
    }
}
