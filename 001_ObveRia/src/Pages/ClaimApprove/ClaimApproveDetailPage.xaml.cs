/*
 * Shows one claim request for approval. The page gets the request either ready-made or by id, in
 * which case it fetches it on appearing. ContentPage_Appearing fills the fields, asks the server
 * for the approver rows, and picks the one row that drives the status badge and remark fields.
 * Btn_Clicked hands the request, remarks and chosen label to the view model to save. The label
 * popup pages through server results with a throttled search, and shares the paging fields
 * currentRowLabel and LabelName and the IsLabelBusy guard with GetTaskLabels.
 */
using ObveRia.Extensions;
using FFImageLoading.Work;
using ObveRia.Models.Local;
using ObveRia.Pages.ClaimRequests;
using ObveRia.Util;
using ObveRia.ViewModels.ClaimApproveViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimApproveDetailPage : ContentPage
    {
        #region constructor
        //Property
        ClaimRequest par_request;
        public ObservableCollection<LabelModel> LabelCollection { get; set; }
        public List<LabelModel> LabelList { get; set; }
        ClaimApproveViewModel claimApproveViewModel;
        String requestLeader;
        /// <summary>
        /// Starts from the stored preference but is replaced in ContentPage_Appearing by
        /// logInEmployeeID from the login data when that data is not empty.
        /// </summary>
        string LoginUserId = Preferences.Get("txtUserID", "");
        /// <summary>
        /// Starts as an empty object rather than null, so it holds a value even before the approver
        /// rows are parsed.
        /// </summary>
        ClaimRequest lstEmpApprover = new ClaimRequest();
        String _ClaimRequestID;
        bool _isLeaveFromOt;
        bool _IsLabelBusy;
        public string LabelName { get { return labelName; } set { labelName = value; } }
        public bool IsLabelBusy { get { return _IsLabelBusy; } set { _IsLabelBusy = value; } }
        int _currentRowlabel;
        /// <summary>
        /// Replaced and cancelled on each search keystroke, so only the last keystroke's delay can
        /// run to completion.
        /// </summary>
        CancellationTokenSource throttleCts = new CancellationTokenSource();
        string labelName = "";
        public int currentRowLabel { get { return _currentRowlabel; } set { _currentRowlabel = value; } }
        bool _IsLoadOnDemandLabel = true;
        public bool IsLoadOnDemandLabel { get { return _IsLoadOnDemandLabel; } set { _IsLoadOnDemandLabel = value; } }
        LabelModel selectedLabel = new LabelModel();
        /// <summary>
        /// Keeps only the id here; the request itself is fetched in ContentPage_Appearing because
        /// _ClaimRequestID is then non-null.
        /// </summary>
        public ClaimApproveDetailPage(String AttendanceRequestID)
        {
            InitializeComponent();
            BindingContext = claimApproveViewModel = new ClaimApproveViewModel(this);
            var screenWidth = App._SCREEN_WIDTH;
            // Each button gets a third of the screen and the spacer a ninth; with a width of 360,
            // both buttons are 120 and the spacer is 40.
            stkSeperateApproveAndRejectButton.WidthRequest = screenWidth / 3 / 3;
            this.ApproveBtn.WidthRequest = screenWidth / 3;
            this.RejectBtn.WidthRequest = screenWidth / 3;
            _ClaimRequestID = AttendanceRequestID;

            LabelCollection = new ObservableCollection<LabelModel>();
        }
        /// <summary>
        /// Takes the request directly, so _ClaimRequestID stays null and no detail fetch is made on
        /// appearing.
        /// </summary>
        public ClaimApproveDetailPage(ClaimRequest claimRequest,bool isLeaveFromOt)
        {
            InitializeComponent();
            BindingContext = claimApproveViewModel = new ClaimApproveViewModel(this);
            var screenWidth = App._SCREEN_WIDTH;
            LabelCollection = new ObservableCollection<LabelModel>();
            stkSeperateApproveAndRejectButton.WidthRequest = screenWidth / 3 / 3;
            this.ApproveBtn.WidthRequest = screenWidth / 3;
            this.RejectBtn.WidthRequest = screenWidth / 3;
            par_request = claimRequest;
            _isLeaveFromOt = isLeaveFromOt;
            this.ShowLeaveFromOT(isLeaveFromOt);
        }
        private async void BackIcon_Tapped(object sender, EventArgs e)
        {
            await Shell.Current.Navigation.PopAsync(true);
        }

        /// <summary>
        /// Runs on each appearing, so the fetch and all field filling repeat when the page is shown
        /// again.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            try
            {
                var loginData = GlobalFunctions.PreferencesGetLoginData();
                if (!string.IsNullOrEmpty(loginData))
                {
                    dynamic profileJSON = JsonConvert.DeserializeObject(loginData);
                    LoginUserId = profileJSON.logInEmployeeID.ToString();
                }

                // The outer try covers only the login parsing and this scheduling; failures inside
                // the lambda go to its own catch, which disables both buttons and shows the
                // message.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Re-enabled here because the inner catch may have disabled them on an
                        // earlier appearing.
                        this.ApproveBtn.IsEnabled = true;
                        this.RejectBtn.IsEnabled = true;
                        if (_ClaimRequestID != null)
                        {
                            par_request = new ClaimRequest();
                            var parameter = new JObject();
                            parameter.Add("ClaimRequestIDval", _ClaimRequestID);
                            String Result = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimApprove", "GetClaimRequestDetail", parameter, true);
                            // A result of the literal "false" ends the lambda here, so no field is
                            // filled and par_request stays the empty ClaimRequest just created.
                            if (Result == "false") return;
                            var requestData = JObject.Parse(Result);
                            if (requestData["data"] != null)
                            {
                                var Requestdata = requestData["data"].ToObject<ClaimRequest>();
                                par_request = Requestdata;
                                if (par_request.RequestType == 0)  //เป็น OT
                                {
                                    this.ShowLeaveFromOT(true);
                                }
                                else
                                {
                                    this.ShowLeaveFromOT(false);
                                }
                                
                            }
                        }

                        if (par_request != null)
                        {
                            // ClaimType values 0, 1 and 2 check the morning, evening or full radio
                            // button; any other value leaves none checked.
                            switch (par_request.ClaimType)
                            {
                                case 0:
                                    this.MorningLeave.IsChecked = true;
                                    break;
                                case 1:
                                    this.EveningLeave.IsChecked = true;
                                    break;
                                case 2:
                                    this.FullLeave.IsChecked = true;
                                    break;
                            }

                            // A label is shown only when the request carries a non-empty label id.
                            if (!string.IsNullOrEmpty(par_request.LabelIDval))
                            {
                                this.ShowLabel(new LabelModel
                                {
                                    LabelId = par_request.LabelIDval,
                                    LabelName = par_request.LabelName,
                                });
                            }
                            this.ClaimValue.Text = par_request.ClaimValue.ToString();
                            this.ClaimValue.TextColor = (Color)Application.Current.Resources["SecondaryTextColor"];
                            // Day is an int, so "d" formats it as a plain number; the 5th gives
                            // "5". The month is abbreviated with en-GB names, such as "Mar".
                            this.selectedDay.Text = par_request.ClaimDate.Date.Day.ToString("d");
                            this.selectedMonth.Text = par_request.ClaimDate.Date.ToString("MMM", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                            this.txtEmpName.Text = par_request.EmployeeName;
                            this.txtReason.Text = par_request.Reason;
                            this.Reason.IsEnabled = false;


                            // A decided multi-level request with IsDisable "3" skips the approver
                            // fetch; requestLeader becomes null, so the else branch further down
                            // shows the request's own status.
                            if (par_request.isMultiLevel == true && par_request.IsDisable == "3" && par_request.Status != "Pending")
                            {
                                LabelStk.IsEnabled = true;
                                requestLeader = null;
                            }
                            else
                            {
                                var parameter3 = new JObject();
                                parameter3.Add("ClaimRequestID", par_request.ClaimRequestID);
                                parameter3.Add("val", par_request.val);
                                string result3 = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimApprove", "GetClaimApprover", parameter3, true);
                                requestLeader = result3;
                            }
                            
                            if (requestLeader != null)
                            {
                                try
                                {
                                    // An empty approver list makes requestleader[0] throw, and the
                                    // catch below absorbs it, leaving the status and approver
                                    // fields as they were.
                                    JObject data = JObject.Parse(requestLeader);
                                    List<ClaimRequest> requestleader = JsonConvert.DeserializeObject<List<ClaimRequest>>(data.GetValue("data").ToString());
                                    // The label picker is unlocked when the first approver row is
                                    // final or the request has IsDisable "3".
                                    if (requestleader[0].IsFinalApprover || par_request.IsDisable == "3")
                                    {
                                        LabelStk.IsEnabled = true;
                                    }
                                    // Picks the row to show. The signed-in user's own row is used
                                    // only on single-level requests. Otherwise the first
                                    // non-Pending row is used, then the first row of another
                                    // approver, then the first row. For example, a multi-level
                                    // request whose rows are both Pending, the first being the
                                    // user's, ends on the second row.
                                    ClaimRequest temp = requestleader.Where(x => x.ApproverId.ToString() == LoginUserId).FirstOrDefault();
                                    if (temp != null && par_request.isMultiLevel == false)
                                        lstEmpApprover = temp;
                                    else
                                    {
                                        temp = requestleader.Where(x => x.Status != "Pending").FirstOrDefault();
                                        if (temp != null)
                                        {
                                            lstEmpApprover = temp;
                                        }
                                        else
                                        {
                                            lstEmpApprover = requestleader.Where(x => x.ApproverId.ToString() != LoginUserId).FirstOrDefault();
                                            if (lstEmpApprover == null)
                                            {
                                                lstEmpApprover = requestleader[0];
                                            }
                                        }
                                    }
                                    // Other approvers' decisions, and every multi-level request,
                                    // show the approver panel with that approver's remark and the
                                    // request's approve reason. When the user's own row was
                                    // picked, only the user's remark fills txtRemark.
                                    if (LoginUserId != lstEmpApprover.ApproverId.ToString()
                                        || par_request.isMultiLevel == true)
                                    {
                                        status.IsVisible = true;
                                        txtApprover.Text = lstEmpApprover.Status + " by " + lstEmpApprover.Approver;
                                        stkApprover.IsVisible = true;
                                        Approver.Text = lstEmpApprover.Approver;
                                        stkPadding.IsVisible = true;
                                        stkPadding.IsEnabled = false;
                                        if (lstEmpApprover.Remark != null)
                                            this.LeaderRemark.Text = lstEmpApprover.Remark.Replace("\n", " ");
                                        if (par_request.ApproveReason != null)
                                            this.txtRemark.Text = par_request.ApproveReason.Replace("\n", " ");
                                    }
                                    else if (LoginUserId == lstEmpApprover.ApproverId.ToString())
                                    {
                                        if (lstEmpApprover.Remark != null)
                                            this.txtRemark.Text = lstEmpApprover.Remark.Replace("\n", " ");
                                    }
                                    // The badge letter follows the picked row's status; a status
                                    // other than these three leaves the badge unchanged.
                                    if (lstEmpApprover.Status == "Approved")
                                    {
                                        this.txtStatus.Text = "A";
                                        this.txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                                    }
                                    else if (lstEmpApprover.Status == "Rejected")
                                    {
                                        this.txtStatus.Text = "R";
                                        this.txtStatus.BackgroundColor = Color.FromHex("#F96094");
                                    }
                                    else if (lstEmpApprover.Status == "Pending")
                                    {
                                        this.txtStatus.Text = "P";
                                        this.txtStatus.BackgroundColor = Color.FromHex("#FFBD71");
                                    }
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                            else
                            {
                                // Here any status other than "Approved" shows the rejected badge.
                                if (par_request.Status == "Approved")
                                {
                                    this.txtStatus.Text = "A";
                                    this.txtStatus.BackgroundColor = Color.FromHex("#35E4AE");
                                }
                                else
                                {
                                    this.txtStatus.Text = "R";
                                    this.txtStatus.BackgroundColor = Color.FromHex("#F96094");
                                }
                                status.IsVisible = true;
                                txtApprover.Text = par_request.Status + " by " + par_request.Approver;
                                stkApprover.IsVisible = true;
                                Approver.Text = par_request.Approver;

                                if (par_request.ApproveReason != null)
                                {
                                    this.txtRemark.Text = par_request.ApproveReason.Replace("\n", " ");
                                }
                            }
                            
                            // When the server says no action is allowed, the form is disabled and
                            // both buttons are hidden.
                            if (par_request.showButton == false)
                            {
                                stkMain.IsEnabled = false;
                                this.ApproveBtn.IsVisible = false;
                                this.RejectBtn.IsVisible = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.ApproveBtn.IsEnabled = false;
                        this.RejectBtn.IsEnabled = false;
                        await DisplayAlert("Error", ex.Message, "OK");
                    }
                });

            }
            catch (Exception ex) { }
        }

        #endregion constructor

        /// <summary>
        /// Shared by both buttons, and decides by button text. "Approve" sends status 1 and any
        /// other text sends 2.
        /// </summary>
        private async void Btn_Clicked(object sender, EventArgs e)
        {
            try
            {
                Button b = sender as Button;
                ClaimRequest att = new ClaimRequest();
                // LeaderRemark goes into ApproveReason and txtRemark into ApproverRemark before
                // the view model receives the request.
                par_request.ApproveReason = this.LeaderRemark.Text;
                par_request.ApproverRemark = this.txtRemark.Text;
                claimApproveViewModel.AttendanceRequestSelected = par_request;
                // The label id and name come from selectedLabel, which start empty when no label
                // was picked.
                claimApproveViewModel.AttendanceRequestSelected.LabelIDval = selectedLabel.LabelId;
                claimApproveViewModel.AttendanceRequestSelected.LabelName = selectedLabel.LabelName;
                if (b.Text == "Approve")
                {
                    claimApproveViewModel.ApproveStatus = 1;
                }
                else
                {
                    claimApproveViewModel.ApproveStatus = 2;
                }
                await claimApproveViewModel.ExecuteApproveButtonClick();
                // The page is popped only when the view model reports SaveStatus "1"; otherwise it
                // stays open for another try.
                if (claimApproveViewModel.SaveStatus == "1")
                {
                    await Shell.Current.Navigation.PopAsync(true);
                }
            }
            catch (Exception ex)
            {
                // Hides any loading dialog left showing when the save throws.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }

        private async void btnReviewOt_Clicked(object sender, EventArgs e)
        {
            // The page element stays disabled until PushAsync completes, so a second tap cannot
            // push another selection page meanwhile.
            attendanceApproveDetailPage.IsEnabled = false;
            await this.Navigation.PushAsync(new frmClaimSelect(par_request.val));
            attendanceApproveDetailPage.IsEnabled = true;
        }

        private void ClaimLabelTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            this.LabelPopup.IsOpen = true;
        }

        private void ShowLabelPopup(object sender, FocusEventArgs e)
        {
            this.LabelPopup.IsOpen = true;
        }

        private async void SearchBar_LabelTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            // Whitespace-only input searches with an empty filter, which GetTaskLabels trims
            // before sending.
            if (string.IsNullOrWhiteSpace(text))
            {
                text = string.Empty;
            }
            LabelName = text;
            // Resets paging so the next fetch, which pre-increments, asks for page 1.
            currentRowLabel = 0;

            try
            {
                // Swaps in a new token source and cancels the old one. A previous keystroke's
                // delay then ends cancelled, its continuation never runs, and the await throws
                // into the catch below.
                Interlocked.Exchange(ref throttleCts, new CancellationTokenSource()).Cancel();

                // A fetch runs only after 1.5 seconds with no further typing; typing "a" then "b"
                // within that time fetches once, with "ab". The continuation runs on the UI
                // context captured here, so GetTaskLabels can touch controls.
                await Task.Delay(TimeSpan.FromMilliseconds(1500), throttleCts.Token)
                    .ContinueWith(async (task) =>
                    {
                        await GetTaskLabels();
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.OnlyOnRanToCompletion,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
                // Do nothing; the task was cancelled.
            }
        }
        /// <summary>
        /// Loads one page of labels of the request's type and adds it to LabelCollection.
        /// </summary>
        public async Task GetTaskLabels()
        {
            // A call made while another is loading returns at once rather than waiting, so that
            // page is not requested.
            if (IsLabelBusy)
            {
                return;
            }
            IsLabelBusy = true;
            try
            {
                this.TelerikLabelList.IsEnabled = false;
                _IsLoadOnDemandLabel = false;
                LabelBusyIndicator.IsBusy = true;
                Dictionary<string, string> dataSendMobileLog = new Dictionary<string, string>();
                dataSendMobileLog.Add("currentMenu", "Label");

                // The page number is pre-incremented, so after a reset to 0 the first call asks
                // for page 1 and the next asks for page 2, ten items each.
                var parameter = new JObject()
                {
                    { "pageNumber", ++currentRowLabel },
                    { "pageSize", 10 },
                    { "Filter", LabelName.Trim() }
                };
                // The label type sent follows _isLeaveFromOt: 1 for OT, 0 for leave.
                if (_isLeaveFromOt)
                {
                    parameter.Add("LabelType", 1); //OT
                }
                else
                {
                    parameter.Add("LabelType", 0); //Leave
                }
                    
                string priceList = await HttpGlobalFunction.HttpPostSharedApi("api", "Label", "GetLabelsByType", parameter, true);
                var priceListJson = JObject.Parse(priceList);
                if (priceListJson["data"] != null)
                {
                    LabelList = JsonConvert.DeserializeObject<List<LabelModel>>(priceListJson["data"].ToString());
                    // An empty page turns load-on-demand off and returns before the clear below.
                    // If page 1 comes back empty, the previous results are cleared; the finally
                    // block still re-enables the list.
                    if (LabelList.Count == 0)
                    {
                        _IsLoadOnDemandLabel = false;
                        if (currentRowLabel == 1)
                        {
                            LabelCollection.Clear();
                        }
                        return;
                    }
                    else
                    {
                        _IsLoadOnDemandLabel = true;
                    }

                    // Page 1 replaces the previous results; later pages are appended after them.
                    if (currentRowLabel == 1)
                    {
                        LabelCollection.Clear();
                    }
                    LabelCollection.AddRange(LabelList);
                    // The source is reassigned on each load, and the collection is the same one
                    // each time.
                    this.TelerikLabelList.ItemsSource = LabelCollection;
                }
            }
            catch
            {
                // On failure, paging resets to 0 so the next fetch starts again from page 1.
                TelerikLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;
                currentRowLabel = 0;
            }
            finally
            {
                // Runs on every exit, including the early return for an empty page, so the list
                // and indicator never stay locked and IsLabelBusy is always released.
                TelerikLabelList.IsEnabled = true;
                LabelBusyIndicator.IsBusy = false;
                IsLabelBusy = false;
            }
        }

        /// <summary>
        /// Closes the popup before showing the tapped label; an item that is not a LabelModel
        /// reaches ShowLabel as null.
        /// </summary>
        private void LabelListView_ItemTapped(object sender, Telerik.XamarinForms.DataControls.ListView.ItemTapEventArgs e)
        {
            LabelModel item = e.Item as LabelModel;
            CloseLocationPopup();

            ShowLabel(item);
        }
        void CloseLocationPopup()
        {
            LabelPopup.IsOpen = false;
        }
    }
}
