/*
 * Shows a paged list of leave requests fetched from the LeaveRequest/GetLeaveRequest API, filtered
 * by a status and a date filter, and opens the leave request form for new or tapped items.
 * OnAppearing and pull-to-refresh both reset to the first page and refill the view model's
 * _LeaveRequestList with the same request shape. ListViewLeaveRequest_ItemAppearing asks for the
 * next page when the last loaded item scrolls into view. The filter popup reports its choice
 * through MessagingCenter, which reloads the list when the value changes. srgmented_status,
 * SelectedDate and CurrentPageNumber are shared state read by every request, so they must be set
 * before a load starts.
 */
using CrossFAB.Controls;
using ObveRia.Helpers;
using ObveRia.Extensions;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels.Pages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input;
using Plugin.Multilingual;

namespace ObveRia.Pages.Request.LeaveRequest
{
    using LeaveRequest = ObveRia.Models.Local.LeaveRequest;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmLeaveRequests : ContentPage
    {
        /// <summary>
        /// Base name of the string resources, used with the current culture to look up the
        /// localized empty-list message and filter label.
        /// </summary>
        private const String RESOURCEID = "ObveRia.Resources.AppResources";
        JObject request_json;
        int CurrentSegmentedControl;

        JObject request_jsonnew = null;
        /// <summary>
        /// Sent as "Filter" in every request and replaced by the value the filter popup sends back.
        /// </summary>
        string SelectedDate = "By This Month";
        /// <summary>
        /// Last filter value that was applied, compared with SelectedDate so the list reloads only
        /// when the filter really changes.
        /// </summary>
        string selected_date = "";
        /// <summary>
        /// Sent as "Status" in every request; OnAppearing resets it to "Pending".
        /// </summary>
        public string srgmented_status = "Pending";
        /// <summary>
        /// Page counter sent as "Cur_Row"; the full loads reset it to 1 and each next-page request
        /// increments it first.
        /// </summary>
        int CurrentPageNumber = 1;
        bool IsLoading;

        JObject objLeaveHistory = new JObject();
        JObject objLeaveHistoryNew = new JObject();
        List<LeaveRequest> lstOriginalList = new List<LeaveRequest>();
        /// <summary>
        /// Passed to the form together with a tapped item.
        /// </summary>
        LeaveHistory LEAVE_HISTORY = new LeaveHistory();
        public frmLeaveRequests()
        {
            // The view model is created and bound before InitializeComponent so the XAML bindings
            // resolve against it.
            _LeaveRequestListModel = new LeaveRequestListPageViewModel();
            BindingContext = _LeaveRequestListModel;
            InitializeComponent();
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            double screenWidth = App._SCREEN_WIDTH;
            double screenHeight = App._SCREEN_HEIGHT;
            // Makes the inner stack one and a half screens tall, e.g. a screen height of 800 gives
            // 1200.
            InsideStack.HeightRequest = screenHeight + (screenHeight / 2);
            leave_request_list.WidthRequest = screenWidth;
            // Leaves 26 units of the screen width for margins, e.g. 400 gives a control width of
            // 374.
            segControl.WidthRequest = screenWidth - 26;
            var segControl_ = new RadSegmentedControl() { VerticalOptions = LayoutOptions.Center };
            segControl_.HeightRequest = 60;
            segControl_.ItemsSource = new List<string>() { "All", "Pending", "Approved", "Rejected" };
            var FM = new FloatingMenu();
            FM.Margin = new Thickness(0, 0, 10, 10);
            FM.BGColor = Color.FromHex("#1358FB");
            FM.CloseIcon = "add_new_rounted_blue.png";
            FM.HeightRequest = 50;
            FM.OpenIcon = "add_new_rounted_blue.png";
            FM.WidthRequest = 50;
            FM.ExtraCommand = new Command(async () =>
            {
                FM.rotatebacktonormal();
                // Opens the form with null for both the request and the history, unlike the tap
                // handler, which passes the tapped item and LEAVE_HISTORY.
                await Navigation.PushAsync(new ObveRia.Pages.LeaveRequests.frm_LeaveRequest(null, null));
            });
            AbsoluteLayout.SetLayoutFlags(FM, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position (1, 1) pins the button to the bottom-right corner of the
            // layout, and the 10-unit right and bottom margin keeps it off the edge.
            AbsoluteLayout.SetLayoutBounds(FM, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            leave_request_list.Children.Add(FM);
        }

        /// <summary>
        /// Pull-to-refresh handler that repeats the first-page load of LoadLeaveRequests, but
        /// without dispatching to the main thread or calling BeginRefresh, since the list view has
        /// already started refreshing.
        /// </summary>
        private async void ListView_Refreshing(object sender, EventArgs e)
        {
            var resmgr = new ResourceManager(RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            request_json = new JObject();
            CurrentPageNumber = 1;
            try
            {
                leave_request_list.IsEnabled = false;
                JObject request_for_json = new JObject();
                request_for_json.Add("Cur_Row", "1");
                request_for_json.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                request_for_json.Add("Status", srgmented_status);
                request_for_json.Add("Filter", SelectedDate);
                Dictionary<string, string> required = new Dictionary<string, string>();
                required.Add("currentMenu", "Leave Request");
                // The "currentMenu" entry goes along with the request body; the page number is
                // sent as the string "1" here, while the next-page request sends an integer.
                var m = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "GetLeaveRequest", request_for_json, true, required);
                // The literal string "false" is treated as a failed call; in that case the shown
                // list is left untouched and only the refresh indicator is stopped.
                if (m != "false")
                {
                    request_json = JObject.Parse(m);
                    // Expects "data" to hold a JSON array of leave requests; if the key is
                    // missing, ToString on null throws and the catch only ends the refresh.
                    List<LeaveRequest> temprequest = Newtonsoft.Json.JsonConvert.DeserializeObject<List<LeaveRequest>>(request_json["data"].ToString());
                    GLOBAL_LEAVE_REQUEST_LIST = temprequest;
                    // The next-page handler watches the last element of lstOriginalList to decide
                    // when to fetch more.
                    lstOriginalList = GLOBAL_LEAVE_REQUEST_LIST;
                    _LeaveRequestListModel._LeaveRequestList.Clear();
                    _LeaveRequestListModel._LeaveRequestList.AddRange(GLOBAL_LEAVE_REQUEST_LIST);
                    leave_request_list.IsEnabled = false;
                    if (temprequest.Count() > 0)
                    {
                        Nodataicon.IsVisible = false;
                        ListViewLeaveRequest.ItemsSource = _LeaveRequestListModel._LeaveRequestList;
                    }
                    else
                    {
                        ListViewLeaveRequest.ItemsSource = null;
                        Nodataicon.IsVisible = true;
                        // The resource key is looked up in the current culture to fill the
                        // empty-state label.
                        lblleave.Text = resmgr.GetString("You have no LEAVE", ci);
                    }
                }
                ListViewLeaveRequest.EndRefresh();
                leave_request_list.IsEnabled = true;
            }
            catch (Exception)
            {
                ListViewLeaveRequest.EndRefresh();
            }
        }

        /// <summary>
        /// Event handler wired to the page's appearing event; it resets the segment to the first
        /// index and the status to "Pending" on every appearance, so earlier choices are dropped.
        /// </summary>
        private void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            segControl.SelectedIndex = 0;
            srgmented_status = "Pending";
            LoadLeaveRequests();

        }

        private void LoadLeaveRequests()
        {
            var resmgr = new ResourceManager(RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            request_json = new JObject();
            CurrentPageNumber = 1;
            // Posted to the main thread because the body touches UI controls around the awaited
            // HTTP call; the method returns before the fetch finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Shows the refresh indicator for a load that was not started by a pull
                    // gesture.
                    ListViewLeaveRequest.BeginRefresh();
                    leave_request_list.IsEnabled = false;
                    JObject request_for_json = new JObject();
                    request_for_json.Add("Cur_Row", "1");
                    request_for_json.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                    request_for_json.Add("Status", srgmented_status);
                    request_for_json.Add("Filter", SelectedDate);
                    Dictionary<string, string> required = new Dictionary<string, string>();
                    required.Add("currentMenu", "Leave Request");
                    var m = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "GetLeaveRequest", request_for_json, true, required);
                    if (m != "false")
                    {
                        request_json = JObject.Parse(m);
                        List<LeaveRequest> temprequest = Newtonsoft.Json.JsonConvert.DeserializeObject<List<LeaveRequest>>(request_json["data"].ToString());
                        GLOBAL_LEAVE_REQUEST_LIST = temprequest;
                        lstOriginalList = GLOBAL_LEAVE_REQUEST_LIST;
                        _LeaveRequestListModel._LeaveRequestList.Clear();
                        _LeaveRequestListModel._LeaveRequestList.AddRange(GLOBAL_LEAVE_REQUEST_LIST);
                        leave_request_list.IsEnabled = false;
                        if (temprequest.Count() > 0)
                        {
                            Nodataicon.IsVisible = false;
                            ListViewLeaveRequest.ItemsSource = _LeaveRequestListModel._LeaveRequestList;
                        }
                        else
                        {
                            ListViewLeaveRequest.ItemsSource = null;
                            Nodataicon.IsVisible = true;
                            lblleave.Text = resmgr.GetString("You have no LEAVE", ci);
                        }
                    }
                    ListViewLeaveRequest.EndRefresh();
                    leave_request_list.IsEnabled = true;


                }
                catch (Exception)
                {
                    ListViewLeaveRequest.EndRefresh();
                }

            });

        }

        /// <summary>
        /// Opens the form for the tapped LeaveRequest; a null item does nothing, and any exception,
        /// such as a failed cast or navigation, is swallowed.
        /// </summary>
        private async void LeaveListItemTabbed(object sender, ItemTappedEventArgs e)
        {
            try
            {
                leave_request_list.IsEnabled = false;

                var item = (LeaveRequest)e.Item;
                if (item != null)
                {
                    await Navigation.PushAsync(new ObveRia.Pages.LeaveRequests.frm_LeaveRequest(item, LEAVE_HISTORY));
                    leave_request_list.IsEnabled = false;
                }


            }
            catch (Exception)
            {
            }
        }

        private async void btnNew_Click(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ObveRia.Pages.LeaveRequests.frm_LeaveRequest(null, null));
        }

        /// <summary>
        /// Next-page loader, run on the main thread each time a row becomes visible.
        /// </summary>
        private void ListViewLeaveRequest_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsLoading = false;
                var item = (LeaveRequest)e.Item;
                // With an empty original list, lastitem stays a new instance, which no shown row
                // equals, so no page is fetched.
                LeaveRequest lastitem = new LeaveRequest();
                if (lstOriginalList.Count > 0)
                {
                    lastitem = lstOriginalList[lstOriginalList.Count - 1];
                }
                try
                {
                    // Fires only for the item equal to the last loaded one, and only while
                    // CurrentSegmentedControl is 0; e.g. after the first load CurrentPageNumber is
                    // 1, so reaching the last row requests Cur_Row 2.
                    if (item == lastitem && !IsLoading && CurrentSegmentedControl == 0)
                    {
                        CurrentPageNumber = CurrentPageNumber + 1;
                        JObject request_for_json = new JObject();
                        request_for_json.Add("Status", srgmented_status);
                        request_for_json.Add("Cur_Row", CurrentPageNumber);
                        request_for_json.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                        request_for_json.Add("Filter", SelectedDate);
                        Dictionary<string, string> required = new Dictionary<string, string>();
                        required.Add("currentMenu", "Leave Request");
                        var m = await HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "GetLeaveRequest", request_for_json, true, required);
                        if (m != "false")
                        {
                            request_jsonnew = JObject.Parse(m);
                            List<LeaveRequest> temprequest = Newtonsoft.Json.JsonConvert.DeserializeObject<List<LeaveRequest>>(request_jsonnew["data"].ToString());
                            if (temprequest.Count > 0)
                            {
                                // New rows are appended to the global list, and ItemsSource is
                                // then pointed at a fresh collection built from the whole list.
                                GLOBAL_LEAVE_REQUEST_LIST.AddRange(temprequest);
                                ObservableCollection<LeaveRequest> result = new ObservableCollection<LeaveRequest>(GLOBAL_LEAVE_REQUEST_LIST);
                                _LeaveRequestListModel._LeaveRequestList.AddRange(result);
                                ListViewLeaveRequest.ItemsSource = result;
                            }
                            // Set only after a call that did not return "false"; an empty page
                            // just stops here without changing the list.
                            IsLoading = true;
                        }

                    }

                }
                catch (Exception)
                {
                }

            });

        }

        /// <summary>
        /// Opens the date filter popup and listens for its "SelectedDate" message.
        /// </summary>
        private async void LeaveRequestFilter(object sender, EventArgs e)
        {
            var resmgr = new ResourceManager(RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            await PopupNavigation.Instance.PushAsync(new LeaveFilterPopUpPage(), true);
            // The handler runs when the popup sends its choice; the label shows the localized text
            // for the returned value, used as a resource key.
            MessagingCenter.Subscribe<LeaveFilterPopUpPage, string>(this, "SelectedDate", (objSender, arg) =>
            {
                SelectedDate = arg;
                leaverequest_filter.Text = resmgr.GetString(arg, ci);
                // Reloads only on a real change, e.g. picking "By This Month" again while it is
                // already applied does not fetch.
                if (selected_date != SelectedDate)
                {
                    LoadLeaveRequests();
                    selected_date = SelectedDate;
                }

            });
            // Runs right after the popup is pushed, before the user has chosen, so the comparison
            // above is made against the filter that was active when the popup opened.
            selected_date = SelectedDate;
        }
    }
}
