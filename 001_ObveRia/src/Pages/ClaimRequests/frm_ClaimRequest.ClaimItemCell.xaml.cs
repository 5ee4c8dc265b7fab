/*
 * Handles the claim request page's back button and builds, in code, a list cell that shows one
 * claim item. The cell nests a horizontal card inside a vertical container, with a label bound to
 * each item's LabelName and a thin divider below it; colors come from dynamic resources so they
 * follow the app's theme keys.
 */
using ObveRia.Helpers;
using ObveRia.Services;
using ObveRia.Statics;
using XF.Material.Forms.UI.Dialogs;
using XF.Material.Forms.UI.Dialogs.Configurations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Controls;
using Telerik.XamarinForms.DataControls.ListView;

namespace ObveRia.Pages.ClaimRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm_ClaimRequest : ContentPage
    {
        public frm_ClaimRequest()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Navigation is popped through the shared ImagesUtil.CONTEXT page, and returning true
            // marks the back press as handled so the platform's default back action does not also
            // run.
            ImagesUtil.CONTEXT.Navigation.PopAsync();
            return true;
        }

        private static ListViewTemplateCell CreateClaimItemCell()
        {
            var container = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // SetDynamicResource keeps the color tied to the resource key, so replacing that
            // resource later recolors cells already created.
            container.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var card = new StackLayout
            {
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var textPanel = new StackLayout
            {
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };

            var nameLabel = new Label();
            // The path is resolved against each row's bound item, so every item shown needs a
            // LabelName property for text to appear.
            nameLabel.SetBinding(Label.TextProperty, "LabelName");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            textPanel.Children.Add(nameLabel);
            card.Children.Add(textPanel);
            container.Children.Add(card);

            // HeightRequest of 1 turns the BoxView into a one-unit line, and its top margin of 10
            // spaces it from the card.
            var separator = new BoxView
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 1
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BoxViewBackgroundLightGrayColor");
            container.Children.Add(separator);

            return new ListViewTemplateCell { View = container };
        }
    }
}
