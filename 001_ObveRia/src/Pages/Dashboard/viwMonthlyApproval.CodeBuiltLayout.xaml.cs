/*
 * Builds a monthly approval view in code: a month picker sits above a scrollable column of
 * attendance, leave and overtime lists. Picking a month or tapping a list item calls Global to
 * load approval data for the chosen date. The fAttendance flag, flipped by the tap handlers,
 * decides which loader a month change calls, and the overtime section is shown or hidden alongside
 * it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.BusinessLayer;
using Telerik.XamarinForms.DataControls.ListView;
using ObveRia.DataLayer;
using RavenValleyWalkAbout.BusinessLayer;
using Xamarin.Essentials;
using Plugin.LatestVersion;
using Rg.Plugins.Popup.Services;
using ObveRia.VM;
using Acr.UserDialogs;
using Xamarin.CommunityToolkit.UI.Views;
using ObveRia.Views;
using ObveRia.Helpers;
using ObveRia.Popup;
using ObveRia.Statics;
using ObveRia.Pages.Dashboard;

namespace ObveRia.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viwMonthlyApproval : ContentView
    {
        /// <summary>
        /// Starts true, so a month change before any tap calls the leave loader.
        /// </summary>
        bool fAttendance = true;
        public viwMonthlyApproval()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            var separatorColor = Color.FromRgb(243, 243, 243);

            cmrDatePicker = new CustomDatePickerView();
            cmrDatePicker.CustomDateChangeEvent += CustomDatePickerView_CustomDateChangeEvent;
            var datePickerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            datePickerLayout.Children.Add(cmrDatePicker);

            var attendanceLabel = CreateHeaderLabel("Attendance", new Thickness(20, 0, 0, 20));
            var attendanceList = CreateApprovalList();
            attendanceList.ItemTapped += onTappedList_Attendance;
            attendanceList.SetBinding(ListView.ItemsSourceProperty, new Binding("AttendanceSource", BindingMode.TwoWay));
            var attendanceLayout = new StackLayout
            {
                HeightRequest = 330,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            attendanceLayout.Children.Add(attendanceLabel);
            attendanceLayout.Children.Add(attendanceList);

            var leaveLabel = CreateHeaderLabel("Leave", new Thickness(20, 0, 0, 20));
            var leaveList = CreateApprovalList();
            leaveList.ItemTapped += onTappedList_Leave;
            leaveList.SetBinding(ListView.ItemsSourceProperty, new Binding("LeaveSource"));
            var leaveLayout = new StackLayout
            {
                HeightRequest = 330,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            leaveLayout.Children.Add(leaveLabel);
            leaveLayout.Children.Add(leaveList);

            var overtimeLabel = CreateHeaderLabel("Overtime", new Thickness(20, 0, 0, 0));
            OvertimeSource = CreateApprovalList();
            OvertimeSource.ItemTapped += onTappedList_Overtime;
            OvertimeSource.SetBinding(ListView.ItemsSourceProperty, new Binding("OvertimeSource"));
            overtimeRequest = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 60),
                HeightRequest = 330
            };
            overtimeRequest.Children.Add(overtimeLabel);
            overtimeRequest.Children.Add(OvertimeSource);

            var listsLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            listsLayout.Children.Add(attendanceLayout);
            listsLayout.Children.Add(new BoxView { BackgroundColor = separatorColor, HeightRequest = 1 });
            listsLayout.Children.Add(leaveLayout);
            listsLayout.Children.Add(new BoxView { BackgroundColor = separatorColor, HeightRequest = 1 });
            listsLayout.Children.Add(overtimeRequest);

            var scrollView = new ScrollView
            {
                Content = listsLayout
            };

            var rootLayout = new StackLayout
            {
                Margin = new Thickness(10, 10, 10, 10),
                Orientation = StackOrientation.Vertical
            };
            AbsoluteLayout.SetLayoutBounds(rootLayout, new Rectangle(0, 0, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(rootLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            rootLayout.Children.Add(datePickerLayout);
            rootLayout.Children.Add(scrollView);

            Content = rootLayout;
        }
        private static Label CreateHeaderLabel(string textKey, Thickness margin)
        {
            // The header text is resolved once here, so it stays a fixed string afterwards.
            var label = new Label
            {
                Margin = margin,
                FontSize = 15,
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null)
            };
            // A dynamic resource, so the color follows later changes to the PrimaryTextColor
            // entry.
            label.SetDynamicResource(Label.TextColorProperty, "PrimaryTextColor");
            return label;
        }
        private static ListView CreateApprovalList()
        {
            // Selection is off, so taps raise ItemTapped without leaving a highlighted row.
            var list = new ListView
            {
                HasUnevenRows = true,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None
            };
            list.SetDynamicResource(VisualElement.BackgroundColorProperty, "SecondaryBackgroundColor");
            return list;
        }
        private void CustomDatePickerView_CustomDateChangeEvent(object sender, DateChangedEventArgs e)
        {
            var lDate = e.Date;
            // Shows the picked month as the full month name and a four-digit year.
            cmrDatePicker.ChooseDate(e.Date.ToString("MMMM yyyy"));
            if (fAttendance)
                Global.getLeaveforApproval(lDate);
            else
                Global.getOvertimeforApproval(lDate);
        }
        void onTappedList_Attendance(object sender, ItemTappedEventArgs e)
        {
            // Clearing the flag means the next month change calls the overtime loader instead of
            // the leave loader.
            fAttendance = false;
            overtimeRequest.IsVisible = true;
            Global.getLeaveforApproval(cmrDatePicker.ChoosenDate);
        }
        void onTappedList_Overtime(object sender, ItemTappedEventArgs e)
        {
            // Setting the flag means the next month change goes back to the leave loader.
            fAttendance = true;
            overtimeRequest.IsVisible = false;
            Global.getOvertimeforApproval(cmrDatePicker.ChoosenDate);
        }
    }
}
