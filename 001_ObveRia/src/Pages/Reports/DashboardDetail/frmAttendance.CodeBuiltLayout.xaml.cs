/*
 * Builds the attendance page's whole visual tree in code and hooks its Appearing handler. An
 * absolute layout holds two layers: a full-size cover with a rounded frame, and a floating menu
 * pinned to the bottom-right corner. Inside the frame, a hidden no-data block sits above the list,
 * whose rows come from a template loader that calls AttendanceRow. Each control field is assigned
 * only inside InitializeComponent, so the fields are null until it has run.
 */
using System.Collections.Generic;
using CrossFAB.Controls;
using ObveRia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    public partial class frmAttendance : ContentPage
    {
        private StackLayout Cover;
        private Frame Frame1;
        private ListView ListAttendance;
        private FloatingMenu MenuButton;
        private FloatingButton MenuNewAbsent;
        private FloatingButton MenuNewApprove;
        private FloatingButton MenuNewAttendance;
        private FloatingButton MenuNewEarly;
        private FloatingButton MenuNewLate;
        private FloatingButton MenuNewOff;
        private FloatingButton MenuNewOverTime;
        private FloatingButton MenuNewPending;
        private StackLayout Nodataicon;
        /// <summary>
        /// Points at the page itself, so the title, handler and colour set through it apply to this
        /// page.
        /// </summary>
        private frmAttendance attendanceContent;
        private Label lblatt;
        private Label lblattinfo;
        private AbsoluteLayout mainlayout;
        /// <summary>
        /// Creates every control first, then configures and nests them, and sets the page content
        /// last. The no-data block and both of its labels start hidden, and nothing here shows
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            attendanceContent = this;
            mainlayout = new AbsoluteLayout();
            Cover = new StackLayout();
            Frame1 = new Frame();
            Nodataicon = new StackLayout();
            lblatt = new Label();
            lblattinfo = new Label();
            ListAttendance = new ListView();
            MenuButton = new FloatingMenu();
            MenuNewAttendance = new FloatingButton();
            MenuNewAbsent = new FloatingButton();
            MenuNewApprove = new FloatingButton();
            MenuNewLate = new FloatingButton();
            MenuNewOverTime = new FloatingButton();
            MenuNewEarly = new FloatingButton();
            MenuNewOff = new FloatingButton();
            MenuNewPending = new FloatingButton();

            attendanceContent.Title = Translate("Attendance");
            attendanceContent.Appearing += AttendanceContent_Appearing;
            attendanceContent.BackgroundColor = Color.Black;

            mainlayout.Margin = new Thickness(0, 0, 0, 0);
            mainlayout.BackgroundColor = Color.Black;
            mainlayout.HorizontalOptions = LayoutOptions.Fill;
            mainlayout.VerticalOptions = LayoutOptions.FillAndExpand;

            AbsoluteLayout.SetLayoutBounds(Cover, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(Cover, AbsoluteLayoutFlags.All);
            Cover.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryBackgroundColor");

            Frame1.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            Frame1.SetDynamicResource(Frame.BorderColorProperty, "BorderColor");
            Frame1.CornerRadius = 30f;
            Frame1.HorizontalOptions = LayoutOptions.Center;

            Nodataicon.Margin = new Thickness(0, 151, 0, 0);
            Nodataicon.HorizontalOptions = LayoutOptions.Center;
            Nodataicon.IsVisible = false;
            Nodataicon.Orientation = StackOrientation.Vertical;
            Nodataicon.VerticalOptions = LayoutOptions.Center;

            var noDataImage = new Image
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = true,
                Source = ImageSource.FromFile("NoDataIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 150
            };
            Nodataicon.Children.Add(noDataImage);

            var noDataText = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal
            };

            lblatt.FontSize = 17;
            lblatt.IsVisible = false;
            lblatt.Text = Translate("Youhaveno");
            lblatt.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            lblatt.FontFamily = RobotoRegular();
            noDataText.Children.Add(lblatt);

            lblattinfo.FontSize = 17;
            lblattinfo.IsVisible = false;
            lblattinfo.Text = Translate("attendancee");
            lblattinfo.SetDynamicResource(Label.TextColorProperty, "SecondaryTextColor");
            lblattinfo.FontFamily = RobotoRegular();
            noDataText.Children.Add(lblattinfo);

            Nodataicon.Children.Add(noDataText);

            var listLayout = new StackLayout();
            listLayout.Children.Add(Nodataicon);

            AbsoluteLayout.SetLayoutBounds(ListAttendance, new Rectangle(0, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(ListAttendance, AbsoluteLayoutFlags.All);
            ListAttendance.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            ListAttendance.HasUnevenRows = true;
            ListAttendance.SetBinding(VisualElement.HeightRequestProperty, new Binding("Height", source: mainlayout));
            ListAttendance.HorizontalOptions = LayoutOptions.Center;
            ListAttendance.IsPullToRefreshEnabled = false;
            ListAttendance.SetDynamicResource(ListView.SeparatorColorProperty, "SeperatorWhiteColor");

            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ListAttendanceItemTemplate
            {
                parentValues = new object[] { itemTemplate, ListAttendance, listLayout, Frame1, Cover, mainlayout, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            ListAttendance.ItemTemplate = itemTemplate;

            listLayout.Children.Add(ListAttendance);
            Frame1.Content = listLayout;
            Cover.Children.Add(Frame1);
            mainlayout.Children.Add(Cover);

            MenuButton.Margin = new Thickness(0, 0, 10, 10);
            AbsoluteLayout.SetLayoutBounds(MenuButton, new Rectangle(1, 1, -1, -1));
            AbsoluteLayout.SetLayoutFlags(MenuButton, AbsoluteLayoutFlags.PositionProportional);
            MenuButton.SetDynamicResource(FloatingMenu.BGColorProperty, "FloatingButtonBackgroundColor");
            MenuButton.SetValue(FloatingMenu.CloseIconProperty, "add_new_rounted_blue");
            MenuButton.SetValue(FloatingMenu.OpenIconProperty, "add_new_rounted_blue.png");

            MenuButton.Children.Add(CreateMenuItem("Attendance", MenuNewAttendance, "MenuNewOverTime.png"));
            MenuButton.Children.Add(CreateMenuItem("Absent", MenuNewAbsent, "MenuNewAbsent.png"));
            MenuButton.Children.Add(CreateMenuItem("Leave", MenuNewApprove, "MenuNewApprove.png"));
            MenuButton.Children.Add(CreateMenuItem("Late", MenuNewLate, "MenuNewLate.png"));
            MenuButton.Children.Add(CreateMenuItem("Overtime", MenuNewOverTime, "MenuNewOverTime.png"));
            MenuButton.Children.Add(CreateMenuItem("Earlyout", MenuNewEarly, "MenuNewEarly.png"));
            MenuButton.Children.Add(CreateMenuItem("OffDay", MenuNewOff, "MenuNewOff.png"));
            MenuButton.Children.Add(CreateMenuItem("Pending", MenuNewPending, "MenuNewPending.png"));

            mainlayout.Children.Add(MenuButton);
            attendanceContent.Content = mainlayout;
        }

        /// <summary>
        /// ProvideValue is called with no service provider and its result is cast to string, so the
        /// translated text is fixed when it is assigned rather than bound.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Gives one font name per platform: iOS uses the font name alone, while Android and UWP
        /// give a file path followed by '#' and the family name.
        /// </summary>
        private static OnPlatform<string> RobotoRegular()
        {
            var fontFamily = new OnPlatform<string>();
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = "Roboto-Regular" });
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "Roboto-Regular.ttf#Roboto-Regular" });
            fontFamily.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = "Assets/Fonts/Roboto-Regular.ttf#Roboto-Regular" });
            return fontFamily;
        }

        /// <summary>
        /// Builds a 200-wide row with a right-aligned 150-wide label and the caller's 40x40 button,
        /// so the passed-in field refers to the button actually shown.
        /// </summary>
        private static StackLayout CreateMenuItem(string textKey, FloatingButton button, string icon)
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
                Text = Translate(textKey)
            };
            label.SetDynamicResource(Label.TextColorProperty, "LabelTextWhiteColor");
            label.VerticalOptions = LayoutOptions.Center;
            label.WidthRequest = 150;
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
    
        /// <summary>Row of the attendance list: the day, and the check-in and check-out times.</summary>
        sealed class ListAttendanceItemTemplate
        {
            internal object[] parentValues;
            internal frmAttendance root;

            /// <summary>
            /// Each call builds a fresh cell. For an ActualIn of 8:05 and an ActualOut of 17:30,
            /// the row's right side reads "8:05 AM - 5:30 PM", because the out label carries its
            /// own leading " - ".
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = AttendanceRow("ActualIn", "{0:h:mm tt}");
                var outTime = new Label { FontSize = 15, VerticalOptions = LayoutOptions.Center };
                outTime.SetBinding(Label.TextProperty, new Binding("ActualOut", stringFormat: " - {0:h:mm tt}"));
                outTime.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
                ((StackLayout)cell.View).Children.Add(outTime);
                return cell;
            }
        }

        /// <summary>One list row: the weekday and date of CalculatedDate, and a value of the record beside it.</summary>
        internal static ViewCell AttendanceRow(string valuePath, string valueFormat)
        {
            // The weekday name, such as "Monday", sits above a bold date: day without a leading
            // zero, short month name, four-digit year.
            var day = new Label { FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)) };
            day.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:dddd}"));
            var date = new Label { FontSize = 17, FontAttributes = FontAttributes.Bold };
            date.SetBinding(Label.TextProperty, new Binding("CalculatedDate", stringFormat: "{0:d-MMM-yyyy}"));
            date.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            var value = new Label { FontSize = 15, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center };
            value.SetBinding(Label.TextProperty, new Binding(valuePath, stringFormat: valueFormat));
            value.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            return new ViewCell
            {
                View = new StackLayout
                {
                    Margin = new Thickness(10, 10, 10, 20),
                    Orientation = StackOrientation.Horizontal,
                    Children = { new StackLayout { Children = { day, date } }, value }
                }
            };
        }
}
}
