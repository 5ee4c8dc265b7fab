using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
 public partial class frmVisitEmpList : ContentPage
 {
	}
}
