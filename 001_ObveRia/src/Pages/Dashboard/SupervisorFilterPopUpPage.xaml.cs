/*
 * Popup for choosing between viewing as team or as supervisor. It highlights the current choice,
 * and each tap handler updates that choice and broadcasts it through MessagingCenter under
 * "IsViewAsTeam" before closing the popup.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupervisorFilterPopUpPage : PopupPage
    {

        /// <summary>
        /// The constructor always replaces this default with the caller's value.
        /// </summary>
        private bool _IsViewAsTeam = true;

        public SupervisorFilterPopUpPage(bool isViewAsTeam)
        {
            InitializeComponent();
            _IsViewAsTeam = isViewAsTeam;
            // Colours the labels to match the incoming choice, so the popup opens showing the
            // active option.
            SetFilterLabelColor(_IsViewAsTeam);
        }

        void ViewasTeam(object sender, EventArgs e)
        {
            _IsViewAsTeam = true;
            SetFilterLabelColor(_IsViewAsTeam);
            // Subscribers get this page as sender and true for the team view.
            MessagingCenter.Send(this, "IsViewAsTeam", _IsViewAsTeam);
            // The pop is not awaited, so the handler returns before the popup finishes closing.
            PopupNavigation.Instance.PopAsync();
        }

        void ViewasSupervisor(object sender, EventArgs e)
        {
            _IsViewAsTeam = false;
            SetFilterLabelColor(_IsViewAsTeam);
            // This is the same message as in the team handler, but it carries false.
            MessagingCenter.Send(this, "IsViewAsTeam", _IsViewAsTeam);
            PopupNavigation.Instance.PopAsync();
        }

        private void SetFilterLabelColor(bool isViewAsTeam)
        {
            // Exactly one label gets the blue resource colour and the other gets the primary text
            // colour; both resource keys must exist and hold Color values, or the lookup or cast
            // throws.
            if(isViewAsTeam)
            {
                ViewAsTeamLbl.TextColor = (Color) Application.Current.Resources["LabelTextBlueColor"];
                ViewAsSupervisorLbl.TextColor = (Color)Application.Current.Resources["PrimaryTextColor"];
            }
            else
            {
                ViewAsSupervisorLbl.TextColor = (Color)Application.Current.Resources["LabelTextBlueColor"];
                ViewAsTeamLbl.TextColor = (Color)Application.Current.Resources["PrimaryTextColor"];
            }
        }
    }
}
