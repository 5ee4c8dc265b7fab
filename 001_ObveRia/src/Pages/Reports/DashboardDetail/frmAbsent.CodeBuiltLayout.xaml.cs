/*
 * Builds the whole Absent report page in code. A full-size background stack holds a rounded frame
 * with a hidden no-data message above the absent list. A floating menu of eight labelled buttons
 * is pinned to the bottom-right corner: its position is proportional at 1,1 and its size is
 * automatic (-1,-1). InitializeComponent assigns every field, so the rest of the partial class can
 * use them only after it runs. Colors are bound as dynamic resources so they follow theme changes,
 * and texts go through Translate.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Statics;
using ObveRia.Helpers;
using CrossFAB.Controls;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmAbsent : ContentPage
    {
        /// <summary>
        /// Holds the page itself; InitializeComponent sets it first.
        /// </summary>
        private frmAbsent AbsentContent;
        private StackLayout Cover2;
        private ListView ListAbsent;
        private StackLayout ListLayout;
        private FloatingMenu MenuButton2;
        private FloatingButton MenuNewAbsent2;
        private FloatingButton MenuNewApprove2;
        private FloatingButton MenuNewAttendance2;
        private FloatingButton MenuNewEarly2;
        private FloatingButton MenuNewLate2;
        private FloatingButton MenuNewOff2;
        private FloatingButton MenuNewOverTime2;
        private FloatingButton MenuNewPending2;
        private StackLayout Nodataicon;
        private Label lblabsent;
        private Label lblabsentinfo;
        private AbsoluteLayout mainlayout;
        /// <summary>
        /// The no-data block and both its labels start hidden, and nothing here makes them visible,
        /// so the list shows alone until other code changes IsVisible.
        /// </summary>
        private void InitializeComponent()
        {
            AbsentContent = this;
            Title = Translate("Absent");
            Appearing += AbsentContent_Appearing;
            BackgroundColor = Color.Black;
            Icon = "newAbsent.png";

            mainlayout = new AbsoluteLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Cover2 = new StackLayout();
            AbsoluteLayout.SetLayoutBounds(Cover2, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover2, AbsoluteLayoutFlags.All);
            Cover2.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var listFrame = new Frame
            {
                CornerRadius = 30f,
                HorizontalOptions = LayoutOptions.Center
            };
            listFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            listFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            ListLayout = new StackLayout();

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
            lblabsent = CreateNoDataLabel("Youhaveno");
            lblabsentinfo = CreateNoDataLabel("absentt");
            messageLayout.Children.Add(lblabsent);
            messageLayout.Children.Add(lblabsentinfo);
            Nodataicon.Children.Add(messageLayout);
            ListLayout.Children.Add(Nodataicon);

            ListAbsent = new ListView
            {
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false
            };
            ListAbsent.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListAbsent.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");
            ListAbsent.ItemTapped += TapAbsent;
            ListAbsent.ItemTemplate = new DataTemplate(new AbsentItemTemplateLoader { root = this }.LoadDataTemplate);
            ListLayout.Children.Add(ListAbsent);

            listFrame.Content = ListLayout;
            Cover2.Children.Add(listFrame);
            mainlayout.Children.Add(Cover2);

            MenuButton2 = new FloatingMenu
            {
                Margin = new Thickness(0, 0, 10, 10)
            };
            AbsoluteLayout.SetLayoutBounds(MenuButton2, new Rectangle(1, 1, -1, -1));
            AbsoluteLayout.SetLayoutFlags(MenuButton2, AbsoluteLayoutFlags.PositionProportional);
            MenuButton2.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton2.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton2.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            MenuNewAttendance2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Attendance", MenuNewAttendance2, "MenuNewOverTime.png"));
            MenuNewAbsent2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Absent", MenuNewAbsent2, "MenuNewAbsent.png"));
            MenuNewApprove2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Leave", MenuNewApprove2, "MenuNewApprove.png"));
            MenuNewLate2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Late", MenuNewLate2, "MenuNewLate.png"));
            MenuNewOverTime2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Overtime", MenuNewOverTime2, "MenuNewOverTime.png"));
            MenuNewEarly2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Earlyout", MenuNewEarly2, "MenuNewEarly.png"));
            MenuNewOff2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("OffDay", MenuNewOff2, "MenuNewOff.png"));
            MenuNewPending2 = new FloatingButton();
            MenuButton2.Children.Add(CreateMenuRow("Pending", MenuNewPending2, "MenuNewPending.png"));

            mainlayout.Children.Add(MenuButton2);
            Content = mainlayout;
        }

        /// <summary>
        /// Calls the markup extension directly, outside XAML, with no service provider, and casts
        /// its result to string.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Platforms other than these three get null, which leaves labels on the default font.
        /// </summary>
        private static string RobotoRegular()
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

        private static Label CreateNoDataLabel(string textKey)
        {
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

        /// <summary>
        /// With 150 for the caption, a 3 margin, the stack's default spacing of 6 and 40 for the
        /// button, a row needs 199 of its 200 width.
        /// </summary>
        private static StackLayout CreateMenuRow(string textKey, FloatingButton button, string iconSource)
        {
            var row = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };

            var caption = new Label
            {
                Margin = new Thickness(0, 0, 3, 0),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                Text = Translate(textKey),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            caption.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            row.Children.Add(caption);

            button.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            button.SetValue(Frame.CornerRadiusProperty, 30f);
            button.HeightRequest = 40;
            button.HorizontalOptions = LayoutOptions.End;
            button.SetValue(FloatingButton.IconSrcProperty, iconSource);
            button.WidthRequest = 40;
            row.Children.Add(button);

            return row;
        }
    }
}
