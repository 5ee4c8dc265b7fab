using System;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace ObveRia.Pages.MoreMenu
{
    /// <summary>
    /// The More tab's view: the header (photo, designation, name, theme switch, notification
    /// badge) and the grouped menu list, whose group header and row come from .4 and .5 and
    /// whose selection .3 routes.
    /// </summary>
    public partial class frmMoreMenu : ContentPage
    {
        public frmMoreMenu()
        {
            Shell.SetNavBarIsVisible(this, false);
            this.SetDynamicResource(BackgroundColorProperty, "PrimaryBackgroundColor");

            TopNavBackground = new Image { Aspect = Aspect.AspectFill, Source = App.isDarkMode ? "moreMenuDarkBackground" : "moreMenuBackground" };
            imgLoginUserPhoto = new CircleImage { HeightRequest = 57, WidthRequest = 57, Source = "maleDefault" };
            lblDesignation = new Label();
            lblUserName = new Label();
            switchTheme = new ImageButton { HeightRequest = 30, WidthRequest = 30, Source = App.isDarkMode ? "icon_light" : "icon_dark" };
            switchTheme.Clicked += DarkMode_OnTapped;
            notiCount = new ObveRia.Views.BadgeView { IsVisible = false };

            ListViewMenu = new ListView
            {
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupHeaderTemplate = GroupHeaderTemplate(),
                ItemTemplate = new DataTemplate(CreateMenuItemCell)
            };
            ListViewMenu.ItemSelected += Handle_SelectedItem;

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { imgLoginUserPhoto, new StackLayout { Children = { lblDesignation, lblUserName } }, switchTheme, notiCount }
            };
            Content = new StackLayout { Children = { new Grid { Children = { TopNavBackground, header } }, ListViewMenu } };
        }

        /// <summary>Each appearance reloads the count, the profile and the menu.</summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            __When_NotiTap_Tapped(this, EventArgs.Empty);
        }
    }
}
