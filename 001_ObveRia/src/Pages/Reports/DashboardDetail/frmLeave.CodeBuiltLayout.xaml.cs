/*
 * Builds the leave page's controls in code instead of XAML. InitializeComponent stacks two layers
 * in an absolute layout: a full-size background holding a rounded frame, and a floating menu in
 * the bottom-right corner. The frame holds a hidden no-data message above the leave list. Static
 * helpers supply translated text, a per-platform Roboto font, the hidden info labels and the
 * menu's label-and-icon rows. The fields stay null until InitializeComponent runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Statics;
using Xamarin.Essentials;
using Plugin.LatestVersion;
using Acr.UserDialogs;
using CrossFAB.Controls;
using ObveRia.Services;
using ObveRia.Helpers;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmLeave : ContentPage
    {
        private frmLeave ApprovalContent;
        private AbsoluteLayout mainlayout;
        private StackLayout Cover3;
        private StackLayout Nodataicon;
        private Label lblleaveinfo;
        private Label lblleave;
        private ListView ListLeave;
        private FloatingMenu MenuButton3;
        private FloatingButton MenuNewAttendance3;
        private FloatingButton MenuNewAbsent3;
        private FloatingButton MenuNewApprove3;
        private FloatingButton MenuNewLate3;
        private FloatingButton MenuNewOverTime3;
        private FloatingButton MenuNewEarly3;
        private FloatingButton MenuNewOff3;
        private FloatingButton MenuNewPending3;

        /// <summary>
        /// Order matters here. mainlayout is created before ListLeave binds its HeightRequest to
        /// mainlayout's Height. parentValues is filled only after the DataTemplate exists, because
        /// that array contains the template itself.
        /// </summary>
        private void InitializeComponent()
        {
            ApprovalContent = this;
            Title = Translate("Leaves");
            Appearing += ApprovalContent_Appearing;
            BackgroundColor = Color.Black;
            Icon = "newApprov.png";

            mainlayout = new AbsoluteLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Cover3 = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(Cover3, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover3, AbsoluteLayoutFlags.All);
            Cover3.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var coverFrame = new Frame
            {
                Margin = new Thickness(0, 20, 0, -40),
                Padding = new Thickness(20, 20, 20, 40),
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.Center
            };
            coverFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            coverFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var frameContent = new StackLayout();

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

            var infoLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            lblleaveinfo = CreateInfoLabel("Youhaveno");
            infoLayout.Children.Add(lblleaveinfo);
            lblleave = CreateInfoLabel("leavee");
            infoLayout.Children.Add(lblleave);
            Nodataicon.Children.Add(infoLayout);
            frameContent.Children.Add(Nodataicon);

            ListLeave = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            AbsoluteLayout.SetLayoutBounds(ListLeave, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListLeave, AbsoluteLayoutFlags.All);
            ListLeave.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListLeave.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: mainlayout));
            ListLeave.ItemTapped += TapLeave;
            ListLeave.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");

            var leaveTemplateLoader = new LeaveItemTemplateLoader { root = this };
            var leaveTemplate = new DataTemplate(leaveTemplateLoader.LoadDataTemplate);
            leaveTemplateLoader.parentValues = new object[] { leaveTemplate, ListLeave, frameContent, coverFrame, Cover3, mainlayout, this };
            ListLeave.ItemTemplate = leaveTemplate;
            frameContent.Children.Add(ListLeave);

            coverFrame.Content = frameContent;
            Cover3.Children.Add(coverFrame);
            mainlayout.Children.Add(Cover3);

            MenuButton3 = new FloatingMenu
            {
                Margin = new Thickness(0, 0, 10, 10)
            };
            AbsoluteLayout.SetLayoutBounds(MenuButton3, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(MenuButton3, AbsoluteLayoutFlags.PositionProportional);
            MenuButton3.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton3.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton3.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            MenuNewAttendance3 = CreateMenuButton("MenuNewOverTime.png");
            MenuButton3.Children.Add(CreateMenuRow("Attendance", MenuNewAttendance3));
            MenuNewAbsent3 = CreateMenuButton("MenuNewAbsent.png");
            MenuButton3.Children.Add(CreateMenuRow("Absent", MenuNewAbsent3));
            MenuNewApprove3 = CreateMenuButton("MenuNewApprove.png");
            MenuButton3.Children.Add(CreateMenuRow("Leave", MenuNewApprove3));
            MenuNewLate3 = CreateMenuButton("MenuNewLate.png");
            MenuButton3.Children.Add(CreateMenuRow("Late", MenuNewLate3));
            MenuNewOverTime3 = CreateMenuButton("MenuNewOverTime.png");
            MenuButton3.Children.Add(CreateMenuRow("Overtime", MenuNewOverTime3));
            MenuNewEarly3 = CreateMenuButton("MenuNewEarly.png");
            MenuButton3.Children.Add(CreateMenuRow("Earlyout", MenuNewEarly3));
            MenuNewOff3 = CreateMenuButton("MenuNewOff.png");
            MenuButton3.Children.Add(CreateMenuRow("OffDay", MenuNewOff3));
            MenuNewPending3 = CreateMenuButton("MenuNewPending.png");
            MenuButton3.Children.Add(CreateMenuRow("Pending", MenuNewPending3));

            mainlayout.Children.Add(MenuButton3);
            Content = mainlayout;
        }

        private static string Translate(string key)
        {
            // Calls the markup extension directly, passing null as the service provider, so only
            // Text decides the localized string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static string RobotoRegular()
        {
            // Returned as a string through OnPlatform's implicit conversion, which picks the
            // current platform's value. The Android and UWP values add a font file path before the
            // '#'.
            var fontFamily = new OnPlatform<string>();
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" });
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" });
            return fontFamily;
        }

        private static Label CreateInfoLabel(string textKey)
        {
            // Starts hidden, like the Nodataicon stack that holds these labels.
            var label = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = Translate(textKey),
                FontFamily = RobotoRegular()
            };
            label.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            return label;
        }

        private static FloatingButton CreateMenuButton(string iconSource)
        {
            var button = new FloatingButton();
            button.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            // The frame corner radius is set as a float, 30f, on a 40 by 40 button.
            button.SetValue(Frame.CornerRadiusProperty, 30f);
            button.HeightRequest = 40;
            button.HorizontalOptions = LayoutOptions.End;
            button.SetValue(FloatingButton.IconSrcProperty, iconSource);
            button.WidthRequest = 40;
            return button;
        }

        private static StackLayout CreateMenuRow(string textKey, FloatingButton button)
        {
            // A row is 200 wide. The label's 150 width, its 3 right margin and the 40-wide button
            // add up to 193, so both fit on one line.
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
                Text = Translate(textKey),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");

            row.Children.Add(label);
            row.Children.Add(button);
            return row;
        }
    }
}
