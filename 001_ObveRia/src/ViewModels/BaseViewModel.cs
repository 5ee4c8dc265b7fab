namespace OBVERIA.ViewModels
{
    /// <summary>
    /// Common base of the view models: Title, IsBusy, SetProperty and OnPropertyChanged from
    /// MvvmHelpers, as the models in Models/Local already use it.
    /// </summary>
    public class BaseViewModel : MvvmHelpers.BaseViewModel
    {
    }
}
