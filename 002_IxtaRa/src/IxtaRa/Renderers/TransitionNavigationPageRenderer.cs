/*
 * Replaces the default fragment transition of NavigationPage on Android with custom slide
 * animations. SetupPageTransition runs for each push or pop and picks the mirrored set of
 * animations for pops.
 */
using AndroidX.Fragment.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(IxtaRa.Renderers.TransitionNavigationPageRenderer))]
namespace IxtaRa.Renderers
{
    public class TransitionNavigationPageRenderer : NavigationPageRenderer
    {
        public TransitionNavigationPageRenderer(Android.Content.Context context) : base(context) { }

        protected override void SetupPageTransition(FragmentTransaction transaction, bool isPush)
        {
            if (isPush)
            {
                // The arguments are enter, exit, pop enter and pop exit, so going back through the
                // back stack replays the reverse slide.
                transaction.SetCustomAnimations(Resource.Animation.right_slide_in, Resource.Animation.right_slide_out, Resource.Animation.left_slide_in, Resource.Animation.left_slide_out);
            }
            else
            {
                transaction.SetCustomAnimations(Resource.Animation.left_slide_in, Resource.Animation.left_slide_out, Resource.Animation.right_slide_in, Resource.Animation.right_slide_out);
            }
        }
    }
}
