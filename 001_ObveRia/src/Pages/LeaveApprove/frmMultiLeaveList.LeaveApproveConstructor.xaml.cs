/*
 * Builds the "Leave Multi Approve" page and, in code, the view for one list item: a rounded frame
 * holding an Approve and a Reject tap target split by a thin separator. CreateLeaveItemView
 * assembles that tree from the static helpers below. Each helper attaches a tap recognizer whose
 * command parameter is bound against the item's binding context. That recognizer routes Tapped to
 * approveButtonClick or rejectButtonClick, so the handler receives the parameter through the event
 * arguments.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.DependencyServices;
using Microsoft.AppCenter.Analytics;
using ObveRia.Helpers;
using ObveRia.Views;
using Acr.UserDialogs;
using Xamarin.Essentials;
using ObveRia.Services;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMultiLeaveList : ContentPage
    {
        public frmMultiLeaveList(System.Collections.ObjectModel.ObservableCollection<LeaveApprove> Leavelist)
        {
			this.Title = "Leave Multi Approve";

			InitializeComponent();

        }

        private View CreateLeaveItemView()
        {
            var itemLayout = new StackLayout { VerticalOptions = LayoutOptions.Center };
            itemLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

            // The -50 right margin pushes the frame 50 units past the item's right edge, hiding
            // its right-hand rounded corners. The 55 right padding keeps the content 5 units (55 -
            // 50) inside the visible edge.
            var buttonFrame = new Frame
            {
                Margin = new Thickness(0, 0, -50, 0),
                Padding = new Thickness(0, 0, 55, 0),
                CornerRadius = 40f,
                HasShadow = false,
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 220
            };
            buttonFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "FrameBackgroundLightGrayColor");
            // Both bindings resolve against the item's binding context. LeaderApprove decides
            // whether the buttons react to taps, and showButton decides whether the whole frame is
            // shown.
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
                WidthRequest = 200
            };
            buttonGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            // The star widths total 9.0, so in the 200-wide grid the columns come to about 99.6,
            // 2.2 and 98.2 units. The middle column holds only the 1-wide separator.
            buttonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.48, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4.42, GridUnitType.Star) });

            // The "." path binds the command parameter to the whole item object. The approve
            // handler therefore gets the full item rather than one property.
            var approveLayout = CreateButtonLayout(".", approveButtonClick);
            var imgApprove = CreateButtonImage("ImgApprove", "approve.png", ".", approveButtonClick);
            var approveLabel = CreateButtonLabel("Approve", "LabelTextGreenColor", ".", approveButtonClick);
            approveLayout.Children.Add(imgApprove);
            approveLayout.Children.Add(approveLabel);
            buttonGrid.Children.Add(approveLayout, 0, 0);

            var separator = new StackLayout
            {
                HeightRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 1
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundGrayColor");
            buttonGrid.Children.Add(separator, 1, 0);

            // Reject passes only the item's LeaveRequestID, unlike approve, which passes the whole
            // item. Any change to either handler must keep this difference in mind.
            var rejectLayout = CreateButtonLayout("LeaveRequestID", rejectButtonClick);
            var imgReject = CreateButtonImage("ImgReject", "reject.png", "LeaveRequestID", rejectButtonClick);
            var rejectLabel = CreateButtonLabel("Reject", "LabelTextLightRedColor", "LeaveRequestID", rejectButtonClick);
            rejectLayout.Children.Add(imgReject);
            rejectLayout.Children.Add(rejectLabel);
            buttonGrid.Children.Add(rejectLayout, 2, 0);

            sideButtonLayout.Children.Add(buttonGrid);
            buttonFrame.Content = sideButtonLayout;
            itemLayout.Children.Add(buttonFrame);

            // Gives this item tree its own name scope and registers three children in it.
            // FindByName on the item can then locate them by the same names that are set as their
            // StyleId.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(itemLayout, nameScope);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("SideButtonLayout", sideButtonLayout);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("ImgApprove", imgApprove);
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName("ImgReject", imgReject);

            return itemLayout;
        }

        /// <summary>
        /// Every tap target gets a fresh recognizer. Its CommandParameter binding takes the
        /// recognizer's inherited binding context, and Tapped hands that parameter to the handler
        /// in TappedEventArgs.
        /// </summary>
        private static TapGestureRecognizer CreateTap(string parameterPath, EventHandler handler)
        {
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, parameterPath);
            tap.Tapped += handler;
            return tap;
        }

        /// <summary>
        /// The layout, its image and its label each get their own recognizer with the same path and
        /// handler. This makes the whole button area respond to taps.
        /// </summary>
        private static StackLayout CreateButtonLayout(string parameterPath, EventHandler handler)
        {
            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            layout.GestureRecognizers.Add(CreateTap(parameterPath, handler));
            return layout;
        }

        private static Image CreateButtonImage(string name, string source, string parameterPath, EventHandler handler)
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
            image.GestureRecognizers.Add(CreateTap(parameterPath, handler));
            return image;
        }

        private static Label CreateButtonLabel(string text, string colorKey, string parameterPath, EventHandler handler)
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Text = (string)new TranslateExtension { Text = text }.ProvideValue(null)
            };
            // The text colour comes from a dynamic resource key, so it updates whenever that
            // resource is replaced.
            label.SetDynamicResource(Label.TextColorProperty, colorKey);
            label.GestureRecognizers.Add(CreateTap(parameterPath, handler));
            return label;
        }
    }
}
