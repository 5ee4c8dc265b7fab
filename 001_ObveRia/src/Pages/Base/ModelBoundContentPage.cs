/*
 * Ties a content page to one view model type, which is stored as the page's binding context.
 */
using OBVERIA.ViewModels;
using Xamarin.Forms;

namespace ObveRia.Pages.Base
{
    public abstract class ModelBoundContentPage<TViewModel> : ContentPage where TViewModel : BaseViewModel
    {
        /// <summary>
        /// Yields null if the context is unset or holds another type.
        /// </summary>
        protected TViewModel ViewModel => base.BindingContext as TViewModel;

        public new TViewModel BindingContext
        {
            set
            {
                base.BindingContext = value;
                OnPropertyChanged(nameof(BindingContext));
            }
        }
    }
}
