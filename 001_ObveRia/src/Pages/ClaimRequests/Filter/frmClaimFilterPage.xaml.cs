/*
 * Popup page that, when its appearing handler runs, fills the filterforpagescontent container with
 * a platform-specific filter view: an Android view on Android and an iOS view on iOS.
 */
using System;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.UI.Views;
using Rg.Plugins.Popup.Pages;

namespace ObveRia.Pages.ClaimRequests.Filter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimFilterPage : PopupPage
    {
        /// <summary>
        /// Holds the filter view last placed in the container; stays null on any other platform.
        /// </summary>
        ContentView content;
        public frmClaimFilterPage()
        {
            InitializeComponent();

        }



        private void OnAppearing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "Android")
            {
                content = new frmClaimFilterAndroidView();
                // Clearing first leaves only one filter view in the container if the handler runs
                // again.
                filterforpagescontent.Children.Clear();
                filterforpagescontent.Children.Add(content);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                content = new frmClaimFilterIosView();
                filterforpagescontent.Children.Clear();
                filterforpagescontent.Children.Add(content);
            }

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
