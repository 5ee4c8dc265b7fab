/*
 * Builds in code the swipe content for each leave-approval list item: a rounded frame holding an
 * Approve and a Reject tap target, with a thin divider between them. LoadDataTemplate builds the
 * tree and uses three static helpers for the tap layouts, icons and labels. Each helper attaches
 * its own tap recognizer that calls the handler taken from root and binds the item itself as the
 * tap parameter. The frame's enabled and visible state come from item bindings, colors come from
 * dynamic resources, and the named elements are registered in a scope on the returned container.
 */
using System;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.Methods;
using static ObveRia.Methods.MasterMethod;
using ObveRia.Menu;
using static ObveRia.Statics.WorkFlow;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ObveRia.Helpers;
using ObveRia.API;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ObveRia.Models;
using FFImageLoading;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using Acr.UserDialogs;
using Newtonsoft.Json;

namespace ObveRia.Pages.LeaveApprove
{
    public partial class frmLeaveApprove : ContentPage
    {
        private sealed partial class ItemSwipeContentTemplateLoader
        {
            /// <summary>
            /// Returns a fresh element tree on every call, so each list row gets its own controls
            /// and recognizers rather than shared instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center
                };
                // Dynamic resources are looked up by key, so colors follow later changes to the
                // resource dictionary instead of being fixed when the tree is built.
                container.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                // The right margin of -50 pushes the frame 50 units past the container's right
                // edge, so its right-hand rounded corners sit beyond that edge. The 55 right
                // padding keeps the buttons inside the part that stays in view.
                var buttonFrame = new Frame
                {
                    Margin = new Thickness(0, 0, -50, 0),
                    Padding = new Thickness(0, 0, 55, 0),
                    CornerRadius = 40f,
                    HasShadow = false,
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 200
                };
                buttonFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SwipeButtonsBackgroundColor");
                // Both bindings resolve against the row's binding context. When LeaderApprove is
                // false, the frame and its taps are disabled, and showButton hides the whole
                // frame.
                buttonFrame.SetBinding(VisualElement.IsEnabledProperty, "LeaderApprove");
                buttonFrame.SetBinding(VisualElement.IsVisibleProperty, "showButton");

                var sideButtonLayout = new StackLayout
                {
                    StyleId = "SideButtonLayout",
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                sideButtonLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

                var buttonGrid = new Grid
                {
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 220
                };
                buttonGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
                // The star weights sum to 9.0, so the 220-wide grid splits about 109.5 / 2.4 /
                // 108.0 between Approve, the divider and Reject.
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.48, GridUnitType.Star) });
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) });
                buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.42, GridUnitType.Star) });

                // Approve button
                var approveLayout = CreateButtonLayout(root.approveButtonClick);
                var imgApprove = CreateButtonImage("ImgApprove", "approve.png", root.approveButtonClick);
                approveLayout.Children.Add(imgApprove);
                approveLayout.Children.Add(CreateButtonLabel("Approve", "LabelTextGreenColor", root.approveButtonClick));
                buttonGrid.Children.Add(approveLayout, 0, 0);

                // Separator
                var separator = new StackLayout
                {
                    HeightRequest = 80,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 1
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundGrayColor");
                // The divider's WidthRequest of 1 sits inside the roughly 2.4-unit middle column.
                buttonGrid.Children.Add(separator, 1, 0);

                // Reject button
                var rejectLayout = CreateButtonLayout(root.rejectButtonClick);
                var imgReject = CreateButtonImage("ImgReject", "reject.png", root.rejectButtonClick);
                rejectLayout.Children.Add(imgReject);
                rejectLayout.Children.Add(CreateButtonLabel("Reject", "LabelTextLightRedColor", root.rejectButtonClick));
                buttonGrid.Children.Add(rejectLayout, 2, 0);

                sideButtonLayout.Children.Add(buttonGrid);
                buttonFrame.Content = sideButtonLayout;
                container.Children.Add(buttonFrame);

                // The name scope lets code holding the container find these elements with
                // FindByName, using names that match the StyleIds set on them.
                var nameScope = new NameScope();
                NameScope.SetNameScope(container, nameScope);
                nameScope.RegisterName("SideButtonLayout", sideButtonLayout);
                nameScope.RegisterName("ImgApprove", imgApprove);
                nameScope.RegisterName("ImgReject", imgReject);

                return container;
            }

            /// <summary>
            /// CommandParameter is bound to "." so the tap carries the row's own data item, which
            /// reaches the handler as TappedEventArgs.Parameter.
            /// </summary>
            private static TapGestureRecognizer CreateTap(EventHandler handler)
            {
                var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tap.Tapped += handler;
                return tap;
            }

            /// <summary>
            /// Every layout, image and label gets its own recognizer, so a tap on the layout, its
            /// icon or its text each calls the same handler.
            /// </summary>
            private static StackLayout CreateButtonLayout(EventHandler handler)
            {
                var layout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                layout.GestureRecognizers.Add(CreateTap(handler));
                return layout;
            }

            /// <summary>
            /// The image is 24 by 28 and is loaded from a file name that the platform resolves from
            /// the app's bundled resources.
            /// </summary>
            private static Image CreateButtonImage(string name, string source, EventHandler handler)
            {
                var image = new Image
                {
                    StyleId = name,
                    Margin = new Thickness(0),
                    HeightRequest = 28,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = ImageSource.FromFile(source),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 24
                };
                image.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                image.GestureRecognizers.Add(CreateTap(handler));
                return image;
            }

            private static Label CreateButtonLabel(string textKey, string colorKey, EventHandler handler)
            {
                // The font size is the platform's named Small size for labels. The text is
                // resolved once at build time by passing textKey through TranslateExtension with a
                // null service provider.
                var label = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    Text = (string)new TranslateExtension { Text = textKey }.ProvideValue(null)
                };
                // The text color is a dynamic resource looked up by colorKey, so Approve and
                // Reject each take their own themed color.
                label.SetDynamicResource(Label.TextColorProperty, colorKey);
                label.GestureRecognizers.Add(CreateTap(handler));
                return label;
            }
        }
    }
}
