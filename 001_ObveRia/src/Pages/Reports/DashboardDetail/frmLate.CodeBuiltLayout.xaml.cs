/*
 * Builds the page in code: a themed cover holds a rounded frame with a hidden no-data panel above
 * a list, and a floating menu of eight labelled buttons sits bottom-right. Texts come from
 * TranslateExtension lookups and colors from dynamic resources.
 */
using System.Collections.Generic;
using CrossFAB.Controls;
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmLate : ContentPage
    {
        private frmLate LateContent;
        private AbsoluteLayout mainlayout;
        private StackLayout Cover4;
        private StackLayout Nodataicon;
        private Label lbllate;
        private Label lbllateinfo;
        private ListView ListLate;
        private FloatingMenu MenuButton4;
        private FloatingButton MenuNewAttendance4;
        private FloatingButton MenuNewAbsent4;
        private FloatingButton MenuNewApprove4;
        private FloatingButton MenuNewLate4;
        private FloatingButton MenuNewOverTime4;
        private FloatingButton MenuNewEarly4;
        private FloatingButton MenuNewOff4;
        private FloatingButton MenuNewPending4;

        /// <summary>
        /// The list's HeightRequest is bound to mainlayout's Height, so it follows the page height.
        /// The no-data panel and both of its labels start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            LateContent = this;
            mainlayout = new AbsoluteLayout();
            Cover4 = new StackLayout();
            Nodataicon = new StackLayout();
            lbllate = new Label();
            lbllateinfo = new Label();
            ListLate = new ListView();
            MenuButton4 = new FloatingMenu();
            MenuNewAttendance4 = new FloatingButton();
            MenuNewAbsent4 = new FloatingButton();
            MenuNewApprove4 = new FloatingButton();
            MenuNewLate4 = new FloatingButton();
            MenuNewOverTime4 = new FloatingButton();
            MenuNewEarly4 = new FloatingButton();
            MenuNewOff4 = new FloatingButton();
            MenuNewPending4 = new FloatingButton();

            Title = TranslateExtension.GetValueFromDic("Late", "Late");
            LateContent.Appearing += LateContent_Appearing;
            LateContent.BackgroundColor = Color.Black;
            LateContent.Icon = "newLate.png";
            mainlayout.Margin = new Thickness(0, 0, 0, 0);
            mainlayout.HorizontalOptions = LayoutOptions.Fill;
            mainlayout.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(Cover4, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover4, AbsoluteLayoutFlags.All);
            Cover4.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            Frame Frame4 = new Frame();
            Frame4.Margin = new Thickness(0, 20, 0, -40);
            Frame4.Padding = new Thickness(20, 20, 20, 40);
            Frame4.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            Frame4.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");
            Frame4.CornerRadius = 30f;
            Frame4.HorizontalOptions = LayoutOptions.Center;

            StackLayout FrameContent4 = new StackLayout();

            Nodataicon.Margin = new Thickness(0, 150, 0, 0);
            Nodataicon.HorizontalOptions = LayoutOptions.Center;
            Nodataicon.IsVisible = false;
            Nodataicon.Orientation = StackOrientation.Vertical;
            Nodataicon.VerticalOptions = LayoutOptions.Center;

            Image myImage = new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = "NoDataIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            Nodataicon.Children.Add(myImage);

            StackLayout Overtime3 = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            lbllate.FontSize = 17;
            lbllate.IsVisible = false;
            lbllate.Text = TranslateExtension.GetValueFromDic("Youhaveno", "Youhaveno");
            lbllate.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            lbllate.FontFamily = new OnPlatform<string>
            {
                Platforms = {
                    new On { Value = "Roboto-Regular", Platform = new List<string>{"iOS"}},
                    new On { Value = "Roboto-Regular.ttf#Roboto-Regular", Platform = new List<string>{"Android"}},
                    new On { Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular", Platform = new List<string>{"UWP"}}
                }
            };
            Overtime3.Children.Add(lbllate);

            lbllateinfo.FontSize = 17;
            lbllateinfo.IsVisible = false;
            lbllateinfo.Text = TranslateExtension.GetValueFromDic("latee", "latee");
            lbllateinfo.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            lbllateinfo.FontFamily = new OnPlatform<string>
            {
                Platforms = {
                    new On { Value = "Roboto-Regular", Platform = new List<string>{"iOS"}},
                    new On { Value = "Roboto-Regular.ttf#Roboto-Regular", Platform = new List<string>{"Android"}},
                    new On { Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular", Platform = new List<string>{"UWP"}}
                }
            };
            Overtime3.Children.Add(lbllateinfo);

            Nodataicon.Children.Add(Overtime3);
            FrameContent4.Children.Add(Nodataicon);

            AbsoluteLayout.SetLayoutBounds(ListLate, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListLate, AbsoluteLayoutFlags.All);
            ListLate.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListLate.HasUnevenRows = true;
            ListLate.SetBinding(VisualElement.HeightRequestProperty, new Binding() { Path = "Height", Source = mainlayout });
            ListLate.IsPullToRefreshEnabled = false;
            ListLate.ItemTapped += TapLate;
            ListLate.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");
            ListLate.ItemTemplate = new DataTemplate(new LateItemTemplateLoader { root = this }.LoadDataTemplate);
            FrameContent4.Children.Add(ListLate);

            Frame4.Content = FrameContent4;
            Cover4.Children.Add(Frame4);
            mainlayout.Children.Add(Cover4);

            MenuButton4.Margin = new Thickness(0, 0, 10, 10);
            AbsoluteLayout.SetLayoutBounds(MenuButton4, new Rectangle(1, 1, -1, -1));
            AbsoluteLayout.SetLayoutFlags(MenuButton4, AbsoluteLayoutFlags.PositionProportional);
            MenuButton4.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton4.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton4.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            StackLayout StackNewAttendance4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };
            Label lblNewAttendance4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewAttendance4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewAttendance4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewAttendance4.HorizontalTextAlignment = TextAlignment.End;
            lblNewAttendance4.Text = TranslateExtension.GetValueFromDic("Attendance", "Attendance");
            lblNewAttendance4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewAttendance4.VerticalOptions = LayoutOptions.Center;
            lblNewAttendance4.WidthRequest = 150;
            StackNewAttendance4.Children.Add(lblNewAttendance4);

            MenuNewAttendance4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewAttendance4.CornerRadius = 30;
            MenuNewAttendance4.HeightRequest = 40;
            MenuNewAttendance4.HorizontalOptions = LayoutOptions.End;
            MenuNewAttendance4.IconSrc = "MenuNewOverTime.png";
            MenuNewAttendance4.WidthRequest = 40;
            StackNewAttendance4.Children.Add(MenuNewAttendance4);

            MenuButton4.Children.Add(StackNewAttendance4);

            StackLayout StackNewAbsent4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };
            Label lblNewAbsent4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewAbsent4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewAbsent4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewAbsent4.HorizontalTextAlignment = TextAlignment.End;
            lblNewAbsent4.Text = TranslateExtension.GetValueFromDic("Absent", "Absent");
            lblNewAbsent4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewAbsent4.VerticalOptions = LayoutOptions.Center;
            lblNewAbsent4.WidthRequest = 150;
            StackNewAbsent4.Children.Add(lblNewAbsent4);

            MenuNewAbsent4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewAbsent4.CornerRadius = 30;
            MenuNewAbsent4.HeightRequest = 40;
            MenuNewAbsent4.HorizontalOptions = LayoutOptions.End;
            MenuNewAbsent4.IconSrc = "MenuNewAbsent.png";
            MenuNewAbsent4.WidthRequest = 40;
            StackNewAbsent4.Children.Add(MenuNewAbsent4);

            MenuButton4.Children.Add(StackNewAbsent4);

            StackLayout StackNewApprove4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };
            Label lblNewApprove4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewApprove4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewApprove4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewApprove4.HorizontalTextAlignment = TextAlignment.End;
            lblNewApprove4.Text = TranslateExtension.GetValueFromDic("Leave", "Leave");
            lblNewApprove4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewApprove4.VerticalOptions = LayoutOptions.Center;
            lblNewApprove4.WidthRequest = 150;
            StackNewApprove4.Children.Add(lblNewApprove4);

            MenuNewApprove4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewApprove4.CornerRadius = 30;
            MenuNewApprove4.HeightRequest = 40;
            MenuNewApprove4.HorizontalOptions = LayoutOptions.End;
            MenuNewApprove4.IconSrc = "MenuNewApprove.png";
            MenuNewApprove4.WidthRequest = 40;
            StackNewApprove4.Children.Add(MenuNewApprove4);

            MenuButton4.Children.Add(StackNewApprove4);

            StackLayout StackNewLate4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };
            Label lblNewLate4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewLate4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewLate4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewLate4.HorizontalTextAlignment = TextAlignment.End;
            lblNewLate4.Text = TranslateExtension.GetValueFromDic("Late", "Late");
            lblNewLate4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewLate4.VerticalOptions = LayoutOptions.Center;
            lblNewLate4.WidthRequest = 150;
            StackNewLate4.Children.Add(lblNewLate4);

            MenuNewLate4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewLate4.CornerRadius = 30;
            MenuNewLate4.HeightRequest = 40;
            MenuNewLate4.HorizontalOptions = LayoutOptions.End;
            MenuNewLate4.IconSrc = "MenuNewLate.png";
            MenuNewLate4.WidthRequest = 40;
            StackNewLate4.Children.Add(MenuNewLate4);

            MenuButton4.Children.Add(StackNewLate4);

            StackLayout StackNewOverTime4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };

            Label lblNewOverTime4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewOverTime4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewOverTime4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewOverTime4.HorizontalTextAlignment = TextAlignment.End;
            lblNewOverTime4.Text = TranslateExtension.GetValueFromDic("Overtime", "Overtime");
            lblNewOverTime4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewOverTime4.VerticalOptions = LayoutOptions.Center;
            lblNewOverTime4.WidthRequest = 150;
            StackNewOverTime4.Children.Add(lblNewOverTime4);

            MenuNewOverTime4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewOverTime4.CornerRadius = 30;
            MenuNewOverTime4.HeightRequest = 40;
            MenuNewOverTime4.HorizontalOptions = LayoutOptions.End;
            MenuNewOverTime4.IconSrc = "MenuNewOverTime.png";
            MenuNewOverTime4.WidthRequest = 40;
            StackNewOverTime4.Children.Add(MenuNewOverTime4);

            MenuButton4.Children.Add(StackNewOverTime4);

            StackLayout StackNewEarly4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };

            Label lblNewEarly4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewEarly4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewEarly4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewEarly4.HorizontalTextAlignment = TextAlignment.End;
            lblNewEarly4.Text = TranslateExtension.GetValueFromDic("Earlyout", "Earlyout");
            lblNewEarly4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewEarly4.VerticalOptions = LayoutOptions.Center;
            lblNewEarly4.WidthRequest = 150;
            StackNewEarly4.Children.Add(lblNewEarly4);

            MenuNewEarly4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewEarly4.CornerRadius = 30;
            MenuNewEarly4.HeightRequest = 40;
            MenuNewEarly4.HorizontalOptions = LayoutOptions.End;
            MenuNewEarly4.IconSrc = "MenuNewEarly.png";
            MenuNewEarly4.WidthRequest = 40;
            StackNewEarly4.Children.Add(MenuNewEarly4);

            MenuButton4.Children.Add(StackNewEarly4);

            StackLayout StackNewOff4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };

            Label lblNewOff4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewOff4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewOff4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewOff4.HorizontalTextAlignment = TextAlignment.End;
            lblNewOff4.Text = TranslateExtension.GetValueFromDic("OffDay", "OffDay");
            lblNewOff4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewOff4.VerticalOptions = LayoutOptions.Center;
            lblNewOff4.WidthRequest = 150;
            StackNewOff4.Children.Add(lblNewOff4);

            MenuNewOff4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewOff4.CornerRadius = 30;
            MenuNewOff4.HeightRequest = 40;
            MenuNewOff4.HorizontalOptions = LayoutOptions.End;
            MenuNewOff4.IconSrc = "MenuNewOff.png";
            MenuNewOff4.WidthRequest = 40;
            StackNewOff4.Children.Add(MenuNewOff4);

            MenuButton4.Children.Add(StackNewOff4);

            StackLayout StackNewPending4 = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 200
            };

            Label lblNewPending4 = new Label
            {
                Margin = new Thickness(0, 0, 3, 0)
            };
            lblNewPending4.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            lblNewPending4.HorizontalOptions = LayoutOptions.EndAndExpand;
            lblNewPending4.HorizontalTextAlignment = TextAlignment.End;
            lblNewPending4.Text = TranslateExtension.GetValueFromDic("Pending", "Pending");
            lblNewPending4.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            lblNewPending4.VerticalOptions = LayoutOptions.Center;
            lblNewPending4.WidthRequest = 150;
            StackNewPending4.Children.Add(lblNewPending4);

            MenuNewPending4.SetDynamicResource(FloatingButton.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuNewPending4.CornerRadius = 30;
            MenuNewPending4.HeightRequest = 40;
            MenuNewPending4.HorizontalOptions = LayoutOptions.End;
            MenuNewPending4.IconSrc = "MenuNewPending.png";
            MenuNewPending4.WidthRequest = 40;
            StackNewPending4.Children.Add(MenuNewPending4);

            MenuButton4.Children.Add(StackNewPending4);

            mainlayout.Children.Add(MenuButton4);

            Content = mainlayout;
        }
    }
}
