/*
 * Shows a help page for one menu: its name, an image area sized to the screen, and that menu's
 * help text as bulleted rows. The constructor gives the view model the menu name, runs its load
 * command, then builds one horizontal bullet-and-text row per SlideText entry into StkSlideText.
 * Tapping back closes the page as a modal.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmHelpSlide : ContentPage
    {
        ObveRia.ViewModels.HelpViewModel.HelpViewModel HelpViewModel;
        string helperMenuName = "";

        ObservableCollection<ViewModels.HelpViewModel.HelpViewModel.HelpSlideText> SlideText = new ObservableCollection<ViewModels.HelpViewModel.HelpViewModel.HelpSlideText>();

        public frmHelpSlide(string HelpMenuName)
        {
            InitializeComponent();
            helperMenuName = HelpMenuName;
            help_menu_name.Text = HelpMenuName;
            double height = App._SCREEN_HEIGHT;
            // The image takes the screen height divided by 1.7; for example, a height of 850 gives
            // 500.
            imageSlide.HeightRequest = (height / 1.7);
            this.BindingContext = HelpViewModel = new ViewModels.HelpViewModel.HelpViewModel();

            // Any exception while loading or building rows is caught, so the page still opens,
            // keeping whatever rows were already added.
            try
            {
                //Dark Mode
                Color lblcolor = Color.Black;
                Color lblTextColor = Color.Black;

                // In dark mode, both the bullet and the text labels switch to white so they stay
                // readable.
                if (App.isDarkMode == true)
                {
                    lblcolor = Color.White;
                    lblTextColor = Color.White;
                }

                // The menu name is set before LoadHelpSlide runs, and SlideText is read only after
                // the command has executed.
                HelpViewModel.MenuName = helperMenuName;
                HelpViewModel.LoadHelpSlide.Execute(null);
                SlideText = HelpViewModel.SlideText;

                // Rows are built once here, so entries added to the collection later do not appear
                // on the page.
                if(SlideText.Count!=0)
                {
                    for (int i = 0; i < SlideText.Count; i++)
                    {
                        StackLayout stackLayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                        stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                        stackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                        // A left padding of 10 indents each row, and a bottom padding of 15
                        // separates consecutive entries.
                        stackLayout.Padding = new Thickness(10, 5, 0, 15);
                        stackLayout.Children.Add(new Label
                        {
                            Text = "•\t",
                            TextColor = lblcolor,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        });

                        stackLayout.Children.Add(new Label
                        {
                            Text = SlideText[i]._HelpSlideText,
                            TextColor = lblTextColor,
                            VerticalOptions = LayoutOptions.StartAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        });

                        StkSlideText.Children.Add(stackLayout);
                    }
                }
               
            }
            catch (Exception ex)
            {
            }
        }

        private void OnAppearing(object sender, EventArgs e)
        {
        }
        private async void BackIcon_Tapped(object sender, EventArgs e)
        {
            // Closes the page with animation, which assumes it was pushed as a modal page.
            await Navigation.PopModalAsync(true);
        }
    }
}
