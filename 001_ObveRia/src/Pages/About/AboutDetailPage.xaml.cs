/*
 * Detail page for one about item; the non-generic base ties ModelBoundContentPage to
 * AboutItemViewModel for the XAML partial.
 */
using ObveRia.Pages.Base;
using ObveRia.ViewModels;

namespace ObveRia.Pages.About {
    public partial class AboutDetailPage : AboutDetailPageXaml { public AboutDetailPage() { InitializeComponent(); } }

    public class AboutDetailPageXaml : ModelBoundContentPage<AboutItemViewModel> { }
}
