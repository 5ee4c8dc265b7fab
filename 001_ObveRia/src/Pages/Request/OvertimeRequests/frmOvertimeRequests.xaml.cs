/*
 * Shows a paged list of the user's overtime requests, filtered by a status segment and a
 * date-range filter, and opens pages to view, create or geo-record requests. Every fetch posts the
 * same JSON query (RType, pageNumber, pageSize, Status, Filter) to the shared API's
 * GetOTRequestList action. Page 1 replaces the bound collection and later pages append to it. The
 * fields srgmented_status, SelectedDate and CurrentPageNumber are shared state that each handler
 * sets before calling LoadOvertimeAttendanceRequests. Further pages come from the list's
 * load-on-demand event, or from ItemAppearing on the last row while CurrentSegmentedControl is 0.
 */
using CrossFAB.Controls;
using ObveRia.Controls;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Pages.geoOvertime;
using ObveRia.Pages.OvertimeRequests;
using ObveRia.Util;
using ObveRia.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Reflection;
using System.Threading.Tasks;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Multilingual;
using Telerik.XamarinForms.Input;

namespace ObveRia.Pages.Request.OvertimeRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOvertimeRequests : ContentPage
    {
        #region Setup Properties
        /// <summary>
        /// Base name of the localized string resources, looked up in the assembly that holds
        /// TranslateExtension.
        /// </summary>
        private const string RESOURCEID = "ObveRia.Resources.AppResources";
        #region Properties for Alert
        /// <summary>
        /// Parsed response of the latest page fetched by ItemAppearing, kept apart from
        /// ot_req_json.
        /// </summary>
        private JObject ot_req_jsonnew;
        /// <summary>
        /// Set by OnClickSegmentedControl: 0 for Pending, 1 Approved, 2 Rejected, 3 All.
        /// ItemAppearing fetches further pages only when this is 0.
        /// </summary>
        private int CurrentSegmentedControl;
        #endregion

        #region Instructions
        /// <summary>
        /// True while ItemAppearing is fetching a page, so another last-row appearance cannot start
        /// a second request meanwhile.
        /// </summary>
        private bool IsLoading;
        private int lodTriggerCount;

        #endregion

        #region Properties for Load OnDemand
        /// <summary>
        /// Parsed response of the latest LoadOvertimeAttendanceRequests call. onAppearing resets it
        /// to an empty object before loading.
        /// </summary>
        private JObject ot_req_json;
        private bool isLoadOnDemand;
        /// <summary>
        /// The setter raises change notification so that assigning a whole new collection rebinds
        /// the list. Clear and AddRange on the existing collection rely on its own notifications.
        /// </summary>
        public ObservableCollection<OvertimeRequest> OvertimeRequestSource
        {
            get
            {
                return _OvertimeRequestSource;
            }
            set
            {
                _OvertimeRequestSource = value;
                this.OnPropertyChanged("OvertimeRequestSource");
            }
        }
        /// <summary>
        /// LoadOvertimeAttendanceRequests turns this off when a fetch starts and turns it back on
        /// only when a page returned rows. An empty page therefore stops
        /// ListViewOvertimeRequest_LoadOnDemand from requesting more.
        /// </summary>
        public bool IsLoadOnDemand
        {
            get
            {
                return isLoadOnDemand;
            }
            set
            {
                isLoadOnDemand = value;
                this.OnPropertyChanged("IsLoadOnDemand");
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Status sent with each query. The segment handler sets it to "Pending", "Approved",
        /// "Rejected" or "All".
        /// </summary>
        public string srgmented_status = "Pending";
        /// <summary>
        /// Filter sent with each query. The filter popup handler also uses it as the resource key
        /// for the filter label's text.
        /// </summary>
        private string SelectedDate = "By This Month";
        /// <summary>
        /// Filter value last loaded. It is compared with SelectedDate so that choosing the same
        /// filter again does not reload.
        /// </summary>
        private string selected_date = "";
        /// <summary>
        /// Page number sent with each query, starting at 1. It is reset to 1 whenever the list is
        /// reloaded from the top.
        /// </summary>
        private int CurrentPageNumber = 1;
        private double devicewidth = Application.Current.MainPage.Width;

        public ObservableCollection<OvertimeRequest> _OvertimeRequestSource = new ObservableCollection<OvertimeRequest>();

        #endregion
        #endregion

        #region Main Operations
        /// <summary>
        /// Sizes the layout from the stored screen size and hides the underline strip when
        /// App._IsSupportXF_Ios is set. InsideStack gets 1.5 screen heights, so 800 gives 1200, and
        /// the segment bar is 26 narrower than the screen. The constructor also adds a floating add
        /// button to ot_list.
        /// </summary>
        public frmOvertimeRequests()
        {
            InitializeComponent();
            this.BindingContext = this;
            if (App._IsSupportXF_Ios)
                StkSeg_Underline.IsVisible = false;
            ot_req_json = new JObject();
            double screen_width = App._SCREEN_WIDTH;
            double screen_height = App._SCREEN_HEIGHT;
            overtime_request_list.WidthRequest = screen_width;
            this.Mainstack.WidthRequest = screen_width;
            overtime_request_list.WidthRequest = screen_width;
            InsideStack.HeightRequest = screen_height + (screen_height / 2);
            segControl.WidthRequest = screen_width - 26;

            RadSegmentedControl segmentedControl = new RadSegmentedControl() { VerticalOptions = LayoutOptions.Center };
            segmentedControl.HeightRequest = 60;
            segmentedControl.ItemsSource = new List<string>() { "All", "Pending", "Approved", "Rejected" };

            FloatingMenu FM = new FloatingMenu();
            FM.Margin = new Thickness(0, 0, 10, 10);
            FM.BGColor = Color.FromHex("#1358FB");
            FM.CloseIcon = "add_new_rounted_blue.png";
            FM.HeightRequest = 50;
            FM.OpenIcon = "add_new_rounted_blue.png";
            FM.WidthRequest = 50;
            // Rotates the button icon back, then opens the request editor. The vm variable is set
            // to null before the call, so the editor receives null.
            FM.ExtraCommand = new Command(async () =>
            {
                FM.rotatebacktonormal();
                OvertimeRequest vm = new OvertimeRequest();
                vm = null;
                await Navigation.PushAsync(new frmOvertimeRequest(vm));
            });

            // PositionProportional with bounds (1, 1) pins the button to the bottom-right corner
            // of ot_list at its natural size. The margin keeps it 10 units from the right and
            // bottom edges.
            AbsoluteLayout.SetLayoutFlags(FM, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(FM, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            ot_list.Children.Add(FM);
        }

        /// <summary>
        /// Each time the page appears, it resets to the first segment, the Pending status and page
        /// 1, then reloads.
        /// </summary>
        void onAppearing(object sender, EventArgs e)
        {
            double screen_width = App._SCREEN_WIDTH;
            overtime_request_list.WidthRequest = screen_width;
            this.Mainstack.WidthRequest = screen_width;
            overtime_request_list.WidthRequest = screen_width;
            segControl.SelectedIndex = 0;
            srgmented_status = "Pending";
            ot_req_json = new JObject();
            CurrentPageNumber = 1;
            LoadOvertimeAttendanceRequests();
        }

        /// <summary>
        /// Queues the fetch of page CurrentPageNumber onto the main thread and returns before the
        /// fetch completes. Callers must set the status, filter and page fields before calling.
        /// Each row's times are rewritten for display before the rows are merged into
        /// OvertimeRequestSource.
        /// </summary>
        private void LoadOvertimeAttendanceRequests()

        {
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Turning load-on-demand off here stops the list from asking for another page
                    // while this one is in flight.
                    IsLoadOnDemand = false;
                    IsBusy.IsRunning = true;
                    Dictionary<string, string> paramlist = new Dictionary<string, string>();
                    paramlist.Add("currentMenu", "OT Request");

                    JObject jsonObj = new JObject();
                    jsonObj.Add("RType", "1");
                    jsonObj.Add("pageNumber", CurrentPageNumber);
                    jsonObj.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                    jsonObj.Add("Status", srgmented_status);
                    jsonObj.Add("Filter", SelectedDate);
                    var Result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTRequest", "GetOTRequestList", jsonObj, true, paramlist);

                    // A result equal to the string "false" skips parsing and leaves the list
                    // unchanged. Only the refresh indicator and the spinner are then stopped.
                    if (Result != "false")
                    {
                        ot_req_json = JObject.Parse(Result);
                        List<OvertimeRequest> otr = JsonConvert.DeserializeObject<List<OvertimeRequest>>(ot_req_json["data"].ToString());
                        foreach (OvertimeRequest i in otr)
                        {
                            // RequestFrom and RequestTo arrive as time-of-day text. Each is joined
                            // to OtFromDate's date, parsed and rewritten in 12-hour form, so
                            // "14:30" becomes "02:30 PM". If OtFromDate has no value, .Value
                            // throws and the catch stops the spinner without touching the list.
                            DateTime sfrom = Convert.ToDateTime(i.OtFromDate.Value.ToString("yyyy/MM/dd") + " " + i.RequestFrom);
                            i.RequestFrom = sfrom.ToString("hh:mm tt");
                            DateTime sto = Convert.ToDateTime(i.OtFromDate.Value.ToString("yyyy/MM/dd") + " " + i.RequestTo);
                            i.RequestTo = sto.ToString("hh:mm tt");
                            // Check-in and check-out times are optional. Each display string is
                            // filled only when the matching time is present.
                            if (i.CheckinTime != null)
                            {
                                DateTime cin_ = Convert.ToDateTime(i.CheckinTime);
                                i.CheckInTimestr = cin_.ToString("hh:mm tt");
                            }
                            if (i.CheckoutTime != null)
                            {
                                DateTime cout_ = Convert.ToDateTime(i.CheckoutTime);
                                i.CheckOutTimestr = cout_.ToString("hh:mm tt");
                            }
                        }
                        // Clearing happens only for page 1, and only after a parse succeeds, so a
                        // reload replaces the rows while a failed fetch keeps them.
                        if (CurrentPageNumber == 1 && OvertimeRequestSource.Count > 0)
                        {
                            OvertimeRequestSource.Clear();
                        }
                        // When rows arrive, the empty-state icon is hidden, the rows are appended
                        // and load-on-demand is re-enabled for the next page.
                        if (otr.Count() > 0)
                        {
                            Nodataicon.IsVisible = false;
                            OvertimeRequestSource.AddRange(otr);
                            IsLoadOnDemand = true;

                        }
                        else
                        {
                            // An empty page after page 1 marks the end of the data, so the rows
                            // already shown stay. Only an empty first page shows the localized
                            // no-overtime message.
                            if (CurrentPageNumber == 1)
                            {
                                Nodataicon.IsVisible = true;
                                lblleave.Text = resmgr.GetString("You have no OVERTIME", ci);
                            }
                            IsLoadOnDemand = false;
                        }
                    }
                    // Ends any pull-to-refresh indicator once the fetch has been handled.
                    this.ListViewOvertimeRequest.EndRefresh(false);
                    IsBusy.IsRunning = false;
                }
                catch (Exception ex)
                {
                    this.ListViewOvertimeRequest.EndRefresh(false);
                    IsBusy.IsRunning = false;
                }
                finally
                {
                    // Re-enables the list after every attempt, successful or not.
                    overtime_request_list.IsEnabled = true;
                }
            });
        }
        #endregion

        /// <summary>
        /// Unlike the floating button, this opens the editor with a new empty OvertimeRequest
        /// object.
        /// </summary>
        private async void btnNew_Click(object sender, EventArgs e)
        {
            OvertimeRequest vm = new OvertimeRequest();
            await Navigation.PushAsync(new frmOvertimeRequest(vm));
        }

        /// <summary>
        /// Maps the new segment index to a status and animates the underline boxes in turn. Each
        /// unselected box shrinks to zero width over 100 ms, and the selected one grows over 500 ms
        /// to a quarter of the strip width less 20: a strip 420 wide gives (420 - 20) / 4 = 100.
        /// The handler then restarts at page 1 and reloads.
        /// </summary>
        async void OnClickSegmentedControl(object sender, ValueChangedEventArgs<int> e)
        {
            IFramgress.LoadingBar(true);
                switch (e.NewValue)
                {
                    case (int)AppEnums.AbsentRequestStatus.Pending:
                        srgmented_status = "Pending";
                        CurrentSegmentedControl = 0;
                        await boxAll.LayoutTo(new Rectangle(boxAll.Bounds.X, boxAll.Bounds.Y, 0, boxAll.Bounds.Height), 100, Easing.CubicInOut);
                        await boxPending.LayoutTo(new Rectangle(boxPending.Bounds.X, boxPending.Bounds.Y, (StkSeg_Underline.Width - 20) / 4, boxPending.Bounds.Height), 500, Easing.CubicInOut);
                        await boxApproved.LayoutTo(new Rectangle(boxApproved.Bounds.X, boxApproved.Bounds.Y, 0, boxApproved.Bounds.Height), 100, Easing.CubicInOut);
                        await boxRejected.LayoutTo(new Rectangle(boxRejected.Bounds.X, boxRejected.Bounds.Y, 0, boxRejected.Bounds.Height), 100, Easing.CubicInOut);
                        // The final width is also stored in WidthRequest, because LayoutTo only
                        // sets the current bounds and a later layout pass would otherwise undo it.
                        boxPending.WidthRequest = (StkSeg_Underline.Width - 20) / 4;
                        break;
                    case (int)AppEnums.AbsentRequestStatus.Approved:
                        srgmented_status = "Approved";
                        CurrentSegmentedControl = 1;
                        await boxAll.LayoutTo(new Rectangle(boxAll.Bounds.X, boxAll.Bounds.Y, 0, boxAll.Bounds.Height), 100, Easing.CubicInOut);
                        await boxPending.LayoutTo(new Rectangle(boxPending.Bounds.X, boxPending.Bounds.Y, 0, boxPending.Bounds.Height), 100, Easing.CubicInOut);
                        await boxApproved.LayoutTo(new Rectangle(boxApproved.Bounds.X, boxApproved.Bounds.Y, (StkSeg_Underline.Width - 20) / 4, boxApproved.Bounds.Height), 500, Easing.CubicInOut);
                        await boxRejected.LayoutTo(new Rectangle(boxRejected.Bounds.X, boxRejected.Bounds.Y, 0, boxRejected.Bounds.Height), 100, Easing.CubicInOut);
                        boxApproved.WidthRequest = (StkSeg_Underline.Width - 20) / 4;
                        break;
                    case (int)AppEnums.AbsentRequestStatus.Rejected:
                        srgmented_status = "Rejected";
                        CurrentSegmentedControl = 2;
                        await boxAll.LayoutTo(new Rectangle(boxAll.Bounds.X, boxAll.Bounds.Y, 0, boxAll.Bounds.Height), 100, Easing.CubicInOut);
                        await boxPending.LayoutTo(new Rectangle(boxPending.Bounds.X, boxPending.Bounds.Y, 0, boxPending.Bounds.Height), 100, Easing.CubicInOut);
                        await boxApproved.LayoutTo(new Rectangle(boxApproved.Bounds.X, boxApproved.Bounds.Y, 0, boxApproved.Bounds.Height), 100, Easing.CubicInOut);
                        await boxRejected.LayoutTo(new Rectangle(boxRejected.Bounds.X, boxRejected.Bounds.Y, (StkSeg_Underline.Width - 20) / 4, boxRejected.Bounds.Height), 500, Easing.CubicInOut);
                        boxRejected.WidthRequest = (StkSeg_Underline.Width - 20) / 4;
                        break;
                    case (int)AppEnums.AbsentRequestStatus.All:
                        srgmented_status = "All";
                        CurrentSegmentedControl = 3;
                        await boxRejected.LayoutTo(new Rectangle(boxRejected.Bounds.X, boxRejected.Bounds.Y, 0, boxRejected.Bounds.Height), 100, Easing.CubicInOut);
                        await boxPending.LayoutTo(new Rectangle(boxPending.Bounds.X, boxPending.Bounds.Y, 0, boxPending.Bounds.Height), 100, Easing.CubicInOut);
                        await boxApproved.LayoutTo(new Rectangle(boxApproved.Bounds.X, boxApproved.Bounds.Y, 0, boxApproved.Bounds.Height), 100, Easing.CubicInOut);
                        await boxAll.LayoutTo(new Rectangle(boxAll.Bounds.X, boxAll.Bounds.Y, (StkSeg_Underline.Width - 20) / 4, boxAll.Bounds.Height), 500, Easing.CubicInOut);
                        boxAll.WidthRequest = (StkSeg_Underline.Width - 20) / 4;
                        break;

                }
                // The list is cleared and paging reset before reloading, so rows of the previous
                // status do not mix with the new ones.
                CurrentPageNumber = 1;
                OvertimeRequestSource.Clear();
                LoadOvertimeAttendanceRequests();
            // The loading bar is hidden after a fixed short delay, not when data arrive, since
            // LoadOvertimeAttendanceRequests returns as soon as its work is queued.
            await Task.Delay(100);
            IFramgress.LoadingBar(false);
        }

        #region ListView Handlers


        /// <summary>
        /// Loads the next page when the last row scrolls into view. Rows appended here are added as
        /// the server returns them, without the 12-hour time rewriting that
        /// LoadOvertimeAttendanceRequests applies.
        /// </summary>
        private void ListViewOvertimeRequest_ItemAppearing(object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var item = e.Item;
                var lastitem = OvertimeRequestSource.LastOrDefault();

                try
                {
                    // Comparing against the last row means this fires once per page end, not for
                    // every row that appears.
                    // IsLoading is set while a page is fetched, so a row appearing meanwhile
                    // does not start another fetch.
                    if (item == lastitem && !IsLoading && CurrentSegmentedControl == 0)
                    {
                        IsLoading = true;
                        // The page number is advanced before the request, so later load-on-demand
                        // calls continue from the new value.
                        CurrentPageNumber += 1;

                        Dictionary<string, string> paramlist = new Dictionary<string, string>();
                        paramlist.Add("currentMenu", "OT Request");

                        JObject jsonObj = new JObject();
                        jsonObj.Add("RType", "1");
                        jsonObj.Add("pageNumber", CurrentPageNumber);
                        jsonObj.Add("pageSize", HttpGlobalFunction._PAGE_SIZE);
                        jsonObj.Add("Status", srgmented_status);
                        jsonObj.Add("Filter", SelectedDate);
                        var Result = await HttpGlobalFunction.HttpPostSharedApi("api", "OTRequest", "GetOTRequestList", jsonObj, true, paramlist);

                        // A result that is not JSON makes Parse throw. The catch then clears
                        // IsLoading so a later last-row appearance can fetch again.
                        ot_req_jsonnew = JObject.Parse(Result);
                        var ot_new = JsonConvert.DeserializeObject<List<OvertimeRequest>>(ot_req_jsonnew["data"].ToString());

                        if (ot_new.Count > 0)
                        {
                            OvertimeRequestSource.AddRange(ot_new);

                            IsLoadOnDemand = true;
                        }
                        else
                        {
                            IsLoadOnDemand = false;
                        }

                        IsLoading = false;
                    }
                }
                catch (Exception)
                {
                    IsLoading = false;
                }
            });
        }




        private void ListViewOvertimeRequest_RefreshRequested(object sender, PullToRefreshRequestedEventArgs e)
        {
            try
            {
                // After two seconds this resets paging to page 1, reloads that page in place of the
                // list and ends the pull-to-refresh indicator. It returns false so the timer fires
                // only once.
                Device.StartTimer(new TimeSpan(0, 0, 2), () =>
                {
                    CurrentPageNumber = 1;
                    LoadOvertimeAttendanceRequests();
                    // This runs right after the load is queued, so the indicator can end before
                    // the data arrive. The load's own EndRefresh(false) runs once the fetch has
                    // been handled.
                    ListViewOvertimeRequest.EndRefresh(true);
                    return false;
                });
            }
            catch (Exception ex)
            {
            }
        }
        #endregion

        #region Internal Events

        /// <summary>
        /// The tap's parameter carries the attendance id as a string. The second constructor
        /// argument is true here and false in ButtonRealOut_Clicked, the only difference between
        /// the two handlers. A failed cast or navigation is caught, and nothing happens.
        /// </summary>
        private async void ButtonRealIn_Clicked(object sender, EventArgs e)
        {
            try
            {
                string strattendanceid = (string)((TappedEventArgs)e).Parameter;
                await Navigation.PushAsync(new frmgeoOvertimeRequest(strattendanceid,true, false));
            }
            catch (Exception ex)
            {
                return;
            }
        }

        /// <summary>
        /// Same as ButtonRealIn_Clicked, but passes false as the second argument to
        /// frmgeoOvertimeRequest.
        /// </summary>
        private async void ButtonRealOut_Clicked(object sender, EventArgs e)
        {
            try
            {
                string strattendanceid = (string)((TappedEventArgs)e).Parameter;
                await Navigation.PushAsync(new frmgeoOvertimeRequest(strattendanceid, false, false));
            }
            catch (Exception ex)
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// Opens the editor for the tapped request, skipping a null item, then re-enables the list.
        /// </summary>
        private async void ListViewOvertimeRequest_ItemTapped(object sender, ItemTapEventArgs e)
        {
            OvertimeRequest vm = (OvertimeRequest)e.Item;
            if (vm != null)
            {
                await Navigation.PushAsync(new frmOvertimeRequest(vm));
            }
            overtime_request_list.IsEnabled = true;

        }

        /// <summary>
        /// Shows the filter popup and subscribes to its "SelectedDate" message. On each message the
        /// filter is stored and the label is set from the localized resource of that key. A reload
        /// from page 1 happens only if the value differs from the one last loaded.
        /// </summary>
        private async void OvertimeRequestFilter(object sender, EventArgs e)
        {
            ResourceManager resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new OvertimeFilterPopUpPage(), true);
            MessagingCenter.Subscribe<OvertimeFilterPopUpPage, string>(this, "SelectedDate", (objSender, arg) =>
            {
                this.SelectedDate = arg;
                overtimerequest_filter.Text = resmgr.GetString(arg, ci);

                if (selected_date != SelectedDate)
                {
                    CurrentPageNumber = 1;
                    LoadOvertimeAttendanceRequests();
                    selected_date = SelectedDate;
                }
            });
            // Records the filter in effect when the popup opened, so the message handler's
            // comparison detects a real change.
            selected_date = SelectedDate;
        }

        /// <summary>
        /// Runs only while IsLoadOnDemand is true. LoadOvertimeAttendanceRequests turns the flag
        /// off when its queued work starts, which stops further triggers until that page has been
        /// handled.
        /// </summary>
        private void ListViewOvertimeRequest_LoadOnDemand(object sender, EventArgs e)
        {
            
            if (IsLoadOnDemand)
            {
                CurrentPageNumber = CurrentPageNumber + 1;
                LoadOvertimeAttendanceRequests();
            }
        }
    }
}
