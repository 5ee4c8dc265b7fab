/*
 * Base for content views bound to one view-model type, which they read back through a typed cast.
 */
using OBVERIA.ViewModels;
using Xamarin.Forms;

namespace ObveRia.Views.Base
{
    public abstract class ModelBoundContentView<TViewModel> : ContentView where TViewModel : BaseViewModel
    {

        /// <summary>
        /// Returns null when the context holds something other than a TViewModel.
        /// </summary>
        protected TViewModel ViewModel => base.BindingContext as TViewModel;

        public new TViewModel BindingContext
        {
            set
            {
                base.BindingContext = value;
                this.OnPropertyChanged("BindingContext");
            }
        }

    }
}
