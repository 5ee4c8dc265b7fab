/*
 * Abstract page type that fixes ModelBoundContentPage to SplashViewModel and adds no behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Extensions;

namespace ObveRia.Pages.Splash
{
    public abstract class SplashPageXaml : ObveRia.Pages.Base.ModelBoundContentPage<ObveRia.ViewModels.Splash.SplashViewModel>
    {
        /// <summary>
        /// Protected, so only subclasses can construct it.
        /// </summary>
        protected SplashPageXaml()
        {
        }
    }
}
