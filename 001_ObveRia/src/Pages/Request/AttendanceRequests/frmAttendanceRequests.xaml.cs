/*
 * Shows the current user's attendance requests as a list with Pending, Approved, Rejected and All
 * segments, a date filter and a floating add button. Each load posts the same
 * GetAttendanceRequestList request built from the segment status, the date filter and a page
 * number, and treats the string "false" as a failed call. Loads from appearing, pull-to-refresh
 * and filter changes replace the shown list and reset paging to page 1. Scrolling to the last item
 * appends the next page. Tapping an item or the add button opens AttendanceRequestPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Util;
using ObveRia.ViewModels;
using ObveRia.Models.Local;
using ObveRia.Pages.AttendanceRequests;
using Plugin.Messaging;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Plugin.Multilingual;
using ObveRia.Controls;

namespace ObveRia.Pages.Request.AttendanceRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendanceRequests : ContentPage
    {
        /// <summary>
        /// Index of the selected segment, 0 to 3, set by OnClickSegmentedControl;
        /// ListViewAttendanceRequest_ItemAppearing fetches further pages only while it is 0.
        /// </summary>
        int CurrentSegmentedControl;
        /// <summary>
        /// Page last requested; every full reload sets it back to 1 and each appended page adds 1,
        /// so the next scroll asks for the following page.
        /// </summary>
        int CurrentPageNumber = 1;
        /// <summary>
        /// Static list of everything shown so far. After a reload it is the same instance as
        /// lstOriginalList, so appending pages here also grows that list.
        /// </summary>
        public static List<AttendanceRequest> GLOBAL_ATTENDANCE_LIST;
        private bool IsLoading;
        /// <summary>
        /// Sent as the request's Status field; it always holds one of "Pending", "Approved",
        /// "Rejected" or "All".
        /// </summary>
        public string srgmented_status = "Pending";
        JObject att_req_json = new JObject();
        JObject att_req_jsonnew = new JObject();
        ObservableCollection<AttendanceRequest> att_req = new ObservableCollection<AttendanceRequest>();
		 /// <summary>
		 /// Base name of the resource set used with the current culture to translate the empty-list
		 /// message and the filter label.
		 /// </summary>
		 private const string RESOURCEID = "ObveRia.Resources.AppResources";

        //DateFilter
        string SelectedDate = "By This Month";
        /// <summary>
        /// Filter value last applied, compared in the filter message handler so that picking the
        /// same value again does not reload.
        /// </summary>
        string selected_date = "";
        /// <summary>
        /// Source of the last item that triggers paging; OnClickSegmentedControl clears it before
        /// each segment reload.
        /// </summary>
        List<AttendanceRequest> lstOriginalList = new List<AttendanceRequest>();

        /// <summary>
        /// Builds the page, sizes its controls from the stored screen size and adds the floating
        /// add button in code.
        /// </summary>
        public frmAttendanceRequests()
        {
            InitializeComponent();

            if (App._IsSupportXF_Ios == true)
            {
                StkSeg_Underline.IsVisible = false;
            }
            segControl.SelectedIndex = 0;

            double newFormsWidth = App._SCREEN_WIDTH;
            double newFormsHeight = App._SCREEN_HEIGHT;

            // Requests one and a half screen heights, for example 1200 for an 800 screen height,
            // so the inner stack is taller than the screen.
            InsideStack.HeightRequest = newFormsHeight + (newFormsHeight / 2);
            this.attendance_request_list.WidthRequest = newFormsWidth;
            this.segControl.WidthRequest = newFormsWidth - 26;

            var FM = new CrossFAB.Controls.FloatingMenu
            {
                Margin = new Thickness(0, 0, 10, 10),
                BGColor = Color.FromHex("#1358FB"),
                CloseIcon = "add_new_rounted_blue.png",
                HeightRequest = 50,
                OpenIcon = "add_new_rounted_blue.png",
                WidthRequest = 50
            };
            // The button's command puts the menu icon back and opens an empty
            // AttendanceRequestPage for a new request.
            FM.ExtraCommand = new Command(async () =>
            {
                FM.rotatebacktonormal();
                await Navigation.PushAsync(new AttendanceRequestPage(null, null));
            });
            AbsoluteLayout.SetLayoutFlags(FM, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position (1, 1) with auto size pins the button to the bottom-right
            // corner, inset by its 10-unit right and bottom margin.
            AbsoluteLayout.SetLayoutBounds(FM, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            attendance_request_list.Children.Add(FM);
        }

        /// <summary>
        /// Pull-to-refresh handler: reloads page 1 for the current status and filter. It repeats
        /// the request built in LoadAttendanceRequests but does not start the refresh indicator
        /// itself.
        /// </summary>
        async void ListView_Refreshing(object sender, EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            att_req = new ObservableCollection<AttendanceRequest>();
            att_req_json = new JObject();
            CurrentPageNumber = 1;
            try
            {
                // The list is disabled while the request runs so no taps or scrolls act on stale
                // items.
                this.attendance_request_list.IsEnabled = false;
                #region Submit API request and load data
                JObject attendancejson = new JObject();
                attendancejson.Add("RType", "0");
                attendancejson.Add("pageNumber", "1");
                attendancejson.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                attendancejson.Add("Status", srgmented_status);
                attendancejson.Add("Filter", SelectedDate);

                Dictionary<string, string> value = new Dictionary<string, string>();
                value.Add("currentMenu", "Attendance Request");
                string res = await HttpGlobalFunction.HttpPostSharedApi(
                    "api",
                    "AttendanceRequest",
                    "GetAttendanceRequestList", 
                    attendancejson, true, value);
                // On a "false" reply the previous items stay shown, and the same applies in
                // LoadAttendanceRequests.
                if (res != "false")
                {
                    att_req_json = JObject.Parse(res);
                    List<AttendanceRequest> ObjList = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_json["data"].ToString());

                    // Both fields take the same list instance, which paging relies on to find the
                    // new last item.
                    lstOriginalList = ObjList;
                    GLOBAL_ATTENDANCE_LIST = ObjList;

                    // Zero items clears the list and shows the no-data icon with the translated
                    // "You have no ATTENDANCE" text.
                    if (ObjList.Count() > 0)
                    {
                        Nodataicon.IsVisible = false;
                        ListViewAttendanceRequest.ItemsSource = ObjList;
                    }
                    else
                    {
                        ListViewAttendanceRequest.ItemsSource = null;
                        Nodataicon.IsVisible = true;
                        lblleave.Text = resmgr.GetString("You have no ATTENDANCE", ci);
                    }
                }
                #endregion

                // EndRefresh is called and the list turned back on, on the success path and in the
                // catch block alike.
                ListViewAttendanceRequest.EndRefresh();
                this.attendance_request_list.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ListViewAttendanceRequest.EndRefresh();
                this.attendance_request_list.IsEnabled = true;
            }

        }

        /// <summary>
        /// Handles the page's appearing event, reloads the list and sets the segment back to
        /// Pending.
        /// </summary>
        private void OnAppearing(object sender, EventArgs e)
        {
            base.OnAppearing();
            LoadAttendanceRequests();
            srgmented_status = "Pending";
            segControl.SelectedIndex = 0;
        }

        /// <summary>
        /// Reloads page 1 for the current status and filter on the main thread. It shows the
        /// refresh indicator and disables the list while it works, then turns both back on whether
        /// the call succeeds or throws.
        /// </summary>
        private void LoadAttendanceRequests()
        {
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            att_req = new ObservableCollection<AttendanceRequest>();
            att_req_json = new JObject();
            CurrentPageNumber = 1;
            // The request body is built inside the queued action, so it uses the status and filter
            // values held when the action runs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    ListViewAttendanceRequest.BeginRefresh();
                    this.attendance_request_list.IsEnabled = false;
                    #region Submit API request and load data
                    JObject attendancejson = new JObject();
                    attendancejson.Add("RType", "0");
                    attendancejson.Add("pageNumber", "1");
                    attendancejson.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                    attendancejson.Add("Status", srgmented_status);
                    attendancejson.Add("Filter", SelectedDate);

                    Dictionary<string, string> value = new Dictionary<string, string>();
                    value.Add("currentMenu", "Attendance Request");
                    string res = await HttpGlobalFunction.HttpPostSharedApi(
                        "api",
                        "AttendanceRequest",
                        "GetAttendanceRequestList",
                        attendancejson, true, value);

                    if (res != "false")
                    {
                        att_req_json = JObject.Parse(res);
                        List<AttendanceRequest> ObjList = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_json["data"].ToString());

                        lstOriginalList = ObjList;
                        GLOBAL_ATTENDANCE_LIST = ObjList;

                        if (ObjList.Count() > 0)
                        {
                            Nodataicon.IsVisible = false;
                            ListViewAttendanceRequest.ItemsSource = ObjList;
                        }
                        else
                        {
                            ListViewAttendanceRequest.ItemsSource = null;
                            Nodataicon.IsVisible = true;
                            lblleave.Text = resmgr.GetString("You have no ATTENDANCE", ci);
                        }
                    }
                    #endregion

                    ListViewAttendanceRequest.EndRefresh();
                    this.attendance_request_list.IsEnabled = true;
                }
                catch (Exception ex)
                {
                    ListViewAttendanceRequest.EndRefresh();
                    this.attendance_request_list.IsEnabled = true;
                }
            });
        }

        /// <summary>
        /// Opens the tapped request in AttendanceRequestPage, with the list disabled until the push
        /// completes.
        /// </summary>
        private async void AttendanceListItemTabbed(object sender, ItemTappedEventArgs e)
        {
            this.attendance_request_list.IsEnabled = false;
            var x = (AttendanceRequest)e.Item;
            // A null item is skipped, and the list is turned back on anyway.
            if (x != null)
            {
                await Navigation.PushAsync(new AttendanceRequestPage(x, null));
            }
            this.attendance_request_list.IsEnabled = true;
        }

        private async void btnNew_Click(System.Object sender, System.EventArgs e)
        {
            // Opens AttendanceRequestPage with no request and no push animation.
            await Navigation.PushAsync(new AttendanceRequestPage(null), false);
        }

        /// <summary>
        /// Handles a segment change by moving the underline box, mapping the new index to a status
        /// and reloading page 1.
        /// </summary>
        async void OnClickSegmentedControl(System.Object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            // Hides the box of the old index and shows the one for the next index, wrapping from 3
            // to 0; for example, going from 0 shows boxApproved.
            switch (e.OldItemIndex)
            {
                case 0:
                    boxPending.IsVisible = false;
                    boxApproved.IsVisible = true;
                    break;
                case 1:
                    boxApproved.IsVisible = false;
                    boxRejected.IsVisible = true;
                    break;
                case 2:
                    boxRejected.IsVisible = false;
                    boxAll.IsVisible = true;
                    break;
                case 3:
                    boxAll.IsVisible = false;
                    boxPending.IsVisible = true;
                    break;
            }

            // Index 0 maps to "Pending", 1 to "Approved", 2 to "Rejected" and 3 to "All"; any
            // other index keeps the previous status.
            switch (e.NewItemIndex)
            {
                case 0:
                    CurrentSegmentedControl = 0;
                    srgmented_status = "Pending";
                    break;
                case 1:
                    CurrentSegmentedControl = 1;
                    srgmented_status = "Approved";
                    break;
                case 2:
                    CurrentSegmentedControl = 2;
                    srgmented_status = "Rejected";
                    break;
                case 3:
                    CurrentSegmentedControl = 3;
                    srgmented_status = "All";
                    break;
            }

            CurrentPageNumber = 1;
            att_req = new ObservableCollection<AttendanceRequest>();
            ObservableCollection<AttendanceRequest> att_req_detail = new ObservableCollection<AttendanceRequest>();
            // Clearing empties the list shared with GLOBAL_ATTENDANCE_LIST, and the list view is
            // given an empty collection until the reply arrives.
            lstOriginalList.Clear();
            ListViewAttendanceRequest.ItemsSource = att_req_detail;
            #region Submit API request and load data
            JObject attendancejson = new JObject();
            attendancejson.Add("RType", "0");
            attendancejson.Add("pageNumber", "1");
            attendancejson.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
            attendancejson.Add("Status", srgmented_status);
            attendancejson.Add("Filter", SelectedDate);

            Dictionary<string, string> value = new Dictionary<string, string>();
            value.Add("currentMenu", "Attendance Request");
            string res = await HttpGlobalFunction.HttpPostSharedApi(
                "api",
                "AttendanceRequest",
                "GetAttendanceRequestList",
                attendancejson, true, value);
            // On failure it returns with the list left empty. This handler has no try/catch, so a
            // parse error escapes the async void method.
            if (res == "false")
                return;
            var att_req_jsonNew = JObject.Parse(res);
            List<AttendanceRequest> objList = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_jsonNew["data"].ToString());

            // An empty reply leaves lstOriginalList cleared and shows the no-data message without
            // resetting ItemsSource.
            if (objList.Count() > 0)
            {
                lstOriginalList = objList;
                GLOBAL_ATTENDANCE_LIST = objList;

                ListViewAttendanceRequest.ItemsSource = objList;
                Nodataicon.IsVisible = false;
            }
            else
            {
                Nodataicon.IsVisible = true;
                lblleave.Text = resmgr.GetString("You have no ATTENDANCE", ci);
            }
            #endregion
        }

        /// <summary>
        /// Infinite scroll: when the item that appears is the last one of lstOriginalList, the next
        /// page is fetched and appended.
        /// </summary>
        private void ListViewAttendanceRequest_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsLoading = false;
                var i = (AttendanceRequest)e.Item;
                // With an empty list j is null, so no real item can match and no page is fetched.
                var j = lstOriginalList.Count > 0 ? lstOriginalList[lstOriginalList.Count - 1] : null;
                try
                {
                    // The check uses reference equality on the deserialized objects, so only that
                    // exact last instance triggers a fetch.
                    if (i == j && !IsLoading)
                    {
                        if (CurrentSegmentedControl == 0)
                        {
                            // For example, after the first load (page 1), showing the last item
                            // requests page 2, and its last item then requests page 3.
                            CurrentPageNumber += 1;
                            JObject attendancejson = new JObject();
                            attendancejson.Add("RType", "0");
                            attendancejson.Add("pageNumber", CurrentPageNumber);
                            attendancejson.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                            attendancejson.Add("Status", srgmented_status);
                            attendancejson.Add("Filter", SelectedDate);

                            Dictionary<string, string> value = new Dictionary<string, string>();
                            value.Add("currentMenu", "Attendance Request");
                            string res = await HttpGlobalFunction.HttpPostSharedApi(
                                "api",
                                "AttendanceRequest",
                                "GetAttendanceRequestList",
                                attendancejson, true, value);

                            if (res != "false")
                            {
                                att_req_jsonnew = JObject.Parse(res);
                                List<AttendanceRequest> ObjList = JsonConvert.DeserializeObject<List<AttendanceRequest>>(att_req_jsonnew["data"].ToString());

                                if (ObjList.Count > 0)
                                {
                                    // AddRange also extends lstOriginalList, which is the same
                                    // instance, so the newly added last item becomes the next
                                    // trigger. The list view gets a fresh ObservableCollection
                                    // copy of it.
                                    GLOBAL_ATTENDANCE_LIST.AddRange(ObjList);
                                    ObservableCollection<AttendanceRequest> finalList = new ObservableCollection<AttendanceRequest>(GLOBAL_ATTENDANCE_LIST);
                                    ListViewAttendanceRequest.ItemsSource = finalList;
                                }
                            }

                            IsLoading = true;
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            });
        }

        //Filter
        private async void AttendanceRequestFilter(object sender, EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            await PopupNavigation.Instance.PushAsync(new AttendanceFilterPopUpPageg());

            // The subscription is keyed to this page, and the string argument is the filter value
            // chosen in AttendanceFilterPopUpPageg.
            MessagingCenter.Subscribe<AttendanceFilterPopUpPageg, string>(this, "SelectedDate", (objSender, arg) =>
            {
                SelectedDate = arg;
                attendancerequest_filter.Text = resmgr.GetString(arg, ci);
                // Reloading and then recording the value makes a repeated pick of the same filter
                // update only the label.
                if (selected_date != SelectedDate)
                {
                    LoadAttendanceRequests();
                    selected_date = SelectedDate;
                }
            });
            // This runs once the popup has been pushed, so selected_date holds the filter in
            // effect before the user picks a new one.
            selected_date = SelectedDate;
        }

    }
}
