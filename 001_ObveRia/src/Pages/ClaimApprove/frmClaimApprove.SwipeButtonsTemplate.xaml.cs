/*
 * Builds in code a right-aligned pill of two tap targets, Approve and Reject, split by a thin
 * separator, and returns it as a new view tree. Each button's layout, image and label get their
 * own tap recognizer from CreateItemTapGesture, wired to SaveApproveEvent or RejectEvent. Each
 * recognizer carries the current binding context as its parameter. The outer frame's enabled and
 * visible states come from the LeaderApprove and showButton paths of the inherited binding
 * context. Colours are dynamic resource keys, and three named elements go into a name scope owned
 * by the returned root.
 */
using ObveRia.Helpers;
using ObveRia.ViewModels.ClaimApprove;

using System;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimApprove {
    [QueryProperty("DateSelect", "dateSelect")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimApprove : ContentPage {

        /// <summary>
        /// Each call creates fresh views and a fresh name scope, so every returned tree is
        /// independent and the three names are registered once per scope.
        /// </summary>
        private object LoadSwipeButtonsTemplate() {
            var root = new StackLayout {
                VerticalOptions = LayoutOptions.Center
            };
            // A dynamic resource follows later changes to the resource dictionary; if the key is
            // absent the property keeps its default.
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

            // Attaching the scope to root lets FindByName on this tree resolve SideButtonLayout,
            // ImgApprove and ImgReject.
            var nameScope = new NameScope();
            NameScope.SetNameScope(root, nameScope);

            // The -50 right margin pushes the frame 50 past its parent's right edge, and the 55
            // right padding pulls content back in, so the content ends 5 inside the edge.
            var frame = new Frame {
                Margin = new Thickness(0, 0, -50, 0),
                Padding = new Thickness(0, 0, 55, 0),
                CornerRadius = 40f,
                HasShadow = false,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 220
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SwipeButtonsBackgroundColor");
            // Both paths are resolved against whatever binding context the frame inherits; a
            // missing property leaves the default value.
            frame.SetBinding(VisualElement.IsEnabledProperty, new Binding("LeaderApprove"));
            frame.SetBinding(VisualElement.IsVisibleProperty, new Binding("showButton"));

            var sideButtonLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                StyleId = "SideButtonLayout"
            };
            sideButtonLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            nameScope.RegisterName("SideButtonLayout", sideButtonLayout);

            var grid = new Grid {
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 200
            };
            grid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            // A lone star row fills the full height, so its value of 10 only matters relative to
            // other rows.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            // The stars total 9.0, so after column spacing the columns take about 49.8%, 1.1% and
            // 49.1% of the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.48, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.42, GridUnitType.Star) });

            // Approve button
            var approveLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(approveLayout, 0);
            Grid.SetColumn(approveLayout, 0);
            // The layout, image and label each get a separate recognizer bound to the same
            // handler.
            approveLayout.GestureRecognizers.Add(CreateItemTapGesture(SaveApproveEvent));

            var imgApprove = new Image {
                Margin = new Thickness(0),
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.Center,
                Source = "approve.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24,
                StyleId = "ImgApprove"
            };
            imgApprove.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            imgApprove.GestureRecognizers.Add(CreateItemTapGesture(SaveApproveEvent));
            nameScope.RegisterName("ImgApprove", imgApprove);
            approveLayout.Children.Add(imgApprove);

            var lblApprove = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = (string)new TranslateExtension { Text = "Approve" }.ProvideValue(null)
            };
            lblApprove.SetDynamicResource(Label.TextColorProperty, "LabelTextGreenColor");
            lblApprove.GestureRecognizers.Add(CreateItemTapGesture(SaveApproveEvent));
            approveLayout.Children.Add(lblApprove);

            grid.Children.Add(approveLayout);

            // Separator
            var separator = new StackLayout {
                HeightRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 1
            };
            Grid.SetRow(separator, 0);
            Grid.SetColumn(separator, 1);
            // This 1-wide strip sits in the narrow middle column and draws the line between the
            // two buttons.
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "SwipeButtonsSeperatorColor");
            grid.Children.Add(separator);

            // Reject button
            var rejectLayout = new StackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(rejectLayout, 0);
            Grid.SetColumn(rejectLayout, 2);
            rejectLayout.GestureRecognizers.Add(CreateItemTapGesture(RejectEvent));

            var imgReject = new Image {
                Margin = new Thickness(0),
                HeightRequest = 28,
                HorizontalOptions = LayoutOptions.Center,
                Source = "reject.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 24,
                StyleId = "ImgReject"
            };
            imgReject.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            imgReject.GestureRecognizers.Add(CreateItemTapGesture(RejectEvent));
            nameScope.RegisterName("ImgReject", imgReject);
            rejectLayout.Children.Add(imgReject);

            var lblReject = new Label {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = (string)new TranslateExtension { Text = "Reject" }.ProvideValue(null)
            };
            lblReject.SetDynamicResource(Label.TextColorProperty, "LabelTextLightRedColor");
            lblReject.GestureRecognizers.Add(CreateItemTapGesture(RejectEvent));
            rejectLayout.Children.Add(lblReject);

            grid.Children.Add(rejectLayout);

            sideButtonLayout.Children.Add(grid);
            frame.Content = sideButtonLayout;
            root.Children.Add(frame);

            return root;
        }

        /// <summary>
        /// The handler is subscribed to Tapped, whose TappedEventArgs carries the CommandParameter,
        /// so the handler can tell which bound item was tapped.
        /// </summary>
        private static TapGestureRecognizer CreateItemTapGesture(EventHandler handler) {
            var tap = new TapGestureRecognizer {
                NumberOfTapsRequired = 1
            };
            // The "." path binds to the recognizer's own binding context, which it inherits from
            // the view it is added to.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            tap.Tapped += handler;
            return tap;
        }
    }
}
