using Xamarin.Forms;

namespace ObveRia.ViewModels
{
    /// <summary>
    /// One item of the About list; the list page hands it its navigation before showing it.
    /// </summary>
    public class AboutItemViewModel : OBVERIA.ViewModels.BaseViewModel
    {
        public INavigation Navigation { get; set; }
    }
}
