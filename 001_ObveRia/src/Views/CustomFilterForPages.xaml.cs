/*
 * Reusable Xamarin.Forms view that loads its compiled XAML and binds it to a
 * SearchingforPagesViewModel created with the view.
 */
using ObveRia.ViewModels.SearchingforPagesViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomFilterForPages : ContentView
    {
        SearchingforPagesViewModel SearchingforPagesViewModel;
        public CustomFilterForPages()
        {
            InitializeComponent();
            // Each view instance gets its own view model, which is also kept in the field.
            BindingContext = SearchingforPagesViewModel = new SearchingforPagesViewModel();
        }
    }
}
