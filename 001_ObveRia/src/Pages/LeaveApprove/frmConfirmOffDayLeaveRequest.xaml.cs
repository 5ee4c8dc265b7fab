/*
 * Lets an approver confirm a batch of selected leave requests. For each employee, the page lists
 * the individual leave dates that need a leave type, and the approver can pick that type per date
 * before approving the whole batch. The constructor turns the selected items into plain
 * LeaveRequest objects and shows a policy notice. The Appearing handler rebuilds the whole list
 * from IsLeaveDateBetweenHoliday_result each time the page shows. Tap handlers write the chosen
 * leave types back into that same list. BtnApproveClick then refuses to post until every date has
 * a type, and sends the requests together with those dates to the leave-approve API in one call.
 */
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Pages.LeaveRequests;
using ObveRia.Util;
using ObveRia.ViewModels.LeaveApproveViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmConfirmOffDayLeaveRequest : ContentPage
    {
        /// <summary>
        /// Holds the requests to approve. Either the caller's list view is kept as is, or a new one
        /// is filled with converted copies. BtnApproveClick reads only its SelectedItems.
        /// </summary>
        Telerik.XamarinForms.DataControls.RadListView LeaveSelectedItems;
        ViewModels.LeaveApproveViewModel.LeaveApproveViewModel LeaveApproveViewModel;
        /// <summary>
        /// Notifications from App._NOTI_DATA, refilled on each Appearing. Only its Count is shown,
        /// in the badge.
        /// </summary>
        List<Notifications> objNotification = new List<Notifications>();
        /// <summary>
        /// Dialog configuration chosen from the server status in BtnApproveClick. It sets the style
        /// of the Material dialog shown after the post.
        /// </summary>
        dynamic T;
        /// <summary>
        /// Looks up localized strings from the AppResources resource set in the assembly that holds
        /// TranslateExtension. ResourceId is a const, so it can be used here before its
        /// declaration.
        /// </summary>
        dynamic resmgr = new System.Resources.ResourceManager(ResourceId, System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(ObveRia.Helpers.TranslateExtension)).Assembly);
        /// <summary>
        /// Culture passed to every resmgr.GetString call, so messages follow the language chosen in
        /// the Multilingual plugin.
        /// </summary>
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// Scratch fields that each dialog path overwrites before showing a dialog. They carry no
        /// state between calls.
        /// </summary>
        string loadingMessage = "";
        string message = "";
        string titleMessage = "";
        const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// One entry per employee request, each with a LeaveDateList of single dates. The tap
        /// handlers change entries in place, Appearing draws from it, and BtnApproveClick checks
        /// and sends its dates, so all three share the same objects.
        /// </summary>
        public List<ObveRia.Models.Local.LeaveRequest> IsLeaveDateBetweenHoliday_result = new List<LeaveRequest>();
        
        /// <summary>
        /// The caller supplies both the per-date breakdown and the list view whose selection is
        /// being approved. The constructor only prepares state and shows a notice. The UI list is
        /// built later, in ContentPage_Appearing.
        /// </summary>
        public frmConfirmOffDayLeaveRequest(List<ObveRia.Models.Local.LeaveRequest> Check_IsLeaveDateBetweenHoliday_result, Telerik.XamarinForms.DataControls.RadListView _LeaveSelectedItems)
        {
            InitializeComponent();

            // The view model gets this page as its argument and also becomes the binding context
            // for the XAML.
            BindingContext = LeaveApproveViewModel = new ViewModels.LeaveApproveViewModel.LeaveApproveViewModel(this);

            // Each button gets 40% of the screen width. For example, a 1000-unit-wide screen gives
            // two 400-unit buttons, with the rest left for spacing.
            double screenSize = App._SCREEN_WIDTH;
            btnCancel.WidthRequest = screenSize / 2.5;
            btnApprove.WidthRequest = screenSize / 2.5;

            LeaveSelectedItems = new Telerik.XamarinForms.DataControls.RadListView();
            IsLeaveDateBetweenHoliday_result = Check_IsLeaveDateBetweenHoliday_result;
            // The type of the first selected item decides how the whole selection is treated, so a
            // selection is assumed to hold one item type only.
            if (_LeaveSelectedItems.SelectedItems.FirstOrDefault().GetType() == typeof(ObveRia.Models.Local.Check_LeaveRequest_Holiday))
            {
                // Check_LeaveRequest_Holiday items are copied field by field into LeaveRequest.
                // BtnApproveClick later casts every selected item to LeaveRequest and serializes
                // that type.
                foreach (Check_LeaveRequest_Holiday _LeaveSelectedItems_Different in _LeaveSelectedItems.SelectedItems)
                {
                    // The tempLeaveSelectedItems field is replaced on each pass. Every added item
                    // is therefore its own object and does not share one instance that is
                    // overwritten.
                    tempLeaveSelectedItems = new ObveRia.Models.Local.LeaveRequest();
                    tempLeaveSelectedItems.LeaveRequestIdval = _LeaveSelectedItems_Different.LeaveRequestIdval;
                    tempLeaveSelectedItems.LeaveID = _LeaveSelectedItems_Different.LeaveID;
                    tempLeaveSelectedItems.LeaveName = _LeaveSelectedItems_Different.LeaveName;
                    tempLeaveSelectedItems.LeaveType = _LeaveSelectedItems_Different.LeaveType;
                    tempLeaveSelectedItems.Leave_Type = _LeaveSelectedItems_Different.Leave_Type;
                    tempLeaveSelectedItems.LeaveTypeName = _LeaveSelectedItems_Different.LeaveTypeName;
                    tempLeaveSelectedItems.EmployeeName = _LeaveSelectedItems_Different.EmployeeName;
                    // EnrollNumber is an int on LeaveRequest, so the source value goes through
                    // Convert.ToInt32. A value that cannot convert throws here, inside the
                    // constructor.
                    tempLeaveSelectedItems.EnrollNumber = Convert.ToInt32(_LeaveSelectedItems_Different.EnrollNumber);
                    tempLeaveSelectedItems.LeaveDate = _LeaveSelectedItems_Different.LeaveDate;
                    tempLeaveSelectedItems.FromDate = _LeaveSelectedItems_Different.FromDate;
                    tempLeaveSelectedItems.ToDate = _LeaveSelectedItems_Different.ToDate;
                    tempLeaveSelectedItems.AttachFileName = _LeaveSelectedItems_Different.AttachFileName;
                    tempLeaveSelectedItems.Color = _LeaveSelectedItems_Different.Color;
                    tempLeaveSelectedItems.Remark = _LeaveSelectedItems_Different.Remark;
                    tempLeaveSelectedItems.Status = _LeaveSelectedItems_Different.Status;
                    tempLeaveSelectedItems.ApproveRemark = _LeaveSelectedItems_Different.ApproveRemark;
                    tempLeaveSelectedItems.DisApprove = _LeaveSelectedItems_Different.DisApprove;
                    tempLeaveSelectedItems.EmployeeCode = _LeaveSelectedItems_Different.EmployeeCode;
                    tempLeaveSelectedItems.rownumber = _LeaveSelectedItems_Different.rownumber;
                    tempLeaveSelectedItems.IsDisable = _LeaveSelectedItems_Different.IsDisable;
                    tempLeaveSelectedItems.val = _LeaveSelectedItems_Different.val;
                    tempLeaveSelectedItems.returnMsg = _LeaveSelectedItems_Different.returnMsg;
                    tempLeaveSelectedItems.color = _LeaveSelectedItems_Different.color;
                    tempLeaveSelectedItems.IsMultiLeave = _LeaveSelectedItems_Different.IsMultiLeave;
                    tempLeaveSelectedItems.NeedAttFile = _LeaveSelectedItems_Different.NeedAttFile;
                    LeaveSelectedItems.SelectedItems.Add(tempLeaveSelectedItems);
                }
            }
            else {
                // Items are already LeaveRequest objects, so the caller's list view is used
                // directly and its selection is shared with the caller.
                LeaveSelectedItems = _LeaveSelectedItems;
            }

            // The notice is shown as soon as the page is built. None of the branches below is
            // awaited, so the constructor finishes while the dialog is still open.
            message = resmgr.GetString("According to Leave Policy", ci);
            titleMessage = resmgr.GetString("LeaveApprove", ci);

            // Picks the dialog style. With _IsSupportXF_Ios set, the built-in DisplayAlert is
            // used. Otherwise a Material dialog is used when _IsSupportXF is set or the platform
            // is iOS, and DisplayAlert in all other cases.
            if (App._IsSupportXF_Ios)
            {
                DisplayAlert(titleMessage, message, "OK");
            }
            else
            {
                // Inside this else branch _IsSupportXF_Ios is already false, so the second part of
                // the condition reduces to a check for iOS.
                if ((App._IsSupportXF) || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                {
                    MaterialDialog.Instance.AlertAsync(message: message,
                       title: titleMessage,
                       acknowledgementText: "Ok", configuration: App.alertDialogWarningConfig);
                }
                else
                {
                    DisplayAlert(titleMessage, message, "OK");
                }
            }

        }

        ObveRia.Models.Local.LeaveRequest tempLeaveSelectedItems = new ObveRia.Models.Local.LeaveRequest();
        List<ObveRia.Models.Local.Check_LeaveRequest_Holiday> changeLeave = new List<ObveRia.Models.Local.Check_LeaveRequest_Holiday>();
        /// <summary>
        /// Runs every time the page appears, including on return from frmLeaveSelect. Because it
        /// clears and rebuilds the whole list from IsLeaveDateBetweenHoliday_result, leave types
        /// chosen on that page show up here on return.
        /// </summary>
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Called from an Appearing event handler, not from an override of OnAppearing.
            base.OnAppearing();

            // check Notification
            if (App._NOTI_DATA["data"].Count<JToken>() > 0)
            {
                // The badge shows the number of items in the notification data. For example, three
                // entries under "data" show "3". An empty array hides the badge.
                objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                notiCount.Text = Convert.ToString(objNotification.Count);
                notiCount.IsVisible = true;
            }
            else
            {
                notiCount.IsVisible = false;
            }

            // Old rows are removed first. Without this, every appearance would add a second copy
            // of each employee block.
            StkConfirmLeaveTypeList.Children.Clear();
            for (int t = 0; t < IsLeaveDateBetweenHoliday_result.Count<ObveRia.Models.Local.LeaveRequest>(); t++)
            {

                #region Employee Picture
                // The employee photo is stored in Preferences as a base64 string, keyed by the
                // request's val. An empty string or null means no photo is stored.
                string imageString = Xamarin.Essentials.Preferences.Get(Convert.ToString(IsLeaveDateBetweenHoliday_result[t].val), "");
                if (imageString == "" || imageString == null)
                {
                    IsLeaveDateBetweenHoliday_result[t].EmployeeImage = null;
                }
                else
                {
                    // The decoded bytes are captured once. The stream factory then opens a new
                    // MemoryStream over them each time the image source is read.
                    var imageBytes = Convert.FromBase64String(imageString);
                    IsLeaveDateBetweenHoliday_result[t].EmployeeImage = ImageSource.FromStream(() => new System.IO.MemoryStream(imageBytes));
                }
                #endregion
                // Each employee block is stacked vertically: the header with the photo, name and
                // date range, then one row per leave date, then a divider line.
                StackLayout StkItems = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, Padding = new Thickness(13, 0, 13, 0) };
                // Label text is black in light mode and white when App.isDarkMode is set. The
                // circle border uses the same colour.
                var LabelTextColor = Color.Black;
                if (App.isDarkMode)
                {
                    LabelTextColor = Color.White;
                }
                #region ListLeaveRequestInformation
                // The circle image shows EmployeeDefaultImage. The EmployeeImage decoded above is
                // not used in this layout.
                StackLayout StkHeaderItem = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Children = {
                    new ImageCircle.Forms.Plugin.Abstractions.CircleImage {Margin=new Thickness(4,0,4,0), BorderColor=LabelTextColor, BorderThickness=1f, HeightRequest = 42, Source=IsLeaveDateBetweenHoliday_result[t].EmployeeDefaultImage, WidthRequest = 42, HorizontalOptions=LayoutOptions.StartAndExpand,VerticalOptions = LayoutOptions.CenterAndExpand}
                } };
                StackLayout StkEmployeeInfo = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Padding = new Thickness(8, 8, 5, 8), Spacing = 1 };
                StackLayout StkEmployeeName = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, Children = {
                    new Label { Text = IsLeaveDateBetweenHoliday_result[t].EmployeeName, TextColor = LabelTextColor, VerticalOptions = LayoutOptions.Center, FontSize = 14 },
                    new Label { Text = Convert.ToString(IsLeaveDateBetweenHoliday_result[t].EnrollNumber), TextColor = Color.FromHex("#04AAEF"), VerticalOptions = LayoutOptions.Center, FontSize = 12 }
                } };
                // Shows the whole request range as "from to to" using the dd-MMM-yyyy format.
                StackLayout StkLeaveDuration = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand, Children = {
                    new Label { FontSize=12, VerticalOptions=LayoutOptions.CenterAndExpand, Text=Convert.ToDateTime(IsLeaveDateBetweenHoliday_result[t].FromDate).ToString("dd-MMM-yyyy"), TextColor = Color.FromHex("#656565") },
                    new Label { FontSize=12, VerticalOptions=LayoutOptions.CenterAndExpand, Text=" to ", TextColor = Color.FromHex("#656565")},
                    new Label { FontSize=12, VerticalOptions=LayoutOptions.CenterAndExpand, Text=Convert.ToDateTime(IsLeaveDateBetweenHoliday_result[t].ToDate).ToString("dd-MMM-yyyy"), TextColor =Color.FromHex("#656565") }
                } };
                // Holds one row per date in this request's LeaveDateList. Each row shows the date
                // and a tappable leave-type label.
                StackLayout StkLeaveDates = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.StartAndExpand, Padding = new Thickness(0, 10, 0, 10) };
                for (int d = 0; d < IsLeaveDateBetweenHoliday_result[t].LeaveDateList.Count<ObveRia.Models.Local.LeaveRequest>(); d++)
                {
                    StackLayout StkLeaveDateItem = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(17, 10, 13, 10) };
                    // Each date row uses the ToDate of that LeaveDateList entry. The same value
                    // feeds the long date label and the month and day inside the rounded frame.
                    StackLayout StkLeaveDate = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.CenterAndExpand, Children = {
                        new Label { Text = Convert.ToDateTime(IsLeaveDateBetweenHoliday_result[t].LeaveDateList[d].ToDate).ToString("MMM dd, yyyy"), FontSize = 15, TextColor = Color.FromHex("#656565"), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand }
                    } };
                    Frame FrmLeaveDay = new Frame { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, BorderColor = Color.FromHex("#656565"), CornerRadius = 11, Padding = 0, HasShadow = false, WidthRequest = 58, HeightRequest = 63,
                        Content = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center, Children = {
                            new Label { Text = Convert.ToDateTime(IsLeaveDateBetweenHoliday_result[t].LeaveDateList[d].ToDate).ToString("MMM"), FontSize = 15, HorizontalOptions = LayoutOptions.Center, TextColor = Color.FromHex("#656565") },
                            new Label { Text = Convert.ToDateTime(IsLeaveDateBetweenHoliday_result[t].LeaveDateList[d].ToDate).ToString("dd"), FontSize = 18, HorizontalOptions = LayoutOptions.Center, TextColor = Color.FromHex("#272727"), FontAttributes = Xamarin.Forms.FontAttributes.Bold }
                        } } };
                    // The edit icon and the current LeaveTypeName form the tap target. An entry
                    // with no type shows only the icon.
                    StackLayout StkLeaveType = new StackLayout { Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, Children = {
                        new Image { HeightRequest = 16, HorizontalOptions = LayoutOptions.EndAndExpand, Source = "LeaveEdit.png", VerticalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 21 },
                        new Label { Text = IsLeaveDateBetweenHoliday_result[t].LeaveDateList[d].LeaveTypeName, TextColor = Color.FromHex("#656565"), HorizontalOptions = LayoutOptions.StartAndExpand, FontSize = 15 }
                    } };
                    // Declared once per date row and captured by that row's tap handler. It holds
                    // the LeaveHistory sent back from frmLeaveSelect.
                    ObveRia.Models.Local.LeaveHistory selected_Leave = new ObveRia.Models.Local.LeaveHistory();
                    // The date entry itself is the CommandParameter. The handler reads it back
                    // from TappedEventArgs.Parameter to learn which date was tapped.
                    TapGestureRecognizer TapLeaveType = new TapGestureRecognizer { CommandParameter = IsLeaveDateBetweenHoliday_result[t].LeaveDateList[d] };
                    TapLeaveType.Tapped += async (s, eve) =>
                    {
                        try
                        {
                            // Counts matches inside the callback. Only the first date that matches
                            // is updated.
                            int intEventTap = 1;
                            ObveRia.Models.Local.LeaveRequest _LeaveRequest = ((ObveRia.Models.Local.LeaveRequest)((Xamarin.Forms.TappedEventArgs)eve).Parameter);
                            string _Val = _LeaveRequest.val; 
                            // Opens the leave-type picker for this request's val. The subscription
                            // below is registered only after PushAsync completes, while the picker
                            // page is showing.
                            await Navigation.PushAsync(new ObveRia.Pages.LeaveRequests.frmLeaveSelect(_LeaveRequest.val, null));
                            // An earlier subscription under the same key is removed first.
                            // Repeated taps therefore never leave more than one active handler on
                            // this page.
                            Xamarin.Forms.MessagingCenter.Unsubscribe<ObveRia.Pages.LeaveRequests.frmLeaveSelect, ObveRia.Models.Local.LeaveHistory>(this, "Selected_Leave_Object");
                            Xamarin.Forms.MessagingCenter.Subscribe<ObveRia.Pages.LeaveRequests.frmLeaveSelect, ObveRia.Models.Local.LeaveHistory>(this, "Selected_Leave_Object", (objSender, arg) =>
                            {
                                // The callback unsubscribes itself, so one selection message
                                // updates one date. A later message is ignored until the next tap
                                // subscribes again.
                                Xamarin.Forms.MessagingCenter.Unsubscribe<ObveRia.Pages.LeaveRequests.frmLeaveSelect, ObveRia.Models.Local.LeaveHistory>(this, "Selected_Leave_Object");
                                selected_Leave = arg;
                                for (int i = 0; i < IsLeaveDateBetweenHoliday_result.Count<ObveRia.Models.Local.LeaveRequest>(); i++)
                                {
                                    for (int j = 0; j < IsLeaveDateBetweenHoliday_result[i].LeaveDateList.Count<ObveRia.Models.Local.LeaveRequest>(); j++)
                                    {
                                        // A date matches when both its parent request and the date
                                        // entry carry the tapped val and the date equals the
                                        // tapped entry's LeaveDate.
                                        if (IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].val == _Val && IsLeaveDateBetweenHoliday_result[i].val == _Val)
                                        {
                                            if (IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].LeaveDate == _LeaveRequest.LeaveDate)
                                            {
                                                // intEventTap starts at 1 and doubles on each match
                                                // (1, 2, 4 and so on). Only the first matching date
                                                // gets the new leave name, LeaveID and LeaveType 2.
                                                if (intEventTap == 1)
                                                { 
                                                    IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].LeaveTypeName = selected_Leave.LeaveName;
                                                    IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].LeaveID = selected_Leave.LeaveID;
                                                    IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].LeaveType = 2;
                                                }
                                                intEventTap += intEventTap;
                                            }
                                        }
                                    }                                                  
                                }                                                
                            });
                        }
                        catch (Exception exLeaveAppDetail)
                        { 
                        }
                    };
                    // The gesture is attached to the leave-type stack only, so tapping the date
                    // frame does nothing.
                    StkLeaveType.GestureRecognizers.Add(TapLeaveType);
                    StkLeaveDate.Children.Add(FrmLeaveDay);
                    StkLeaveDateItem.Children.Add(StkLeaveDate);
                    StkLeaveDateItem.Children.Add(StkLeaveType);
                    StkLeaveDates.Children.Add(StkLeaveDateItem);
                }
                // A thin grey divider ends each employee block.
                BoxView BoxLine = new BoxView { HeightRequest = 1, Color = Color.FromHex("#e9e9e9") };
                StkEmployeeInfo.Children.Add(StkEmployeeName);
                StkEmployeeInfo.Children.Add(StkLeaveDuration);
                StkHeaderItem.Children.Add(StkEmployeeInfo);
                #endregion
                StkItems.Children.Add(StkHeaderItem);
                StkItems.Children.Add(StkLeaveDates);
                StkItems.Children.Add(BoxLine);
                StkConfirmLeaveTypeList.Children.Add(StkItems);
            }
        }

        /// <summary>
        /// The image is disabled while the Shell navigates to "employeeinformation". This stops a
        /// second tap from starting another navigation. It is enabled again whether or not
        /// navigation throws.
        /// </summary>
        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                personImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception PIN)
            {
                personImg.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same guard as the person image, here for the route to "notification".
        /// </summary>
        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception NT)
            {
                notiImg.IsEnabled = true;
            }
        }


        /// <summary>
        /// Leaves without approving by popping the whole Shell navigation stack back to its root
        /// page.
        /// </summary>
        async void BtnCancelClick(object sender, EventArgs e)
        {
            await Xamarin.Forms.Shell.Current.Navigation.PopToRootAsync(true);
        }

        /// <summary>
        /// The flow is: gather the selected requests, add every typed date, stop if any date lacks
        /// a type, then post the list. The server status picks the dialog, and the page returns to
        /// the root. Any exception outside the inner try is swallowed.
        /// </summary>
        async void BtnApproveClick(object sender, EventArgs e)
        {
            try { 
                var LeaveRequestItemsList = false;
                // Starts with the request-level items from the selection. The per-date entries
                // that have a type are appended after them, so one list carries both kinds.
                List<ObveRia.Models.Local.LeaveRequest> _LeaveSelectedItems = new List<ObveRia.Models.Local.LeaveRequest>();
                foreach (ObveRia.Models.Local.LeaveRequest _LeaveSelectedItems_Different in LeaveSelectedItems.SelectedItems)
                {
                    _LeaveSelectedItems.Add(_LeaveSelectedItems_Different);
                }
                // Every date of every employee is checked. A single date without a leave type sets
                // the flag, and the post below does not happen.
                for (int i = 0; i < IsLeaveDateBetweenHoliday_result.Count<ObveRia.Models.Local.LeaveRequest>(); i ++)
                {
                    for (int j = 0; j < IsLeaveDateBetweenHoliday_result[i].LeaveDateList.Count<ObveRia.Models.Local.LeaveRequest>(); j++)
                    {
                        if (IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].LeaveTypeName == null || IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j].LeaveTypeName == "")
                        {
                            LeaveRequestItemsList = true;
                        }
                        else {
                            ObveRia.Models.Local.LeaveRequest item = IsLeaveDateBetweenHoliday_result[i].LeaveDateList[j];
                            var appendItem = new List<ObveRia.Models.Local.LeaveRequest>();
                            appendItem.Add(item);
                            _LeaveSelectedItems.AddRange(appendItem);
                        }
                    }
                }

                if (LeaveRequestItemsList == true)// Not Found Leave Type
                {

                    // Asks the approver to choose a leave type and returns before any loading
                    // indicator appears. The page stays open so the missing types can be picked.
                    message = resmgr.GetString("PleaseLeaveType", ci);
                    titleMessage = resmgr.GetString("LeaveApprove", ci);

                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else
                    {
                        if ((App._IsSupportXF) || (Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios))
                        {
                            await MaterialDialog.Instance.AlertAsync(message: message,
                               title: titleMessage,
                               acknowledgementText: "Ok", configuration: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            DisplayAlert(titleMessage, message, "OK");
                        }
                    }
                    return;
                }
                var setLeaveList = _LeaveSelectedItems;
                // The loading mask stays until the finally block, which hides it whether the post
                // succeeds or throws.
                UserDialogs.Instance.ShowLoading("Confirming...", MaskType.Black);

                try
                {
                    // Both image sources are cleared before serializing, so image objects are not
                    // written into the JSON. This changes the shared objects in place, so rows
                    // built later show no photo.
                    for (int t = 0; t < setLeaveList.Count<ObveRia.Models.Local.LeaveRequest>(); t++)
                    {
                        setLeaveList[t].EmployeeImage = null;
                        setLeaveList[t].EmployeeDefaultImage = null;
                    }
                    string selected_leaveList = JsonConvert.SerializeObject(setLeaveList);
                    Dictionary<string, string> dictHeaders = new Dictionary<string, string>();
                    dictHeaders.Add("currentMenu", "Leave Approve");
                    // The body has the form {"data": [...requests and dates...], "ApproveStatus":
                    // 1}. The array is parsed back from the serialized string so it nests as JSON,
                    // not as a quoted string.
                    JObject obj = new JObject();

                    obj.Add("data", JToken.Parse(selected_leaveList));
                    obj.Add("ApproveStatus", 1);
                    // Posted to the SaveMultiLeaveApprove action of the leaveapprove controller,
                    // with a currentMenu header naming the menu.
                    string Response = await HttpGlobalFunction.HttpPostSharedApi("api", "leaveapprove", "SaveMultiLeaveApprove", obj, true, dictHeaders);

                    titleMessage = resmgr.GetString("LeaveApprove", ci);

                    // A response of "false" or an empty string skips every dialog. The page still
                    // pops to the root below.
                    if (Response != "false" && Response != "")
                    {
                        JObject jResult = JObject.Parse(Response);
                        string status = (jResult["status"]).ToString();
                        // Status codes are mapped to a localized message and dialog style. 1 is
                        // success. 0 and 3 both show ApproveFail. 2 shows NotAllowLeave. 4 shows
                        // the server's own message. 5 and 6 show warnings. Any other value is
                        // shown as raw text.
                        if (status.ToString() == "0")
                        {
                            message = resmgr.GetString("ApproveFail", ci);

                            T = App.alertDialogDangerConfig;
                        }
                        else if (status.ToString() == "1")// success
                        {

                            message = resmgr.GetString("ApproveSuccess", ci);

                            T = App.alertDialogSuccessConfig;
                        }
                        else if (status.ToString() == "2")
                        {
                            message = resmgr.GetString("NotAllowLeave", ci);
                            T = App.alertDialogDangerConfig;
                        }
                        else if (status.ToString() == "3")// Cannot Approve Leave
                        {
                            message = resmgr.GetString("ApproveFail", ci);
                            T = App.alertDialogDangerConfig;
                        }
                        else if (status.ToString() == "4")// Leave Balance
                        {
                            try
                            {
                                // If the response has no "message" field, the indexer returns null
                                // and ToString throws, so control passes to the catch.
                                if ((jResult["message"]).ToString() != null) {
                                    message = (jResult["message"]).ToString();
                                    T = App.alertDialogWarningConfig;
                                }
                                
                            }
                            catch (Exception errLeaveBalanceLimit)
                            {
                                // Fallback for status 4 without a server message. The LeaveBalance
                                // text is shown here at once and again by the shared dialog below.
                                message = resmgr.GetString("LeaveBalance", ci);
                                T = App.alertDialogWarningConfig;
                                UserDialogs.Instance.Alert(message, titleMessage, "OK");
                            }
                        }
                        else if (status.ToString() == "5")
                        {
                            message = resmgr.GetString("NotificationMail", ci);
                            T = App.alertDialogWarningConfig;
                        }
                        else if (status.ToString() == "6")
                        {
                            message = resmgr.GetString("LockApproveDate", ci);
                            T = App.alertDialogWarningConfig;
                        }
                        else
                        {
                            message = status.ToString();
                            T = App.alertDialogDangerConfig;
                        }
                        // Unlike the constructor, this branch shows a Material dialog on iOS
                        // without checking _IsSupportXF_Ios. The dialog is not awaited, so the pop
                        // to root runs right after it opens.
                        if (App._IsSupportXF_Ios)
                        {
                            await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                        }
                        else if ((App._IsSupportXF) || (Device.RuntimePlatform == "iOS"))
                        {
                            MaterialDialog.Instance.AlertAsync(message: message,
                                    title: titleMessage,
                                    acknowledgementText: "Ok", configuration: T);
                        }
                        else
                        {
                            DisplayAlert(titleMessage, message, "OK");
                        }
                    }
                    // Runs for every outcome that does not throw, including the skipped-dialog
                    // case, and returns to the root page.
                    await Xamarin.Forms.Shell.Current.Navigation.PopToRootAsync(true);
                }
                catch (Exception ex)
                {
                    // A failed post or parse only hides the loading mask. No dialog is shown and
                    // the page does not pop.
                    UserDialogs.Instance.HideLoading();
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {
            }
        }

  
    }
}
