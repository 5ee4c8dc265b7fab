/*
 * Builds in code the side panel of check-in and check-out buttons for the overtime requests page.
 * LoadSideButtonTemplate makes a rounded frame whose visibility binds to btnInOut, then fills it
 * with two buttons from CreateSideButton. Each button is an image above a translated label. The
 * container, the image and the label each get their own recognizer from CreateTap, so a tap on any
 * of them runs that button's handler. Each recognizer binds its command parameter to
 * AttendanceRequestIDval from the inherited binding context.
 */
using Xamarin.Forms;
using Plugin.Connectivity;
using ObveRia.Helpers;
using Xamarin.Forms.StyleSheets;
using Xamarin.Forms.Xaml;
using System;
using Xamarin.Essentials;
using ObveRia.ViewModels;
using ObveRia.Pages.Request.OvertimeRequests;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    public partial class frmOvertimeRequests : ContentPage
    {
        private View LoadSideButtonTemplate()
        {
            // The -50 right margin paired with 50 right padding stretches the frame 50 units
            // beyond its slot on the right while keeping its content inside the original bounds.
            var frame = new Frame
            {
                Margin = new Thickness(0, 0, -50, 0),
                Padding = new Thickness(0, 0, 50, 0),
                CornerRadius = 40,
                HasShadow = false,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 80
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SwipeButtonsBackgroundColor");
            // Resolved against the page's BindingContext, so the whole panel hides when btnInOut
            // is false.
            frame.SetBinding(VisualElement.IsVisibleProperty, "btnInOut");

            var sideButtonLayout = new StackLayout
            {
                StyleId = "SideButtonLayout",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            sideButtonLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

            // The check-in button sits in column 0 with a transparent background, while check-out
            // sits in column 1 and keeps its default background.
            sideButtonLayout.Children.Add(CreateSideButton("btnIn", 0, LayoutOptions.CenterAndExpand, true,
                "ImgGPSApprove", "checkinGPS.png", "CheckIn", "LabelTextGreenColor", ButtonRealIn_Clicked));
            sideButtonLayout.Children.Add(CreateSideButton("btnOut", 1, LayoutOptions.EndAndExpand, false,
                "ImgApprove", "checkoutGPS.png", "CheckOut", "LabelTextLightRedColor", ButtonRealOut_Clicked));

            frame.Content = sideButtonLayout;
            return frame;
        }

        private StackLayout CreateSideButton(string statePath, int column, LayoutOptions horizontalOptions,
            bool transparentBackground, string imageName, string imageSource, string textKey, string textColorKey,
            EventHandler tapped)
        {
            var button = new StackLayout
            {
                HorizontalOptions = horizontalOptions,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(button, 0);
            Grid.SetColumn(button, column);
            if (transparentBackground)
            {
                button.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            }
            // One state path drives both IsEnabled and IsVisible, so a button is either shown and
            // tappable or hidden and disabled, never half of each.
            button.SetBinding(VisualElement.IsEnabledProperty, statePath);
            button.SetBinding(VisualElement.IsVisibleProperty, statePath);
            button.GestureRecognizers.Add(CreateTap(tapped));

            var image = new Image
            {
                StyleId = imageName,
                Margin = new Thickness(0),
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.Center,
                Source = imageSource,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24
            };
            image.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            image.GestureRecognizers.Add(CreateTap(tapped));
            button.Children.Add(image);

            // The translation is resolved once here with a null service provider, so the label
            // text is fixed when the view is built.
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.Center,
                Text = (string)new TranslateExtension { Text = textKey }.ProvideValue(null)
            };
            label.SetDynamicResource(Label.TextColorProperty, textColorKey);
            label.GestureRecognizers.Add(CreateTap(tapped));
            button.Children.Add(label);

            return button;
        }

        private TapGestureRecognizer CreateTap(EventHandler tapped)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The handler receives the recognizer as sender, which lets it read the bound request
            // ID from CommandParameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "AttendanceRequestIDval");
            tap.Tapped += tapped;
            return tap;
        }
    }
}
