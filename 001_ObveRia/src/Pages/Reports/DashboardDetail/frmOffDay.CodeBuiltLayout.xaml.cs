/*
 * Builds the off-day report page entirely in code: a full-screen themed cover holds a rounded
 * frame containing a hidden "no data" message and the off-day list, and a floating menu is
 * anchored to the bottom-right corner above it. Colours come from dynamic resources, so theme
 * changes restyle the page without rebuilding it. The Appearing and ItemTapped events are wired to
 * handlers of this page during construction.
 */
using Acr.UserDialogs;
using CrossFAB.Controls;
using ObveRia.Helpers;
using ObveRia.Services;
using ObveRia.ViewModels;
using MvvmHelpers;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmOffDay : ContentPage
    {
        private frmOffDay DayoffContent;
        private AbsoluteLayout mainlayout;
        private StackLayout Cover6;
        private StackLayout Nodataicon;
        private Label lbloffday1;
        private Label lbloffdayinfo;
        private ListView ListOffday;
        private FloatingMenu MenuButton6;
        private FloatingButton MenuNewAttendance6;
        private FloatingButton MenuNewAbsent6;
        private FloatingButton MenuNewApprove6;
        private FloatingButton MenuNewLate6;
        private FloatingButton MenuNewOverTime6;
        private FloatingButton MenuNewEarly6;
        private FloatingButton MenuNewOff6;
        private FloatingButton MenuNewPending6;

        /// <summary>
        /// Every control field is assigned inside InitializeComponent, so none of them can be used
        /// before it returns.
        /// </summary>
        public frmOffDay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cover is added to the absolute layout before the floating menu so the menu draws on
        /// top of the list. The list's height is bound to the layout's height, so it tracks the
        /// page size.
        /// </summary>
        private void InitializeComponent()
        {
            DayoffContent = this;
            Title = Translate("Off Days");
            Appearing += DayoffContent_Appearing;
            BackgroundColor = Color.Black;
            IconImageSource = "newOff.png";

            mainlayout = new AbsoluteLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Cover6 = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(Cover6, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover6, AbsoluteLayoutFlags.All);
            Cover6.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var frame = new Frame
            {
                Margin = new Thickness(0, 20, 0, -40),
                Padding = new Thickness(20, 20, 20, 40),
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.Center
            };
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            frame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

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

            var messageLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            lbloffday1 = CreateNoDataLabel("Youhaveno");
            lbloffdayinfo = CreateNoDataLabel("offdayy");
            messageLayout.Children.Add(lbloffday1);
            messageLayout.Children.Add(lbloffdayinfo);
            Nodataicon.Children.Add(messageLayout);
            frameContent.Children.Add(Nodataicon);

            ListOffday = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            AbsoluteLayout.SetLayoutBounds(ListOffday, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListOffday, AbsoluteLayoutFlags.All);
            ListOffday.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListOffday.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: mainlayout));
            ListOffday.ItemTapped += TapOffday;
            ListOffday.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");
            ListOffday.ItemTemplate = new DataTemplate(CreateOffDayCell);
            frameContent.Children.Add(ListOffday);

            frame.Content = frameContent;
            Cover6.Children.Add(frame);
            mainlayout.Children.Add(Cover6);

            MenuButton6 = new FloatingMenu
            {
                Margin = new Thickness(0, 0, 10, 10)
            };
            AbsoluteLayout.SetLayoutBounds(MenuButton6, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(MenuButton6, AbsoluteLayoutFlags.PositionProportional);
            MenuButton6.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton6.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton6.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            MenuNewAttendance6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Attendance", MenuNewAttendance6, "MenuNewOverTime.png"));
            MenuNewAbsent6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Absent", MenuNewAbsent6, "MenuNewAbsent.png"));
            MenuNewApprove6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Leave", MenuNewApprove6, "MenuNewApprove.png"));
            MenuNewLate6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Late", MenuNewLate6, "MenuNewLate.png"));
            MenuNewOverTime6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Overtime", MenuNewOverTime6, "MenuNewOverTime.png"));
            MenuNewEarly6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Earlyout", MenuNewEarly6, "MenuNewEarly.png"));
            MenuNewOff6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("OffDay", MenuNewOff6, "MenuNewOff.png"));
            MenuNewPending6 = new FloatingButton();
            MenuButton6.Children.Add(CreateMenuRow("Pending", MenuNewPending6, "MenuNewPending.png"));

            mainlayout.Children.Add(MenuButton6);

            Content = mainlayout;
        }

        /// <summary>
        /// Runs the key through TranslateExtension with no service provider and casts the result,
        /// so callers get the localized string for keys such as "Off Days".
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Returns the platform-specific font reference; on any other platform it returns null and
        /// the label falls back to the default font.
        /// </summary>
        private static string RobotoRegularFont()
        {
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

        /// <summary>
        /// Labels start hidden, like their Nodataicon container, so both the container and the
        /// labels must be made visible to show the message.
        /// </summary>
        private static Label CreateNoDataLabel(string textKey)
        {
            var label = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = Translate(textKey),
                FontFamily = RobotoRegularFont()
            };
            label.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            return label;
        }

        /// <summary>
        /// Puts a 150-wide label and a 40x40 button into a right-aligned, 200-wide row. The caller
        /// creates the button and keeps it in a field, so the page can still reach that button
        /// after it is added to the menu.
        /// </summary>
        private static StackLayout CreateMenuRow(string textKey, FloatingButton button, string icon)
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
                Text = Translate(textKey),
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


    
        /// <summary>Row of the off-day list: the day and whether it is an off day or a holiday.</summary>
        object CreateOffDayCell() => frmAttendance.AttendanceRow("OffDaystring", null);
}
}
