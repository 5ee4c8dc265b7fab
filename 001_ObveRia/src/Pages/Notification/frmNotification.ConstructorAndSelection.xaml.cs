/*
 * Notification list page that opens a related page when a notification is tapped and switches into
 * a multi-select mode for bulk selection. A tap is first recorded by the constructor's ItemTapped
 * handler into tappeditem, and OnSelectionChanged compares the list's selection against it to
 * decide between restoring the selection during a swipe and running SelectionItemMode.
 * SelectionItemMode, SelectionAllTapped and SelectionCancelTapped share the FirstTime counter, the
 * AfterCancel flag and the selected-items list to move the list between single-select Tap mode and
 * multi-select Hold mode. OnAppearing resets that shared state and reloads NotificationSource from
 * the view model each time the page is shown.
 */
using System;
using System.Collections.Specialized;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using ObveRia.Services;
using System.Resources;
using System.Reflection;
using ObveRia.Views;
using Plugin.Multilingual;
using ObveRia.Services.NotificationService;
using ObveRia.ViewModels.NotificationViewModel;
using System.Collections.Generic;
using SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode;

namespace ObveRia.Pages.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmNotification : ContentPage
    {
        private NotificationViewModel NotificationViewModel;
        INotificationService _DataClient = null;
        /// <summary>
        /// Assigned only at the end of OnAppearing after the view model load, and used as the full
        /// item set for the select-all comparisons.
        /// </summary>
        private ListViewLoadOnDemandCollection NotificationSource;
        /// <summary>
        /// The list control captured from the selection event sender, so later handlers can reach
        /// its SelectedItems.
        /// </summary>
        private Telerik.XamarinForms.DataControls.RadListView NotificationSelectedItems;
        /// <summary>
        /// The item selected on the first selection event after a reset, kept so it can be re-added
        /// once multi-select mode starts.
        /// </summary>
        private Models.Local.Notifications NotificationSelectedItems_FirstTime;
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        private bool isSelectionCancel;
        private bool AfterCancel;
        private bool AterSwipe;
        private object tappeditem = null;
        dynamic T = App.alertDialogWarningConfig;
        /// <summary>
        /// Counter driving the first-item capture: 1 means nothing has been captured since the last
        /// reset.
        /// </summary>
        private int FirstTime = 1;
        JObject PostDataObject = new JObject();
        /// <summary>
        /// Screen size is read once, from the main page, when this page is constructed.
        /// </summary>
        public double deviceheight = Application.Current.MainPage.Height;
        public double devicewidth = Application.Current.MainPage.Width;
        const string ResourceId = "ObveRia.Resources.AppResources";
        readonly dynamic resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        readonly dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        string titleMessage = "";
        string message = "";
        string loadingMessage = "";
        string LoadingMessage = string.Empty;

        public frmNotification()
        {
            InitializeComponent();
            // The same view model instance serves as the binding context and as the source loaded
            // in OnAppearing.
            BindingContext = NotificationViewModel = new NotificationViewModel();
            _DataClient = DependencyService.Get<INotificationService>();
            // The headers dictionary gets its single entry here, once per page instance.
            headers.Add("currentMenu", "Notification");
            if (Device.RuntimePlatform == "iOS")
            {
                IconImageSource = "list.png";
            }

            // The 80-unit bottom padding and the -80 bottom margin offset each other, so the frame
            // extends past the bottom edge while its content stays clear of it.
            MainFrame.Padding = new Thickness(0, 0, 0, 80);
            MainFrame.Margin = new Thickness(0, 20, 0, -80);

            MainFrame.HeightRequest = deviceheight;
            MainFrame.CornerRadius = 30;

            // For example, a 400-wide device gives a 160-wide delete button.
            BtnDelete.WidthRequest = devicewidth/2.5;
            ListViewNotification.WidthRequest = devicewidth;
            // Records the item under the latest tap; OnSelectionChanged compares the list's
            // selection against this value.
            ListViewNotification.ItemTapped += (s1, e1) =>
                {

                    tappeditem = e1.Item;
                };
        }
       
        /// <summary>
        /// Acts only while the gesture is Tap, i.e. outside multi-select mode, where taps change
        /// the selection instead of navigating.
        /// </summary>
        private async void NotificationItemTabbed(object sender, ItemTapEventArgs e)
        {

            if (ListViewNotification.SelectionGesture == SelectionGesture.Tap )
            {
                try
                {
                    // Disabled for the whole await sequence so repeated taps cannot start several
                    // posts or navigations; the finally block re-enables it even if navigation
                    // throws.
                    notification_list.IsEnabled = false;
                    Models.Local.Notifications tab_request = (Models.Local.Notifications)e.Item;
                    // The post runs only for items whose Isoff is false, sending the item's IDVal
                    // as NotiID.
                    if (tab_request.Isoff == false)
                    {
                        JObject formContent = new JObject();
                        formContent.Add("NotiID", tab_request.IDVal);
                        await HttpGlobalFunction.HttpPostSharedApi(
                       "api",
                       "RetrieveNotificationDataWeb",
                       "NotiDataOffByIDForWeb",
                       formContent);
                    }

                    // The page opened is chosen by the exact NotiName string; a name matching no
                    // case leaves the user on this page.
                    switch (tab_request.NotiName)
                    {
                        case "Leave Request":
                            await Navigation.PushAsync(new Pages.LeaveRequests.frm_LeaveRequest(tab_request.IDVal));
                            break;
                        case "Leave Approve":
                            await Navigation.PushAsync(new Pages.LeaveApprove.frmLeaveRequestDetail(tab_request.IDVal));
                            break;
                        case "Attendance Request":
                            await Navigation.PushAsync(new Pages.AttendanceRequests.AttendanceRequestPage(tab_request.IDVal));
                            break;
                        case "Attendance Approve":
                            await Navigation.PushAsync(new Pages.AttendanceApprove.AttendanceApproveDetailPage(tab_request.IDVal));
                            break;
                        case "OT Request":
                            await Navigation.PushAsync(new Pages.OvertimeRequests.frmOvertimeRequest(tab_request.IDVal));
                            break;
                        case "OT Approve":
                            await Navigation.PushAsync(new Pages.OvertimeApprove.frmOvertimeApproveDetail(tab_request.IDVal));
                            break;
                        case "Daily Task":
                            await Navigation.PushAsync(new Pages.VisitCheckInOut.DailyTaskSetUpPage(tab_request.IDVal));
                            break;
                        case "Announcement":
                            await Navigation.PushAsync(new Pages.Announcement.AnnouncementDetail(tab_request.IDVal));
                            break;
                        case "Birthday Notification":
                            await Navigation.PushAsync(new Pages.Birthday.BirthdayPage(tab_request.IDVal));
                            break;
                        // The payslip case opens the list page without passing the notification
                        // id.
                        case "Payslip Notification":
                            await Navigation.PushAsync(new Pages.Payslip.PayslipListPage());
                            break;
                        case "Claim Approve":
                            await Navigation.PushAsync(new Pages.ClaimApprove.ClaimApproveDetailPage(tab_request.IDVal));
                            break;
                        case "Claim Request":
                            await Navigation.PushAsync(new Pages.ClaimRequests.frm_ClaimRequest(tab_request.IDVal));
                            break;

                    }
                }
                catch (Exception E) { }
                finally
                {
                    notification_list.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Routes each selection change: a selection that differs from the tapped item during a
        /// swipe is reset to the tapped item, otherwise the change goes to SelectionItemMode.
        /// </summary>
        private void OnSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                var i = (Telerik.XamarinForms.DataControls.RadListView)sender;
                if (i.SelectedItem != tappeditem)
                {
                    if (ListViewNotification.IsSwipingInProgress)
                    {
                        ListViewNotification.SelectedItem = tappeditem;
                    }
                    else
                    {
                        SelectionItemMode(sender);
                    }
                }
                else
                {
                    // When the selection equals the tapped item, it is handled only outside a
                    // swipe and in Tap mode, and AterSwipe is cleared afterwards so the next such
                    // event is processed.
                    if (ListViewNotification.IsSwipingInProgress == false && ListViewNotification.SelectionGesture == SelectionGesture.Tap)
                    {
                        if (AterSwipe == false)
                        {
                            SelectionItemMode(sender);
                        }
                        AterSwipe = false;
                    }
                }
            }
            catch (Exception E) { }
        }

        /// <summary>
        /// The first call after a reset switches the list from single Tap selection to multiple
        /// Hold selection and shows the selection and delete bars; later calls refresh the count
        /// label and the select-all icon.
        /// </summary>
        public void SelectionItemMode(object sender)
        {
            try
            {
                NotificationSelectedItems = (Telerik.XamarinForms.DataControls.RadListView)sender;
                // Example: with FirstTime 1 the first item is stored and FirstTime becomes 2; the
                // next call in Hold mode raises it to 3, adds the stored item back (3 <= 4) and
                // raises it to 4; from the following call on it exceeds 4 and nothing is re-added.
                if (FirstTime == 1)
                {
                    NotificationSelectedItems_FirstTime = (Models.Local.Notifications)NotificationSelectedItems.SelectedItem;
                    FirstTime++;
                }
                if (ListViewNotification.SelectionGesture == SelectionGesture.Tap && isSelectionCancel == false && ListViewNotification.SelectionMode == SelectionMode.Single)
                {
                    ListViewNotification.SelectionGesture = SelectionGesture.Hold;
                    ListViewNotification.SelectionMode = SelectionMode.Multiple;
                    StkDeleteButton.IsVisible = true;
                    StkNotificationSelection.IsVisible = true;
                }
                else
                {
                    FirstTime++;
                    if (NotificationSelectedItems_FirstTime != null && FirstTime <= 4)
                    {
                        NotificationSelectedItems.SelectedItems.Add(NotificationSelectedItems_FirstTime);
                        FirstTime++;
                    }
                    // After a cancel, one call skips the label update and clears the flag.
                    if (AfterCancel == false)
                    {
                        // A count of 0 or 1 uses the singular "item" and any higher count uses
                        // "items".
                        if (NotificationSelectedItems.SelectedItems.Count().ToString() == "0" || NotificationSelectedItems.SelectedItems.Count().ToString() == "1")
                        {
                            lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " item selected";
                        }
                        else
                        {
                            lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " items selected";
                        }
                    }
                    AfterCancel = false;
                }

                // The select-all icon turns blue only when every loaded notification is selected.
                if (NotificationSource.Count() == NotificationSelectedItems.SelectedItems.Count())
                {
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
                else
                {
                    ImgSelectAll.Source = "SelectionAllGray.png";
                }
            }
            catch (Exception E) { }
        }

        /// <summary>
        /// Does nothing unless the list is in multi-select Hold mode.
        /// </summary>
        private void SelectionCancelTapped(object sender, EventArgs e)
        {
            if (ListViewNotification.SelectionGesture == SelectionGesture.Hold)
            {
                ImgSelectAll.Source = "SelectionAllGray.png";
                // AfterCancel stays true after this method so the next SelectionItemMode or
                // SelectionAllTapped call leaves the label unchanged once.
                AfterCancel = true;
                isSelectionCancel = true;
                NotificationSelectedItems.SelectedItems.Clear();
                lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " item selected";
                ListViewNotification.SelectionGesture = SelectionGesture.Tap;
                StkNotificationSelection.IsVisible = false;
                StkDeleteButton.IsVisible = false;
                ListViewNotification.SelectionMode = SelectionMode.Single;
                isSelectionCancel = false;
                // Resetting the counter makes the next selection capture a new first item and
                // re-enter multi-select mode.
                FirstTime = 1;
            }
        }

        /// <summary>
        /// Toggles between selecting none and selecting all, and works only in Hold mode.
        /// </summary>
        private void SelectionAllTapped(object sender, EventArgs e)
        {
            try
            {
                // If everything is already selected the selection is cleared; otherwise, given at
                // least one loaded item, every item in NotificationSource is selected.
                if (NotificationSource.Count() == NotificationSelectedItems.SelectedItems.Count() && ListViewNotification.SelectionGesture == SelectionGesture.Hold)
                {
                    NotificationSelectedItems.SelectedItems.Clear();
                    ImgSelectAll.Source = "SelectionAllGray.png";
                    if (NotificationSelectedItems.SelectedItems.Count().ToString() == "0" || NotificationSelectedItems.SelectedItems.Count().ToString() == "1")
                    {
                        lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " item selected";
                    }
                    else
                    {
                        lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " items selected";
                    }
                }
                else if (NotificationSource.Count() > 0 && ListViewNotification.SelectionGesture == SelectionGesture.Hold)
                {
                    // Cleared first so AddRange does not add items that are already selected.
                    NotificationSelectedItems.SelectedItems.Clear();
                    NotificationSelectedItems.SelectedItems.AddRange(NotificationSource);
                    if (AfterCancel == false)
                    {
                        if (NotificationSelectedItems.SelectedItems.Count().ToString() == "0" || NotificationSelectedItems.SelectedItems.Count().ToString() == "1")
                        {
                            lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " item selected";
                        }
                        else
                        {
                            lblNotificationCount.Text = NotificationSelectedItems.SelectedItems.Count().ToString() + " items selected";
                        }
                    }
                    AfterCancel = false;
                    ImgSelectAll.Source = "SelectionAllBlue.png";
                }
            }
            catch (Exception E) { }
        }

        /// <summary>
        /// Each time the page is shown, the selection state goes back to single Tap mode with both
        /// bars hidden before the list is reloaded.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            NotificationSelectedItems = null;
            NotificationSelectedItems_FirstTime = null;
            StkNotificationSelection.IsVisible = false;
            StkDeleteButton.IsVisible = false;
            FirstTime = 1;
            isSelectionCancel = false;
            lblNotificationCount.Text = "0 item selected";
            ListViewNotification.SelectionMode = SelectionMode.Single;
            ListViewNotification.SelectionGesture = SelectionGesture.Tap;
            await NotificationViewModel.ExecuteLoadItemCommand();
            // Taken after the await, so the select-all comparisons use the freshly loaded
            // collection.
            NotificationSource = NotificationViewModel.NotificationSource;
        }

    }
}
