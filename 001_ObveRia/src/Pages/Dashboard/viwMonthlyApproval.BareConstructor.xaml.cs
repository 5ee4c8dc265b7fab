/*
 * Constructs a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class viwMonthlyApproval : ContentView
	{
		public viwMonthlyApproval()
		{
			// Builds the XAML-declared controls; their named fields are null before this.
			InitializeComponent();
		}
	}
}
