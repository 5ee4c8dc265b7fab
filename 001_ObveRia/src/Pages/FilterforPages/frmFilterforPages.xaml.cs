/*
 * Popup page that, when its appearing handler runs, fills the filterforpagescontent container with
 * an Android- or iOS-specific filter view built from the page name given to the constructor.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.FilterforPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmFilterforPages : Rg.Plugins.Popup.Pages.PopupPage
    {
        public frmFilterforPages(string pageName = "")
        {
            InitializeComponent();
            // Kept until the handler runs, because the platform view is only built then; it
            // defaults to an empty string.
            _PAGENAME = pageName;

        }

        ContentView content;
        string _PAGENAME;
        private async void OnAppearing(object sender, EventArgs e)
        {

            // On any other platform nothing is added, and the container keeps whatever it already
            // holds.
            if (Device.RuntimePlatform == "Android")
            {
                content = new FilterforpagesAndroidcontent(_PAGENAME);

                // Clearing first means a repeated call replaces the view instead of stacking a
                // second one.
                filterforpagescontent.Children.Clear();
                filterforpagescontent.Children.Add(content);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                content = new FilterforPagesIOScontent(_PAGENAME);

                filterforpagescontent.Children.Clear();
                filterforpagescontent.Children.Add(content);
            }

        }

    }
}
