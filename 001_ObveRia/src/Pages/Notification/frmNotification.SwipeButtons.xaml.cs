/*
 * Builds, in code, the swipe side-button view for a notification row: a transparent centred
 * container holds a rounded frame, a horizontal layout, a one-cell grid and a vertical stack with
 * a delete icon and label. The container gets its own name scope, where the layout and icon are
 * registered. The stack, icon and label each get their own tap recognizer from CreateDeleteTap, so
 * a tap on any of them reaches OnDeleteItemTapped with the bound item as its parameter.
 */
using ObveRia.Helpers;
using ObveRia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Notification
{
    public partial class frmNotification : ContentPage
    {
        /// <summary>
        /// Each call builds a new, unshared element tree.
        /// </summary>
        private View CreateSideButtonContent()
        {
            var container = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center
            };
            // Dynamic resources keep the colour tied to the theme key, so later resource changes
            // repaint the view.
            container.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

            // Names registered below resolve in this container's scope rather than the page's.
            var nameScope = new NameScope();
            NameScope.SetNameScope(container, nameScope);

            // The -50 right margin pushes the frame 50 units past the container's right edge, and
            // the 50 right padding keeps the content out of that overhang, so the right-hand
            // rounded corners sit in the overhang.
            var buttonFrame = new Frame
            {
                Margin = new Thickness(0, 0, -50, 0),
                Padding = new Thickness(0, 0, 50, 0),
                CornerRadius = 40f,
                HasShadow = false,
                HeightRequest = 80,
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            buttonFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");

            var sideButtonLayout = new StackLayout
            {
                StyleId = "SideButtonLayout",
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            sideButtonLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            ((INameScope)nameScope).RegisterName("SideButtonLayout", sideButtonLayout);

            var buttonGrid = new Grid
            {
                HeightRequest = 80,
                WidthRequest = 70,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            buttonGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            // One star row and one auto column make a single cell, which the delete stack fills at
            // row 0, column 0.
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var deleteLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(deleteLayout, 0);
            Grid.SetColumn(deleteLayout, 0);
            deleteLayout.GestureRecognizers.Add(CreateDeleteTap());

            var imgDelete = new Image
            {
                StyleId = "ImgDelete",
                Margin = new Thickness(0),
                HeightRequest = 28,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("reject.png")
            };
            imgDelete.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            ((INameScope)nameScope).RegisterName("ImgDelete", imgDelete);
            imgDelete.GestureRecognizers.Add(CreateDeleteTap());
            deleteLayout.Children.Add(imgDelete);

            var deleteLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = (string)new TranslateExtension { Text = "Delete" }.ProvideValue(null)
            };
            deleteLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextLightRedColor");
            deleteLabel.GestureRecognizers.Add(CreateDeleteTap());
            deleteLayout.Children.Add(deleteLabel);

            buttonGrid.Children.Add(deleteLayout);
            sideButtonLayout.Children.Add(buttonGrid);
            buttonFrame.Content = sideButtonLayout;
            container.Children.Add(buttonFrame);

            return container;
        }

        private TapGestureRecognizer CreateDeleteTap()
        {
            var tap = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };
            // The "." path binds the parameter to the whole binding context, which the recognizer
            // inherits from its view, so the handler gets the row's item.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            // Every call subscribes the same handler on a fresh recognizer.
            tap.Tapped += OnDeleteItemTapped;
            return tap;
        }
    }
}
