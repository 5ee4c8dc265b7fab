/*
 * Shows one claim request, either fetched from the server by id or handed in by the caller, and
 * sets the form's fields and buttons from the request's status. The id constructor only stores the
 * id; the Appearing handler then posts it to the shared API, deserialises the "data" node into
 * claimRequest and fills the form. Both constructors set the start date picker and its day and
 * month labels to today. Pending requests stay editable with delete and update shown, while other
 * statuses are locked behind a localized approved or rejected message. The review button opens the
 * claim selection page with this page disabled during the push.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.ClaimRequests
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frm_ClaimRequest : ContentPage
    {
        /// <summary>
        /// Base name of the resource set that resmgr reads localized messages from.
        /// </summary>
        const string RESOURCEID = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Set only by the first constructor; when non-null the Appearing handler loads the request
        /// from the server instead of using claimRequest as given.
        /// </summary>
        string _ClaimRequestId = null;
        public bool IsLabelBusy
        {
            get
            {
                return _IsLabelBusy;
            }
            set
            {
                _IsLabelBusy = value;
            }
        }
        public bool IsLoadOnDemandLabel
        {
            get
            {
                return _IsLoadOnDemandLabel;
            }
            set
            {
                _IsLoadOnDemandLabel = value;
            }
        }
        public bool BusyIndicator
        {
            get { return _BusyIndicator; }
            set { _BusyIndicator = value; }
        }

        public int currentRowLabel
        {
            get
            {
                return _currentRowlabel;
            }
            set
            {
                _currentRowlabel = value;
            }
        }

        public string LabelName
        {
            get { return labelName; }
            set
            {
                this.labelName = value;
            }
        }

        public ObservableCollection<LabelModel> LabelCollection { get; set; }
        public List<LabelModel> LabelList { get; set; }
        /// <summary>
        /// Declared dynamic, so the GetString calls below bind at runtime; strings come from the
        /// assembly holding TranslateExtension, in the culture held by ci.
        /// </summary>
        dynamic resmgr = new ResourceManager(RESOURCEID, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        string titleMessage = "";
        string LoadingMessage = "";
        string message = "";
        private bool _IsLoadOnDemandLabel = true;
        bool _IsLabelBusy = false;
        bool _isLeaveFromOt = false;
        bool _BusyIndicator = false;
        CancellationTokenSource throttleCts = new CancellationTokenSource();

        ClaimRequest objSelectedClaimRequest = new ClaimRequest();
        JObject objLeaves = new JObject();
        int _currentRowlabel = 0;
        string labelName = "";
        /// <summary>
        /// Starts as an empty request, so unless null is passed in, the Appearing handler takes its
        /// filled-form branch even when nothing was loaded.
        /// </summary>
        ClaimRequest claimRequest = new ClaimRequest();
        LabelModel selectedLabel = new LabelModel();
        DateTime LeaveRequestDate = DateTime.Now;
        public frm_ClaimRequest(string ClaimRequestId)
        {

            InitializeComponent();
            this._ClaimRequestId = ClaimRequestId;

            var date = DateTime.Now;

            selectedDay.Text = date.Day.ToString();
            // The en-GB culture gives the English abbreviated month name whatever culture the app
            // is using.
            selectedMonth.Text = date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
            ClaimStartDate.Date = date;
        }

        /// <summary>
        /// Used when the caller already holds the request; it also seeds the end date picker and
        /// applies the leave-from-OT flag at once rather than waiting for a server load.
        /// </summary>
        public frm_ClaimRequest(ClaimRequest claimRequest, bool isLeaveFromOt)
        {

            InitializeComponent();
            this.claimRequest = claimRequest;
            this._isLeaveFromOt = isLeaveFromOt;
            LabelCollection = new ObservableCollection<LabelModel>();


            var date = DateTime.Now;

            selectedDay.Text = date.Day.ToString();
            selectedMonth.Text = date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
            ClaimStartDate.Date = date;


            ToSelectDay.Text = date.Day.ToString();
            ToSelectMonth.Text = date.ToString("MMM", CultureInfo.CreateSpecificCulture("en-GB"));
            ClaimToDate.Date = date;

            ShowLeaveFromOT(_isLeaveFromOt);

        }
        private void ContentPage_Appearing(object sender, EventArgs e)
        {

            try
            {

                // The load is queued on the UI thread so the awaited HTTP call can update controls
                // afterwards; Appearing itself returns before the response arrives.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        if (_ClaimRequestId != null)
                        {
                            // Reset before the call, so on a "false" response the lambda exits
                            // with an empty request and the form is left as it was.
                            claimRequest = new ClaimRequest();
                            JObject param = new JObject
                                {
                                    { "ClaimRequestIDval", _ClaimRequestId }
                                };

                            var leaveresult = await HttpGlobalFunction.HttpPostSharedApi("api", "ClaimApprove", "GetClaimRequestDetail", param, true);
                            if (leaveresult == "false") return; // return false is result not found

                            var jarray = JObject.Parse(leaveresult);

                            // Without a data node the empty request created above is what fills
                            // the form.
                            if (jarray["data"] != null)
                            {
                                var list = jarray["data"].ToObject<ClaimRequest>();
                                claimRequest = list;
                                // RequestType 0 switches the leave-from-OT section on; any other
                                // value switches it off.
                                if (claimRequest.RequestType == 0)
                                {
                                    ShowLeaveFromOT(true);
                                }
                                else
                                {
                                    ShowLeaveFromOT(false);
                                }


                            }

                        }

                        // The else branch is reached only when claimRequest is null, such as when
                        // null was passed to the second constructor.
                        if (claimRequest != null)
                        {
                            ReviewApproverStatusStk.IsVisible = true;
                            btnSave.IsVisible = false;

                            // The request carries a single date, so the from and to pickers both
                            // show the same day.
                            ClaimStartDate.Date = claimRequest.ClaimDate; ClaimToDate.Date = claimRequest.ClaimDate;
                            // ClaimType is used directly as the segment index.
                            SegControl.SelectedSegment = claimRequest.ClaimType;

                            ClaimValue.Text = claimRequest.ClaimValue.ToString();
                            ClaimValue.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["SecondaryTextColor"];

                            txtReason.Text = claimRequest.Reason;




                            if (!string.IsNullOrEmpty(claimRequest.LabelIDval))
                            {
                                ShowLabel(new LabelModel { LabelId = claimRequest.LabelIDval, LabelName = claimRequest.LabelName });
                            }

                            // Status is compared as an exact, case-sensitive string; a pending
                            // request keeps its inputs editable, and the return skips the
                            // lock-down below.
                            if (claimRequest.Status == "Pending")
                            {

                                btnDelete.IsVisible = true;
                                btnUpdate.IsVisible = true;
                                return;

                            }
                            else if (claimRequest.Status == "Rejected")
                            {
                                lblApprovedMessage.Text = resmgr.GetString("Rejected Message", ci);
                                lblApprovedMessage.TextColor = Color.Red;
                                lblApprovedMessage.IsVisible = true;
                            }
                            else
                            {
                                // Any status other than Pending or Rejected, unknown ones
                                // included, gets the green approved message.
                                lblApprovedMessage.Text = resmgr.GetString("Approved Message", ci);
                                lblApprovedMessage.TextColor = Color.Green;
                                lblApprovedMessage.IsVisible = true;
                            }


                            // Reached only for non-pending requests: the edit buttons are hidden
                            // and the inputs disabled so the decided claim is read-only.
                            btnDelete.IsVisible = false;
                            btnUpdate.IsVisible = false;
                            SegControl.IsEnabled = false;
                            ClaimStartDate.IsEnabled = false;
                            txtReason.IsEnabled = false;
                            LeaveFromOtCheckBoxStk.IsEnabled = false;
                            LabelStk.IsEnabled = false;
                            ValueStk.IsEnabled = false;

                        }
                        else
                        {
                            ReviewApproverStatusStk.IsVisible = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the load or from filling the form surface as an alert
                        // showing the exception message.
                        await DisplayAlert("Error", ex.Message, "OK");
                    }
                });
                // Runs right after the load is queued, not after it completes, so it sees the
                // pickers before any server data is applied; an exception here is caught below and
                // ignored.
                CalculatingDate();

            }
            catch (Exception ex)
            {

            }
        }
        private async void btnReviewOt_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The page is disabled while the selection page is pushed so repeated taps cannot
                // push it twice; PushAsync completes once the new page is shown, not when the user
                // comes back.
                claimRequestPage.IsEnabled = false;
                await Navigation.PushAsync(new frmClaimSelect(null));
                claimRequestPage.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // Re-enables the page if navigation throws, so it is not left unusable.
                claimRequestPage.IsEnabled = true;
            }
        }
    }
}
