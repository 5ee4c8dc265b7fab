using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.VisitApprove
{
 [XamlCompilation(XamlCompilationOptions.Compile)]
 public partial class frmVisitEmpList : ContentPage
 {
	}
}
