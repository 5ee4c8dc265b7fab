/*
 * Builds the Early Out report page entirely in code instead of from XAML markup. The constructor
 * runs InitializeComponent, which fills the fields with the control tree. A full-screen background
 * holds a rounded frame, and inside it a hidden no-data placeholder sits above the list. A
 * floating menu is anchored bottom-right, and CreateMenuRow builds each of its eight
 * label-and-button rows. TranslateText localizes every visible string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Statics;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using ObveRia.Pages;
using Xamarin.Essentials;
using ObveRia.Helpers;
using Plugin.Connectivity;
using Acr.UserDialogs;
using CrossFAB.Controls;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmEarlyout : ContentPage
    {
        /// <summary>
        /// Stretched over the whole root through proportional bounds (0,0,1,1), so it backs the
        /// frame at any screen size.
        /// </summary>
        private StackLayout Cover5;
        private frmEarlyout EarlyOutContent;
        private ListView ListEarlyout;
        private FloatingMenu MenuButton5;
        private FloatingButton MenuNewAbsent5;
        private FloatingButton MenuNewApprove5;
        private FloatingButton MenuNewAttendance5;
        private FloatingButton MenuNewEarly5;
        private FloatingButton MenuNewLate5;
        private FloatingButton MenuNewOff5;
        private FloatingButton MenuNewOverTime5;
        private FloatingButton MenuNewPending5;
        /// <summary>
        /// Built with IsVisible false, so the placeholder and both message labels stay hidden until
        /// code elsewhere shows them.
        /// </summary>
        private StackLayout Nodataicon;
        private Label lblearlyout;
        private Label lblearlyoutinfo;
        private AbsoluteLayout mainlayout;
        public frmEarlyout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The font name is picked per platform, and any other platform gets null, which leaves the
        /// default font. The template loader gets parentValues only after the DataTemplate exists,
        /// because that array holds the template itself.
        /// </summary>
        private void InitializeComponent()
        {
            string robotoRegular = Device.RuntimePlatform == Device.iOS ? "Roboto-Regular"
                : Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto-Regular"
                : Device.RuntimePlatform == Device.UWP ? "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular"
                : null;

            EarlyOutContent = this;
            Title = TranslateText("Early Out");
            Appearing += EarlyOutContent_Appearing;
            BackgroundColor = Color.Black;
            Icon = "newEarly.png";

            mainlayout = new AbsoluteLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Cover5 = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(Cover5, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover5, AbsoluteLayoutFlags.All);
            Cover5.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var frame = new Frame
            {
                Margin = new Thickness(0, 20, 0, -40),
                Padding = new Thickness(20, 20, 20, 40),
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.Center
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var contentLayout = new StackLayout();

            Nodataicon = new StackLayout
            {
                Margin = new Thickness(0, 151, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Nodataicon.Children.Add(new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = "NoDataIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            });

            var messageLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            lblearlyout = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = TranslateText("Youhaveno"),
                FontFamily = robotoRegular
            };
            lblearlyout.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            messageLayout.Children.Add(lblearlyout);

            lblearlyoutinfo = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = TranslateText("earlyoutt"),
                FontFamily = robotoRegular
            };
            lblearlyoutinfo.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            messageLayout.Children.Add(lblearlyoutinfo);

            Nodataicon.Children.Add(messageLayout);
            contentLayout.Children.Add(Nodataicon);

            ListEarlyout = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            AbsoluteLayout.SetLayoutBounds(ListEarlyout, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListEarlyout, AbsoluteLayoutFlags.All);
            ListEarlyout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListEarlyout.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: mainlayout));
            ListEarlyout.ItemTapped += TapEarlyout;
            ListEarlyout.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");

            var templateLoader = new EarlyOutItemTemplateLoader { root = this };
            var earlyoutTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { earlyoutTemplate, ListEarlyout, contentLayout, frame, Cover5, mainlayout, this };
            ListEarlyout.ItemTemplate = earlyoutTemplate;

            contentLayout.Children.Add(ListEarlyout);
            frame.Content = contentLayout;
            Cover5.Children.Add(frame);
            mainlayout.Children.Add(Cover5);

            MenuButton5 = new FloatingMenu
            {
                Margin = new Thickness(0, 0, 10, 10)
            };
            AbsoluteLayout.SetLayoutBounds(MenuButton5, new Rectangle(1, 1, -1, -1));
            AbsoluteLayout.SetLayoutFlags(MenuButton5, AbsoluteLayoutFlags.PositionProportional);
            MenuButton5.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton5.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton5.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            MenuNewAttendance5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Attendance", MenuNewAttendance5, "MenuNewOverTime.png"));

            MenuNewAbsent5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Absent", MenuNewAbsent5, "MenuNewAbsent.png"));

            MenuNewApprove5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Leave", MenuNewApprove5, "MenuNewApprove.png"));

            MenuNewLate5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Late", MenuNewLate5, "MenuNewLate.png"));

            MenuNewOverTime5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Overtime", MenuNewOverTime5, "MenuNewOverTime.png"));

            MenuNewEarly5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Earlyout", MenuNewEarly5, "MenuNewEarly.png"));

            MenuNewOff5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("OffDay", MenuNewOff5, "MenuNewOff.png"));

            MenuNewPending5 = new FloatingButton();
            MenuButton5.Children.Add(CreateMenuRow("Pending", MenuNewPending5, "MenuNewPending.png"));

            mainlayout.Children.Add(MenuButton5);
            Content = mainlayout;
        }

        /// <summary>
        /// Adds a translated label and the caller's button, in that order, so the label sits left
        /// of the button. The button passed in is styled in place.
        /// </summary>
        private StackLayout CreateMenuRow(string textKey, FloatingButton button, string icon)
        {
            var row = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };

            var label = new Label
            {
                Margin = new Thickness(0, 0, 3, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = TranslateText(textKey),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            row.Children.Add(label);

            button.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            button.SetValue(Frame.CornerRadiusProperty, 30f);
            button.HeightRequest = 40;
            button.HorizontalOptions = LayoutOptions.End;
            button.SetValue(FloatingButton.IconSrcProperty, icon);
            button.WidthRequest = 40;
            row.Children.Add(button);

            return row;
        }

        private static string TranslateText(string key)
        {
            // ProvideValue gets a null service provider, and its result is cast to string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

    }
}
