using Xamarin.Forms;

namespace OBVERIA.ViewModels
{
    /// <summary>
    /// Common base of the view models: Title, IsBusy, SetProperty and OnPropertyChanged from
    /// MvvmHelpers, as the models in Models/Local already use it.
    /// </summary>
    public class BaseViewModel : MvvmHelpers.BaseViewModel
    {
        public BaseViewModel()
        {
        }

        /// <summary>The view models that call this form pass the page's navigation, or null.</summary>
        public BaseViewModel(INavigation navigation)
        {
            Navigation = navigation;
        }

        public INavigation Navigation { get; set; }
    }
}
