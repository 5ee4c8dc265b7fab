/*
 * Builds the overtime report page in code. The page holds a title bar, a rounded card and a
 * floating menu. InitializeComponent stacks a full-page cover holding the card under an
 * AbsoluteLayout, then pins the menu over it at the bottom right. The card holds a no-data
 * message, a total-hours block and a list of overtime rows. The message and the block both start
 * hidden. Every visible text passes through Translate.
 */
using ObveRia.Helpers;
using ObveRia.Models;
using ObveRia.Statics;

using CrossFAB.Controls;

using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmOverTime : ContentPage
    {
        private AbsoluteLayout mainlayout;
        private StackLayout Cover5;
        private StackLayout Nodataicon;
        private Label lblearlyout;
        private Label lblearlyoutinfo;
        private StackLayout stkOvertimeDuration;
        private Label lblTotalDuration;
        /// <summary>
        /// Its HeightRequest is bound to mainlayout's Height, so the list asks for the whole page
        /// height, not just its share of the card.
        /// </summary>
        private ListView ListEarlyout;
        private FloatingMenu MenuButton5;
        private FloatingButton MenuNewAttendance5;
        private FloatingButton MenuNewAbsent5;
        private FloatingButton MenuNewApprove5;
        private FloatingButton MenuNewLate5;
        private FloatingButton MenuNewOverTime5;
        private FloatingButton MenuNewEarly5;
        private FloatingButton MenuNewOff5;
        private FloatingButton MenuNewPending5;

        #region Layout

        /// <summary>
        /// Until this runs, every control field is null; it also hooks ContentPage_Appearing to the
        /// Appearing event.
        /// </summary>
        private void InitializeComponent()
        {
            Title = Translate("Overtime");
            Appearing += ContentPage_Appearing;
            BackgroundColor = Color.Black;

            string robotoRegular =
                Device.RuntimePlatform == Device.iOS ? "Roboto-Regular" :
                Device.RuntimePlatform == Device.Android ? "Roboto-Regular.ttf#Roboto-Regular" :
                Device.RuntimePlatform == Device.UWP ? "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" :
                null;

            // Navigation bar title
            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("Overtime")
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");

            var titleLeft = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            titleLeft.Children.Add(titleLabel);

            var titleRight = new StackLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleRight.Children.Add(new StackLayout { Padding = new Thickness(0, 0, 10, 0) });

            var titleView = new StackLayout
            {
                BackgroundColor = Color.FromHex("#063AB5"),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleView.Children.Add(titleLeft);
            titleView.Children.Add(titleRight);
            NavigationPage.SetTitleView(this, titleView);

            // Main content
            mainlayout = new AbsoluteLayout
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Cover5 = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(Cover5, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover5, AbsoluteLayoutFlags.All);
            Cover5.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var card = new Frame
            {
                Margin = new Thickness(0, 20, 0, -40),
                Padding = new Thickness(20, 20, 20, 40),
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.Center
            };
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            card.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var cardContent = new StackLayout();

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

            var noDataText = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            lblearlyout = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = Translate("Youhaveno"),
                FontFamily = robotoRegular
            };
            lblearlyout.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            noDataText.Children.Add(lblearlyout);

            lblearlyoutinfo = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = Translate("overtimee"),
                FontFamily = robotoRegular
            };
            lblearlyoutinfo.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            noDataText.Children.Add(lblearlyoutinfo);

            Nodataicon.Children.Add(noDataText);
            cardContent.Children.Add(Nodataicon);

            stkOvertimeDuration = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 20),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            lblTotalDuration = new Label
            {
                FontSize = 19,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            lblTotalDuration.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            stkOvertimeDuration.Children.Add(lblTotalDuration);

            var totalHoursLabel = new Label
            {
                FontSize = 15,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = Translate("Total Hour(s)")
            };
            totalHoursLabel.SetDynamicResource(Label.TextColorProperty, "LabelTextGrayColor");
            stkOvertimeDuration.Children.Add(totalHoursLabel);

            cardContent.Children.Add(stkOvertimeDuration);

            ListEarlyout = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            AbsoluteLayout.SetLayoutBounds(ListEarlyout, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListEarlyout, AbsoluteLayoutFlags.All);
            ListEarlyout.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListEarlyout.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: mainlayout));
            ListEarlyout.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");
            ListEarlyout.ItemTemplate = new DataTemplate(LoadListItemTemplate);
            cardContent.Children.Add(ListEarlyout);

            card.Content = cardContent;
            Cover5.Children.Add(card);
            mainlayout.Children.Add(Cover5);

            // Floating menu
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
            MenuNewAbsent5 = new FloatingButton();
            MenuNewApprove5 = new FloatingButton();
            MenuNewLate5 = new FloatingButton();
            MenuNewOverTime5 = new FloatingButton();
            MenuNewEarly5 = new FloatingButton();
            MenuNewOff5 = new FloatingButton();
            MenuNewPending5 = new FloatingButton();

            MenuButton5.Children.Add(CreateMenuItem("Attendance", MenuNewAttendance5, "MenuNewOverTime.png"));
            MenuButton5.Children.Add(CreateMenuItem("Absent", MenuNewAbsent5, "MenuNewAbsent.png"));
            MenuButton5.Children.Add(CreateMenuItem("Leave", MenuNewApprove5, "MenuNewApprove.png"));
            MenuButton5.Children.Add(CreateMenuItem("Late", MenuNewLate5, "MenuNewLate.png"));
            MenuButton5.Children.Add(CreateMenuItem("Overtime", MenuNewOverTime5, "MenuNewOverTime.png"));
            MenuButton5.Children.Add(CreateMenuItem("Earlyout", MenuNewEarly5, "MenuNewEarly.png"));
            MenuButton5.Children.Add(CreateMenuItem("OffDay", MenuNewOff5, "MenuNewOff.png"));
            MenuButton5.Children.Add(CreateMenuItem("Pending", MenuNewPending5, "MenuNewPending.png"));

            mainlayout.Children.Add(MenuButton5);

            Content = mainlayout;
        }

        /// <summary>
        /// The button is styled in place, so the field passed in stays the same instance that sits
        /// in the menu row.
        /// </summary>
        private StackLayout CreateMenuItem(string text, FloatingButton button, string icon)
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
                Text = Translate(text),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            row.Children.Add(label);

            button.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            // A 30 radius on a 40 by 40 button makes it a circle.
            button.SetValue(Frame.CornerRadiusProperty, 30f);
            button.HeightRequest = 40;
            button.HorizontalOptions = LayoutOptions.End;
            button.SetValue(FloatingButton.IconSrcProperty, icon);
            button.WidthRequest = 40;
            row.Children.Add(button);

            return row;
        }

        private static string Translate(string text)
        {
            // The markup extension is called directly, with a null service provider.
            return (string)new TranslateExtension { Text = text }.ProvideValue(null);
        }

        #endregion Layout

        #region Contents

        #endregion Contents

        #region Menu

        #endregion Menu
    
        /// <summary>Row of the overtime list: the overtime date and its duration.</summary>
        object LoadListItemTemplate()
        {
            var date = new Label { FontSize = 17, FontAttributes = FontAttributes.Bold };
            // The format shows the full weekday, the day without a leading zero, a short month
            // name and a four-digit year, all in the current culture.
            date.SetBinding(Label.TextProperty, new Binding("AttendanceFromDate", stringFormat: "{0:dddd, d-MMM-yyyy}"));
            date.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            // EndAndExpand pushes the duration to the right end of the row, away from the date.
            var duration = new Label { FontSize = 15, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center };
            duration.SetBinding(Label.TextProperty, "OvertimeDuration");
            duration.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            return new ViewCell { View = new StackLayout { Margin = new Thickness(10, 10, 10, 20), Orientation = StackOrientation.Horizontal, Children = { date, duration } } };
        }
}
}
