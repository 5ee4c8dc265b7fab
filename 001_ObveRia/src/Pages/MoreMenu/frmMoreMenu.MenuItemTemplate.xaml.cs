/*
 * Builds a list-row template in code: each ViewCell lays out a bound icon and a bound name on the
 * left and a fixed arrow image pushed to the right. The name passes through a converter looked up
 * by key, and its font file is chosen per platform. Text and background colors are attached as
 * dynamic resources, so changing those resource values later recolors rows already created.
 */
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.MoreMenu
{
    public partial class frmMoreMenu : ContentPage
    {
        private ViewCell CreateMenuItemCell()
        {
            var imgMenuIcon = new Image
            {
                StyleId = "imgMenuIcon",
                HeightRequest = 24d,
                WidthRequest = 24d
            };
            // The icon reads "Icon" from the cell's binding context, so each item must expose that
            // property.
            imgMenuIcon.SetBinding(Image.SourceProperty, "Icon");

            var labMenuName = new Label
            {
                StyleId = "labMenuName",
                Margin = new Thickness(10d, 0d, 0d, 0d),
                FontSize = 18d,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = GetRobotoRegularFontFamily()
            };
            // If the converter key is missing or holds something other than an IValueConverter,
            // the as cast yields null and MenuName is shown unconverted.
            labMenuName.SetBinding(Label.TextProperty, new Binding("MenuName", converter: FindStaticResource("dynamicResourceConverter") as IValueConverter));
            labMenuName.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");

            var menuContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            menuContent.Children.Add(imgMenuIcon);
            menuContent.Children.Add(labMenuName);

            var moveRightImage = new Image
            {
                HeightRequest = 20d,
                WidthRequest = 20d,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("move_right.png")
            };

            var arrowContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            arrowContainer.Children.Add(moveRightImage);

            var rowLayout = new StackLayout
            {
                Padding = new Thickness(30d, 0d, 30d, 0d),
                HeightRequest = 70d,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Only the row's background follows the theme resource; the arrow image is a fixed
            // file.
            rowLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            rowLayout.Children.Add(menuContent);
            rowLayout.Children.Add(arrowContainer);

            return new ViewCell { View = rowLayout };
        }

        private static string GetRobotoRegularFontFamily()
        {
            // Platforms reference a bundled font differently: iOS by font name, Android and UWP by
            // file path plus "#" and family name; any other platform gets null.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return "Roboto-Regular";
                case Device.Android:
                    return "Roboto-Regular.ttf#Roboto-Regular";
                case Device.UWP:
                    return "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular";
                default:
                    return null;
            }
        }

        private object FindStaticResource(string key)
        {
            // Page resources are checked first, so a page entry overrides an app-wide entry with
            // the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // The null-conditional covers running without a current Application; the method then
            // returns null.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
