/*
 * Builds the visual template for one tab: a grid holding a vertical stack of a rounded frame and a
 * label. The label's text, the label's colour and the frame's background are bound by
 * TemplateBinding to the templated control's Text and IsSelected properties. Colours are picked
 * once, in the constructor, from App.isDarkMode, so only templates built after a mode change see
 * the new colours.
 */
using System;
using Xamarin.Forms;

namespace ObveRia.Controls
{
    public class TabViewControlTemplate : Grid
    {
        public TabViewControlTemplate()
        {
            var border = new BoxView
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            border.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsSelected"));

            #region setting default values

            var selectedTextColor = Color.White;
            var unselectedTextColor = Color.FromHex("#A4A4A4");

            var selectedBackgroundColor = Color.FromRgba(0, 0, 0, 0.26);
            var unselectedBackgroundColor = Color.Transparent;

            // In dark mode both text colours are the same grey, so a selected tab differs from the
            // others only by its frame background.
            if (App.isDarkMode)
            {
                selectedTextColor = Color.FromHex("#A4A4A4");
                unselectedTextColor = Color.FromHex("#A4A4A4");

                selectedBackgroundColor = Color.FromHex("#151A30");
                unselectedBackgroundColor = Color.Transparent;
            }

            #endregion

            var lbl = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 13,
                Margin = new Thickness(0, -35, 0, 0),
                FontFamily = "OpenSans_Regular",
            };

            // TemplateBinding resolves against the control that uses this grid as its
            // ControlTemplate, not against the BindingContext.
            lbl.SetBinding(Label.TextProperty, new TemplateBinding("Text"));

            lbl.SetBinding(Label.TextColorProperty, new TemplateBinding("IsSelected")
            {
                Converter = new Converters.BoolToColorConverter()
                {
                    SelectedColor = selectedTextColor,
                    UnselectedColor = unselectedTextColor
                }
            });


            var roundBackground = new Frame
            {
                CornerRadius = 20,
                BackgroundColor = new Color(0, 0, 0, 0.26),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HasShadow = true,
                WidthRequest = 70,
                Margin = new Thickness(0, -15, 0, 0)
            };

            // This binding supersedes the BackgroundColor in the initializer above; with
            // unselectedBackgroundColor transparent, only the selected tab shows a filled rounded
            // frame.
            roundBackground.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("IsSelected")
            {
                Converter = new Converters.BoolToColorConverter()
                {
                    SelectedColor = selectedBackgroundColor,
                    UnselectedColor = unselectedBackgroundColor
                }
            });


            // The frame comes first, and the label's negative top margin pulls the label up toward
            // it.
            var stackIconLayout = new StackLayout
            {
                Children =
                {
                    roundBackground,
                    lbl
                },
                HeightRequest = 30,
                Padding = new Thickness(0,25,0,15),
            };


            // The stack is the grid's only child.
            this.Children.Add(stackIconLayout);
        }

    }
}
