/*
 * Shows the leave requests grouped under one tapped request and lets the approver open a request's
 * detail, manage a multi-selection, or approve a single row. The constructor stores the tapped
 * request and makes a LeaveApproveViewModel the binding context. Each time the page appears, it
 * asks the server whether final-approver handling applies, resets the selection UI to browse mode,
 * shows the notification count, and has the view model load the list. The handlers share the
 * list's SelectionGesture as a mode switch: Hold means browse, so a tap opens the detail page, and
 * Tap means multi-select, the only mode in which cancel and select-all act. Approving a row goes
 * through a confirmation dialog, an optional deduct-on server check, and then either the view
 * model's swipe-approve command or an off-day confirmation page.
 */
using System.Reflection;
using ObveRia.Models.Local;
using ObveRia.ViewModels.LeaveApproveViewModel;
using Plugin.Multilingual;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.LeaveApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMultiLeaveList : ContentPage
    {
        /// <summary>
        /// Request passed to the constructor; its val is sent to the approver-setting check, and it
        /// becomes the view model's parameter for loading the list.
        /// </summary>
        private LeaveRequest tappedLeaveRequest;
        System.Collections.Generic.List<Notifications> objNotification = new System.Collections.Generic.List<Notifications>();
        /// <summary>
        /// Repointed to the view model's collection after loading, so cancel and select-all count
        /// the rows the list shows.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<LeaveRequest> MultiLeaveApproveSource = new System.Collections.ObjectModel.ObservableCollection<LeaveRequest>();

        LeaveApproveViewModel LeaveApproveViewModel = null;
        /// <summary>
        /// Reset to null on each appearing; cancel and select-all read its SelectedItems, so it
        /// must be set before they run in Tap mode.
        /// </summary>
        RadListView LeaveSelectedItems = null;
        LeaveRequest LeaveSelectedItems_FirstTime = null;
        int FirstTime = 1;
        /// <summary>
        /// AfterCancel is set by cancel and makes the next select-all skip updating the count
        /// label, which then clears it; AfterSwipe is set before the approve command runs.
        /// </summary>
        bool isSelectionCancel = false, AfterCancel = false, AfterSwipe = false;

        /// <summary>
        /// Holds the "data" field of the checkApproverSetting reply; only the exact string "True"
        /// forces the deduct-on check on approve.
        /// </summary>
        string IsFinalApproverSetting = "";
        const string ResourceId = "ObveRia.Resources.AppResources";
        private dynamic T = App.alertDialogWarningConfig;
        /// <summary>
        /// Looks up localized texts from the app's resource file, using the culture in ci, for the
        /// confirmation dialog.
        /// </summary>
        private dynamic resmgr = new System.Resources.ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string titleMessage = "";
        private string message = "";
        private System.String loadingMessage = "";
        string ConfirmTitle = "";
        string ConfirmMessage = "";
        string Yes;
        string No = string.Empty;

        public frmMultiLeaveList(LeaveRequest tab_request)
        {
            InitializeComponent();
            LeaveApproveViewModel = new LeaveApproveViewModel(this);
            BindingContext = LeaveApproveViewModel;

            double width = App._SCREEN_WIDTH;

            // Each button gets the screen width divided by 2.5, e.g. 400 → 160, so both fit side
            // by side with space left.
            BtnApprove.WidthRequest = width / 2.5;
            BtnReject.WidthRequest = width / 2.5;
            tappedLeaveRequest = tab_request;
        }

        private async void ContentPage_Appearing(object sender, System.EventArgs e)
        {
            base.OnAppearing();
            System.Collections.Generic.Dictionary<string, string> Header = new System.Collections.Generic.Dictionary<string, string>();
            // Only the currentMenu header is sent, with the value "Attendance Approve", although
            // this page handles leave.
            Header.Add("currentMenu", "Attendance Approve");

            Newtonsoft.Json.Linq.JObject param = new Newtonsoft.Json.Linq.JObject();
            param.Add("checkFieldName", "isleaveapproverfinal");
            param.Add("val", tappedLeaveRequest.val.ToString());
            // If the request or parsing fails, the error is swallowed and IsFinalApproverSetting
            // keeps its earlier value, "" on first appearance.
            try
            {
                string stringResult = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "AttendanceApprove", "checkApproverSetting", param, true, Header);
                Newtonsoft.Json.Linq.JObject res = Newtonsoft.Json.Linq.JObject.Parse(stringResult);
                IsFinalApproverSetting = res["data"].ToString();
            }
            catch (System.Exception)
            {
            }

            // Every appearance, including a return from the detail or off-day page, puts the page
            // back into browse mode: single selection by long press, action buttons and selection
            // icons hidden.
            LeaveSelectedItems = null;
            LeaveSelectedItems_FirstTime = null;
            FirstTime = 1;
            isSelectionCancel = false;
            StkApproveAndRejectButton.IsVisible = false;
            ImgCancel.IsVisible = false;
            ImgSelectAll.IsVisible = false;
            AfterCancel = false;
            lblLeaveRequestText.Text = "Leave Requested";
            ListViewMultiLeaveApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
            ListViewMultiLeaveApprove.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold;

            // Notifications come from the app-wide App._NOTI_DATA; only their count is shown on
            // the badge, which is hidden when the "data" array is empty.
            if (System.Linq.Enumerable.Count(App._NOTI_DATA["data"]) > 0)
            {
                objNotification = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<Notifications>>(App._NOTI_DATA["data"].ToString());
                notiCount.Text = System.Convert.ToString(objNotification.Count);
                notiCount.IsVisible = true;
            }
            else
            {
                notiCount.IsVisible = false;
            }


            LoadLeaveMultiApprove();
        }

        private void LoadLeaveMultiApprove()
        {
            // Runs on the UI thread; the page's collection is taken from the view model right
            // after the load command's Execute returns.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (tappedLeaveRequest != null)
                {
                    LeaveApproveViewModel.LeaveRequest_Param = tappedLeaveRequest;
                    LeaveApproveViewModel.LoadMultiLeaveCommand.Execute(null);
                    MultiLeaveApproveSource = LeaveApproveViewModel.MultiLeaveApproveSource;
                }
            });
        }



        private async void Person_Navigation_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The image is disabled while navigating to block repeated taps, and re-enabled
                // whether navigation succeeds or throws.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (System.Exception)
            {
                personImg.IsEnabled = true;
            }
        }

        private async void Noti_Tabbed(object sender, System.EventArgs e)
        {
            try
            {
                // Same guard as the person image: disabled during navigation, re-enabled on
                // success or exception.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (System.Exception)
            {
                notiImg.IsEnabled = true;
            }
        }


        /// <summary>
        /// Acts only in Tap mode: clears the selection, restores Hold gesture and single selection,
        /// hides the action bar, and sets the count label back to the total number of rows.
        /// </summary>
        private void SelectionCancelTapped(object sender, System.EventArgs e)
        {
            if (ListViewMultiLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
            {
                AfterCancel = true;
                ImgSelectAll.Source = "SelectionAllGray.png";
                // isSelectionCancel is true only while the selection is being cleared and the mode
                // restored, and false again when the handler ends.
                isSelectionCancel = true;
                LeaveSelectedItems.SelectedItems.Clear();
                ListViewMultiLeaveApprove.SelectionGesture = Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold;
                StkApproveAndRejectButton.IsVisible = false;
                ImgCancel.IsVisible = false;
                ImgSelectAll.IsVisible = false;
                lblLeaveRequestCount.Text = System.Linq.Enumerable.Count(MultiLeaveApproveSource).ToString();
                lblLeaveRequestText.Text = "Leave Requested";
                ListViewMultiLeaveApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
                isSelectionCancel = false;
                FirstTime = 1;
            }
        }

        /// <summary>
        /// Works as a toggle in Tap mode: when every row is selected it clears the selection,
        /// otherwise it selects all rows.
        /// </summary>
        private void SelectionAllTapped(object sender, System.EventArgs e)
        {
            // E.g. 5 rows with 5 selected: the selection is cleared, the icon turns gray, and the
            // select-all branch below is skipped.
            if (System.Linq.Enumerable.Count(MultiLeaveApproveSource) == System.Linq.Enumerable.Count(LeaveSelectedItems.SelectedItems) && ListViewMultiLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
            {
                LeaveSelectedItems.SelectedItems.Clear();
                ImgSelectAll.Source = "SelectionAllGray.png";
                return;
            }

            // With no rows, nothing changes; otherwise the selection is rebuilt from the full list
            // so no earlier selection is duplicated.
            if (System.Linq.Enumerable.Count(MultiLeaveApproveSource) > 0 && ListViewMultiLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Tap)
            {
                LeaveSelectedItems.SelectedItems.Clear();
                foreach (var x in MultiLeaveApproveSource)
                {
                    LeaveSelectedItems.SelectedItems.Add(x);
                }

                // Right after a cancel, the count label keeps the total set by cancel; in either
                // case AfterCancel is then cleared.
                if (!AfterCancel)
                {
                    lblLeaveRequestCount.Text = System.Linq.Enumerable.Count(LeaveSelectedItems.SelectedItems).ToString();
                }

                AfterCancel = false;
                ImgSelectAll.Source = "SelectionAllBlue.png";
            }
        }

        private async void LeaveApproveListItemTabbed(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            // Only in browse mode does a tap open the detail page; in Tap mode taps belong to the
            // selection.
            if (ListViewMultiLeaveApprove.SelectionGesture == Telerik.XamarinForms.DataControls.ListView.SelectionGesture.Hold)
            {
                try
                {
                    LeaveRequest item = (LeaveRequest)e.Item;
                    if (item != null)
                    {
                        await Navigation.PushAsync(new frmLeaveRequestDetail(item, item.EmployeeName, null, "FromMultiLeaveList"));
                    }
                }
                catch (System.Exception)
                {
                }
            }
        }

        private async void approveButtonClick(object sender, System.EventArgs e)
        {
            try
            {
                // The tap gesture's Parameter carries the row's LeaveRequest; a wrong type throws
                // and is swallowed by the outer catch.
                var senders = ((TappedEventArgs)e).Parameter;
                LeaveRequest item = (LeaveRequest)senders;
                // The images are cleared on the list item itself before it is serialized, so the
                // request payload carries no image data.
                item.EmployeeImage = null;
                item.EmployeeDefaultImage = null;
                System.Collections.Generic.List<LeaveRequest> LeaveRequestSelectedList = new System.Collections.Generic.List<LeaveRequest>();
                LeaveRequestSelectedList.Add(item);

                ConfirmTitle = resmgr.GetString("Confirmation", ci);
                Yes = resmgr.GetString("Approve", ci);
                No = resmgr.GetString("Cancel", ci);
                ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);

                if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
                {
                    // The deduct-on check runs when the final-approver setting is "True" or the
                    // row's IsDisable is "2"; otherwise the row is approved directly.
                    if (IsFinalApproverSetting == "True" || item.IsDisable == "2")
                    {

                        string LeaveRequestSelectedListString = Newtonsoft.Json.JsonConvert.SerializeObject(LeaveRequestSelectedList);
                        Newtonsoft.Json.Linq.JObject param = new Newtonsoft.Json.Linq.JObject();

                        System.Collections.Generic.Dictionary<string, string> header = new System.Collections.Generic.Dictionary<string, string>();
                        param.Add("data", Newtonsoft.Json.Linq.JToken.Parse(LeaveRequestSelectedListString));
                        param.Add("formName", "LeaveApprove");
                        string stringResult2 = await Util.HttpGlobalFunction.HttpPostSharedApi("api", "LeaveRequest", "CheckDeductOn", param, true, header);

                        // Replies of "false", "null" or an empty string end the handler with
                        // nothing approved.
                        if (stringResult2 != "false" && stringResult2 != "null" && stringResult2 != "")
                        {
                            Newtonsoft.Json.Linq.JObject res2 = new Newtonsoft.Json.Linq.JObject();
                            res2 = Newtonsoft.Json.Linq.JObject.Parse(stringResult2);
                            System.Collections.Generic.List<LeaveRequest> NonOffDayLeaveRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<LeaveRequest>>(res2["data"].ToString());

                            // An empty list in the reply's "data" means no request needs off-day
                            // confirmation, so the row is approved at once.
                            if (System.Linq.Enumerable.Count(NonOffDayLeaveRequest) == 0)
                            {
                                try
                                {
                                    AfterSwipe = true;
                                    LeaveApproveViewModel.ApproveStatus = 1;
                                    LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                                    LeaveApproveViewModel.LeaveRequestSelectedList = LeaveRequestSelectedList;
                                    LeaveApproveViewModel.SwipeLeaveApproveCommand.Execute(null);
                                }
                                catch (System.Exception)
                                {
                                }
                            }
                            else
                            {
                                // A new RadListView only carries the selected row to the
                                // confirmation page with the returned requests;
                                // LeaveRequestSelectedList on the view model is not set on this
                                // path.
                                RadListView sourceList = new RadListView();
                                sourceList.SelectedItems.AddRange(LeaveRequestSelectedList);
                                LeaveApproveViewModel.ApproveStatus = 1;
                                LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                                await Navigation.PushAsync(new frmConfirmOffDayLeaveRequest(NonOffDayLeaveRequest, sourceList));
                            }
                        }
                    }
                    else
                    {
                        // Direct approval: the view model gets status 1, the source tag and the
                        // one-item list, then runs the same swipe-approve command.
                        AfterSwipe = true;
                        LeaveApproveViewModel.ApproveStatus = 1;
                        LeaveApproveViewModel.FromSelection = "FromMultiLeaveList";
                        LeaveApproveViewModel.LeaveRequestSelectedList = LeaveRequestSelectedList;
                        LeaveApproveViewModel.SwipeLeaveApproveCommand.Execute(null);
                    }
                }
            }
            catch (System.Exception)
            {

            }
        }
    }
}
