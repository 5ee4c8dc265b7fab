/*
 * Code-behind for an attendance-approval page. Each constructor creates an
 * AttendanceApproveViewModel bound to this page, keeps its load-on-demand source, stores the
 * chosen date, builds the XAML, then sizes the segmented control and the approve and reject
 * buttons from the stored screen width. Header icon taps navigate through Shell routes and disable
 * the icon while navigation runs. Approving shows a localized confirmation and, on acceptance,
 * passes the tapped request and a status of 1 to the view model before running its approve
 * command.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http;
using Xamarin.Essentials;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using Acr.UserDialogs;
using System.Net.NetworkInformation;
using Xamarin.CommunityToolkit.Effects;
using System.Linq.Expressions;
using ObveRia.Resources;
using ObveRia.ViewModels.AttendanceApproveViewModel;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;

namespace ObveRia.Pages.AttendanceApprove
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmAttendanceApprove : ContentPage
    {
        private int CurrentPageNumber = 1;
        AttendanceApproveViewModel AttendanceApproveViewModel;

        public List<ObveRia.Models.Local.AttendanceRequest> ret_object = new List<ObveRia.Models.Local.AttendanceRequest>();
        List<ObveRia.Models.Local.AttendanceRequest> lstOriginalList = new List<ObveRia.Models.Local.AttendanceRequest>();

        public DateTime dateselection;

        string titleMessage = "";
        string message = "";
        private string loadingStatus = "";

        int CurrentSegmentedControl = 0;
        ObveRia.Models.Local.AttendanceRequest Att_Req = new ObveRia.Models.Local.AttendanceRequest();
        JObject att_req_json = new JObject();
        List<ObveRia.Models.Local.AttendanceRequest> att_req = new List<ObveRia.Models.Local.AttendanceRequest>();

        public ListViewLoadOnDemandCollection _AttendanceApprove;
        private ListViewLoadOnDemandCollection AttendanceApproveSource;
        private RadListView AttendanceSelectedItems;

        private ObveRia.Models.Local.AttendanceRequest AttendanceSelectedItems_FirstTime;
        JObject objAttendanceApprove_Detail = new JObject();

        private bool isSelectionCancel;
        private int FirstTime = 1;
        private bool AfterCancel;
        private bool AfterSwipe;

        /// <summary>
        /// Localized text for the confirmation dialog is looked up here, in the AppResources set of
        /// the assembly that holds TranslateExtension, using the culture from ci.
        /// </summary>
        dynamic resmgr = new System.Resources.ResourceManager("ObveRia.Resources.AppResources", typeof(ObveRia.Helpers.TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
        private const string ResourceId = "ObveRia.Resources.AppResources";

        private string ConfirmTitle;
        private string ConfirmMessage;
        /// <summary>
        /// No starts empty and Yes starts null; SaveApproveEvent fills both before the dialog is
        /// shown.
        /// </summary>
        private string No = string.Empty, Yes;

        bool includeResignthismonth;

        #region Constructor
        public frmAttendanceApprove(DateTime dateSelect, bool isTab)
        {
            // The view model is created and bound before InitializeComponent, so the XAML elements
            // inherit this BindingContext as soon as they are built.
            this.BindingContext = AttendanceApproveViewModel = new AttendanceApproveViewModel(this);
            _AttendanceApprove = AttendanceApproveViewModel.AttendanceApproveSource;
            dateselection = dateSelect;
            // The named controls used below (segControl, StkSeg_Underline, the buttons,
            // cmrDatePicker) exist only after this call, so the sizing code must follow it.
            InitializeComponent();

            this.segControl.SelectedIndex = 0;
            // When App._IsSupportXF_Ios is set, the underline stack under the segmented control is
            // hidden.
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            double ScreenWidth = App._SCREEN_WIDTH;
            double ScreenHeight = App._SCREEN_HEIGHT;

            // The control is the screen width less 26 units, so a 375-wide screen gives 349.
            segControl.WidthRequest = ScreenWidth - (9 * 2) - (4 * 2);
            // Each button gets two fifths of the screen width, so 375 gives 150 per button.
            BtnApprove.WidthRequest = ScreenWidth / 2.5;
            BtnReject.WidthRequest = ScreenWidth / 2.5;

            cmrDatePicker.DateSelecting = dateSelect;

        }

        /// <summary>
        /// Same setup as the first constructor, except the segmented control starts at index taps
        /// instead of 0.
        /// </summary>
        public frmAttendanceApprove(DateTime dateSelect, bool isTab,int taps)
        {
            this.BindingContext = AttendanceApproveViewModel = new AttendanceApproveViewModel(this);
            _AttendanceApprove = AttendanceApproveViewModel.AttendanceApproveSource;
            dateselection = dateSelect;
            InitializeComponent();
            this.segControl.SelectedIndex = taps;
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }
            double ScreenWidth = App._SCREEN_WIDTH;
            double ScreenHeight = App._SCREEN_HEIGHT;

            segControl.WidthRequest = ScreenWidth - (9 * 2) - (4 * 2);
            BtnApprove.WidthRequest = ScreenWidth / 2.5;
            BtnReject.WidthRequest = ScreenWidth / 2.5;

            cmrDatePicker.DateSelecting = dateSelect;

        }

        /// <summary>
        /// With no arguments, the page uses DateTime.Now as its selected date.
        /// </summary>
        public frmAttendanceApprove()
        {
            this.BindingContext = AttendanceApproveViewModel = new AttendanceApproveViewModel(this);
            _AttendanceApprove = AttendanceApproveViewModel.AttendanceApproveSource;
            dateselection = DateTime.Now;
            InitializeComponent();
            this.segControl.SelectedIndex = 0;
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }
            double ScreenWidth = App._SCREEN_WIDTH;
            double ScreenHeight = App._SCREEN_HEIGHT;

            segControl.WidthRequest = ScreenWidth - (9 * 2) - (4 * 2);
            BtnApprove.WidthRequest = ScreenWidth / 2.5;
            BtnReject.WidthRequest = ScreenWidth / 2.5;

            cmrDatePicker.DateSelecting = dateselection;

        }
        #endregion

        private async void AttendanceApprove_Refresh(object sender, PullToRefreshRequestedEventArgs e)
        {
        }


        #region Events
        /// <summary>
        /// The icon is disabled while GoToAsync runs so repeated taps cannot push the route twice,
        /// and the catch re-enables it so a failed navigation does not leave it dead.
        /// </summary>
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
            {
                notiImg.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same guard as the notification icon, for the "employeeinformation" route.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                personImg.IsEnabled = true;
            }
        }       

        #endregion

        #region method
       
        private void LoadAttendanceApprove()
        {
            Device.BeginInvokeOnMainThread(async () => {
            });
        }

        private async void SaveApproveEvent(object sender, EventArgs e)
        {
            ConfirmTitle = resmgr.GetString("Confirmation", ci);
            Yes = resmgr.GetString("Approve", ci);
            No = resmgr.GetString("Cancel", ci);
            ConfirmMessage = resmgr.GetString("Are you sure you want to approve this request?", ci);

            // DisplayAlert returns true only when the user taps the Yes (Approve) button; Cancel
            // or dismissal does nothing.
            if (await DisplayAlert(ConfirmTitle, ConfirmMessage, Yes, No))
            {
                // The cast needs the handler to be raised by a tap gesture whose parameter is an
                // AttendanceRequest; any other sender or parameter type throws
                // InvalidCastException here.
                ObveRia.Models.Local.AttendanceRequest item = ((ObveRia.Models.Local.AttendanceRequest)((TappedEventArgs)e).Parameter);
                AttendanceApproveViewModel.AttendanceRequestSelected = item;
                AttendanceApproveViewModel.ApproveStatus = 1;
                AfterSwipe = true;
                // The command runs with a null parameter, so the request and status reach it only
                // through the view-model properties set just above, which is why they are assigned
                // first.
                AttendanceApproveViewModel.LoadItemsCommandApproveButtonClick.Execute(null);
            }
        }

        #endregion

    }
}
