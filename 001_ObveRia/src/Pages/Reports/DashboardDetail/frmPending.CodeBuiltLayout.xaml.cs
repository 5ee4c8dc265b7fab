/*
 * Builds the pending-requests page in code. It sets a themed title bar and an absolute layout
 * holding a full-size rounded frame, which contains a hidden no-data panel above a list. A
 * floating menu of eight labelled buttons is pinned to the bottom-right corner. Texts go through
 * the translate extension, and colors are dynamic resources, so theme changes apply without
 * rebuilding. List rows come from a nested loader that calls back into the page's
 * LoadDataTemplate.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

using CrossFAB.Controls;
using ObveRia.Helpers;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmPending : ContentPage
    {
        private StackLayout Cover5;
        private FloatingButton MenuNewAttendance5, MenuNewAbsent5, MenuNewApprove5, MenuNewLate5, MenuNewOverTime5, MenuNewEarly5, MenuNewOff5, MenuNewPending5;
        private ListView ListPending;
        private FloatingMenu MenuButton5;
        /// <summary>
        /// Starts hidden, along with both of its labels.
        /// </summary>
        private StackLayout Nodataicon;
        private frmPending PendingContent;
        private Label lblPending;
        private Label lblPendinginfo;
        private AbsoluteLayout mainlayout;
        /// <summary>
        /// MenuButton5 must be created before the AddMenuItem calls, because each call appends to
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            PendingContent = this;
            PendingContent.Title = Translate("Pending");
            PendingContent.Appearing += ContentPage_Appearing;
            PendingContent.SetValue(VisualElement.BackgroundColorProperty, Color.Black);
            PendingContent.SetValue(Page.IconProperty, new FileImageSourceConverter().ConvertFromInvariantString("newpending.png"));

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleView.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var titleHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            var titleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                Text = Translate("Pending")
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryNavigationTitle");
            titleHolder.Children.Add(titleLabel);
            titleView.Children.Add(titleHolder);

            var titleActions = new StackLayout
            {
                Padding = new Thickness(0, 10, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            titleActions.Children.Add(new StackLayout { Padding = new Thickness(0, 0, 10, 0) });
            titleView.Children.Add(titleActions);

            PendingContent.SetValue(NavigationPage.TitleViewProperty, titleView);

            mainlayout = new AbsoluteLayout();
            mainlayout.SetValue(View.MarginProperty, new Thickness(0, 0, 0, 0));
            mainlayout.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
            mainlayout.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);

            Cover5 = new StackLayout();
            Cover5.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(0, 0, 1, 1));
            Cover5.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.All);
            Cover5.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            var pendingFrame = new Frame
            {
                CornerRadius = 30,
                HorizontalOptions = LayoutOptions.Center
            };
            pendingFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            pendingFrame.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");

            var listContent = new StackLayout();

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
                Source = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("NoDataIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            });

            var noDataText = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            lblPending = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = Translate("Youhaveno"),
                FontFamily = RobotoRegular()
            };
            lblPending.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            noDataText.Children.Add(lblPending);

            lblPendinginfo = new Label
            {
                FontSize = 17,
                IsVisible = false,
                Text = Translate("pendingg"),
                FontFamily = RobotoRegular()
            };
            lblPendinginfo.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            noDataText.Children.Add(lblPendinginfo);

            Nodataicon.Children.Add(noDataText);
            listContent.Children.Add(Nodataicon);

            ListPending = new ListView();
            ListPending.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListPending.SetValue(ListView.HasUnevenRowsProperty, true);
            ListPending.SetValue(ListView.IsPullToRefreshEnabledProperty, false);
            ListPending.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");

            var pendingTemplate = new DataTemplate();
            var templateLoader = new PendingItemTemplate
            {
                parentValues = new object[] { pendingTemplate, ListPending, listContent, pendingFrame, Cover5, mainlayout, PendingContent },
                root = PendingContent
            };
            ((IDataTemplate)pendingTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            ListPending.SetValue(ItemsView<Cell>.ItemTemplateProperty, pendingTemplate);

            listContent.Children.Add(ListPending);
            pendingFrame.Content = listContent;
            Cover5.Children.Add(pendingFrame);
            mainlayout.Children.Add(Cover5);

            MenuButton5 = new FloatingMenu();
            MenuButton5.SetValue(View.MarginProperty, new Thickness(0, 0, 10, 10));
            MenuButton5.SetValue(AbsoluteLayout.LayoutBoundsProperty, new Rectangle(1, 1, -1, -1));
            MenuButton5.SetValue(AbsoluteLayout.LayoutFlagsProperty, AbsoluteLayoutFlags.PositionProportional);
            MenuButton5.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton5.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton5.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            MenuNewAttendance5 = AddMenuItem("Attendance", "MenuNewOverTime.png");
            MenuNewAbsent5 = AddMenuItem("Absent", "MenuNewAbsent.png");
            MenuNewApprove5 = AddMenuItem("Leave", "MenuNewApprove.png");
            MenuNewLate5 = AddMenuItem("Late", "MenuNewLate.png");
            MenuNewOverTime5 = AddMenuItem("Overtime", "MenuNewOverTime.png");
            MenuNewEarly5 = AddMenuItem("Earlyout", "MenuNewEarly.png");
            MenuNewOff5 = AddMenuItem("OffDay", "MenuNewOff.png");
            MenuNewPending5 = AddMenuItem("Pending", "MenuNewPending.png");

            mainlayout.Children.Add(MenuButton5);

            PendingContent.SetValue(ContentPage.ContentProperty, mainlayout);
        }

        /// <summary>
        /// Builds one row, a right-aligned label followed by a 40x40 round button, and appends it
        /// to MenuButton5. It returns the button so the caller can keep a field for it.
        /// </summary>
        private FloatingButton AddMenuItem(string textKey, string icon)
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

            var button = new FloatingButton();
            button.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            button.SetValue(Frame.CornerRadiusProperty, 30f);
            button.SetValue(VisualElement.HeightRequestProperty, 40d);
            button.SetValue(View.HorizontalOptionsProperty, LayoutOptions.End);
            button.SetValue(FloatingButton.IconSrcProperty, icon);
            button.SetValue(VisualElement.WidthRequestProperty, 40d);
            row.Children.Add(button);

            MenuButton5.Children.Add(row);
            return button;
        }

        private static string Translate(string key)
        {
            // Calls ProvideValue with a null service provider and casts the result to a string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private static string RobotoRegular()
        {
            // The implicit conversion of OnPlatform<string> to string picks the entry for the
            // running platform.
            return new OnPlatform<string>
            {
                Platforms =
                {
                    new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" },
                    new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" },
                    new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" }
                }
            };
        }
    
        /// <summary>Loader of the pending list's rows: each row is the page's pending row template.</summary>
        sealed class PendingItemTemplate
        {
            internal object[] parentValues;
            internal frmPending root;

            /// <summary>
            /// Each call takes the template from root and creates fresh content, so rows don't
            /// share view instances.
            /// </summary>
            internal object LoadDataTemplate() => root.LoadDataTemplate().CreateContent();
        }
}
}
