/*
 * Code-behind for a claim approval list page: it shows the view model's load-on-demand collection
 * in a Telerik RadListView and reloads it whenever the status segment or the month picker changes.
 * The view model is built with this page and holds the query state (status, post body, headers,
 * selected request, approve status) that each handler fills in before running one of its commands.
 * Rows can be approved or rejected one at a time with swipe gestures, opened in a detail page by a
 * tap, or, in hold mode, bulk-selected and approved together. OnAppearing puts the page back in
 * single-tap mode with the selection bar hidden on every visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Common;

using ObveRia.Models.Local;
using ObveRia.ViewModels.ClaimApproveViewModel;
using ObveRia.Views;

using Acr.UserDialogs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Plugin.Multilingual;
using XF.Material.Forms.UI.Dialogs;



namespace ObveRia.Pages.ClaimApprove
{
    [QueryProperty(nameof(DateSelect), "dateSelect")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimApprove : ContentPage
    {
        bool disableMultiClickStop;
        /// <summary>
        /// Filled from the "dateSelect" navigation query parameter; the setter percent-decodes it,
        /// so an encoded value like "a%20b" is stored as "a b".
        /// </summary>
        public string DateSelect
        {
            get { return date; }
            set
            {
                date = Uri.UnescapeDataString(value);
            }
        }
        /// <summary>
        /// Backing store for DateSelect; it starts empty so OnAppearing maps a missing query value
        /// to DateTime.MinValue.
        /// </summary>
        public string date = string.Empty;

        private string RequestTypeFilters = string.Empty;
        private string LabelTypeFilters = string.Empty;

        /// <summary>
        /// Reset to 1 by both OnAppearing and SelectionCancelTapped.
        /// </summary>
        private int FirstTime = 1;

        private DateTime StartDate;
        private DateTime EndDate;
        private ClaimApproveViewModel ClaimApproveViewModel;
        public DateTime dateselection;

        private const string ResourceId = "ObveRia.Resources.AppResources";

        /// <summary>
        /// Looks up localized strings under the resource base name above, in the assembly that
        /// contains TranslateExtension; BtnSelectionApprove reads its alert text here using the
        /// culture in ci.
        /// </summary>
        dynamic resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;

        string titleMessage = "";
        string message = "";
        public Telerik.XamarinForms.DataControls.ListView.ListViewLoadOnDemandCollection _ClaimApprove;

        private Telerik.XamarinForms.DataControls.ListView.ListViewLoadOnDemandCollection ClaimApproveSource;
        /// <summary>
        /// The list view whose SelectedItems hold the rows picked in hold mode; the cancel,
        /// select-all and bulk-approve handlers all read it, and OnAppearing clears it to null.
        /// </summary>
        private RadListView ClaimSelectedItems;
        private ClaimRequest ClaimSelectedItems_FirstTime;
        private bool isSelectionCancel;
        private bool AfterCancel;
        private bool AfterSwipe;

        public frmClaimApprove()
        {
            InitializeComponent();

            // The view model receives this page, and the same instance is both the binding context
            // and the target of every command run below.
            this.BindingContext = ClaimApproveViewModel = new ClaimApproveViewModel(this);

            // Kept as a separate reference so LoadAttendanceApprove can rebind the list to the
            // view model's collection without reading it again.
            _ClaimApprove = ClaimApproveViewModel.AttendanceApproveSource;

            Uri.UnescapeDataString(DateSelect);
            segControl.SelectedIndex = 0;

            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            // Sizes controls from the stored screen width; with a 400-unit screen the segment bar
            // gets 374 and each button 160.
            double width = App._SCREEN_WIDTH;
            double height = App._SCREEN_HEIGHT;
            segControl.WidthRequest = width - 26;
            BtnApprove.WidthRequest = width / 2.5;
            BtnReject.WidthRequest = width / 2.5;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Convert.ToDateTime parses with the current culture and throws on text it cannot
            // read, so only an empty value falls back to MinValue.
            dateselection = string.IsNullOrEmpty(DateSelect) ? DateTime.MinValue : Convert.ToDateTime(DateSelect);

            LoadAttendanceApprove();

            // Clears any hold-mode selection left from the last visit, so the page always reopens
            // in single-tap mode with the bulk bar hidden.
            ClaimSelectedItems = null;
            ClaimSelectedItems_FirstTime = null;
            FirstTime = 1;
            isSelectionCancel = false;

            StkAttendanceSelection.IsVisible = false;
            segContainer.IsVisible = true;
            lblAttendanceRequestCount.Text = "0 item selected";
            StkApproveAndRejectButton.IsVisible = false;

            ListViewClaimApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
            ListViewClaimApprove.SelectionGesture = SelectionGesture.Tap;
        }

        void LoadAttendanceApprove()
        {
            // Runs on the UI thread because the list's ItemsSource is assigned here; getSource
            // runs first so the assignment follows it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                getSource();
                ListViewClaimApprove.ItemsSource = _ClaimApprove; //--Load
            });
        }


        /// <summary>
        /// The event args must be TappedEventArgs whose Parameter is the row's ClaimRequest; any
        /// other shape throws an InvalidCastException here.
        /// </summary>
        void SaveApproveEvent(object sender, EventArgs e)
        {
            ClaimRequest GotTappedItem = ((ClaimRequest)((TappedEventArgs)e).Parameter);
            // The remark is cleared before the request is handed to the view model, so the swipe
            // action sends no remark left on the item.
            GotTappedItem.ApproverRemark = string.Empty;
            ClaimApproveViewModel.AttendanceRequestSelected = GotTappedItem;
            // Status 1 marks an approval; RejectEvent follows the same steps with status 2.
            ClaimApproveViewModel.ApproveStatus = 1;
            AfterSwipe = true;
            ClaimApproveViewModel.LoadItemsCommandApproveButtonClick.Execute(null);
        }

        void RejectEvent(object sender, EventArgs e)
        {
            ClaimRequest GotTappedItem = ((ClaimRequest)((TappedEventArgs)e).Parameter);
            GotTappedItem.ApproverRemark = string.Empty;
            ClaimApproveViewModel.AttendanceRequestSelected = GotTappedItem;
            // Same flow as SaveApproveEvent, but status 2 marks the request as rejected.
            ClaimApproveViewModel.ApproveStatus = 2;
            AfterSwipe = true;
            ClaimApproveViewModel.LoadItemsCommandApproveButtonClick.Execute(null);
        }
        private async void AttendanceRequestListItemTabbed(object sender, ItemTapEventArgs e)
        {
            // Taps open details only in Tap gesture mode; in Hold mode a tap is part of
            // multi-selection and is ignored here.
            if (ListViewClaimApprove.SelectionGesture == SelectionGesture.Tap)
            {
                try
                {
                    var clickedItem = (ClaimRequest)e.Item;
                    if (clickedItem != null)
                    {
                        bool isSelectedLeave = false;
                        // Only a RequestType of 0 sets the detail page's second argument to true;
                        // every other type passes false.
                        if (clickedItem.RequestType == 0)
                        {
                            isSelectedLeave = true;
                        }
                        // Any failure, including a bad cast of the tapped item or a navigation
                        // error, is swallowed by the empty catch below.
                        await Navigation.PushAsync(new ClaimApproveDetailPage(clickedItem, isSelectedLeave));

                    }
                }
                catch (Exception)
                {
                }
            }
        }

        void CustomDatePickerView_CustomDateChangeEvent(object senderdate, DateChangedEventArgs e)
        {
            // The picked date is kept in dateselection and also used to build the month range sent
            // with the next load.
            dateselection = ((DatePicker)senderdate).Date;

            JObject postData = new JObject();
            DateTime intValue = ((DatePicker)senderdate).Date;
            // Picking any day sets the range to the whole month: the first day, and the first day
            // of the next month less one day, so day 15 of a 30-day month gives day 1 to day 30.
            var newdate = new DateTime(intValue.Year, intValue.Month, 1);
            DateTime enddate = newdate.AddMonths(1).AddDays(-1);

            try
            {
                postData.Add("FromDate", newdate);
                postData.Add("ToDate", enddate);
                // Cur_Row and limitRow are sent as 1 and 15 on every date change.
                postData.Add("Cur_Row", 1);
                postData.Add("limitRow", 15);

                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("currentMenu", "Claim Approve");

                ClaimApproveViewModel.PostDataObject = postData;
                ClaimApproveViewModel.Headers = headers;
                // The post body, headers and this flag are all stored on the view model before
                // LoadItemsCommand runs, so the command reads them for this load.
                ClaimApproveViewModel.IsFirstTimeFunction = false;
                ClaimApproveViewModel.LoadItemsCommand.Execute(null); //--Load

            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Each segment index highlights one indicator box in the fixed accent colour, resets the
        /// other three to the theme's SecondaryBackgroundColor, sets SegStatus and reloads; indexes
        /// 0 to 3 set Pending, Approved, Rejected and All.
        /// </summary>
        private void OnClickSegmentedControl(object sender, ValueChangedEventArgs<int> e)
        {
            try
            {
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        // A missing SecondaryBackgroundColor resource throws here, and the catch
                        // below then skips the reload.
                        boxPending.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxApproved.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxRejected.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                        var test = _ClaimApprove;
                        ClaimApproveViewModel.SegStatus = "Pending";

                        ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 1:
                        boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxRejected.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        ClaimApproveViewModel.SegStatus = "Approved";

                        ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 2:
                        boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxPending.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        ClaimApproveViewModel.SegStatus = "Rejected";

                        ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 3:
                        boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxPending.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxApproved.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        ClaimApproveViewModel.SegStatus = "All";

                        ClaimApproveViewModel.LoadItemsCommand.Execute(null);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Leaves hold mode only when it is active: clears the selection, restores single-tap mode,
        /// hides the bulk bar and shows the segments again.
        /// </summary>
        void SelectionCancelTapped(object sender, EventArgs e)
        {
            if (ListViewClaimApprove.SelectionGesture == SelectionGesture.Hold)
            {
                ImgSelectAll.Source = "SelectionAllGray.png";
                // Makes the next select-all leave the count label alone once; SelectionAllTapped
                // resets this flag.
                AfterCancel = true;
                // isSelectionCancel is true only while the selection is cleared and the mode is
                // reset, and false again before the method returns.
                isSelectionCancel = true;
                ClaimSelectedItems.SelectedItems.Clear();
                lblAttendanceRequestCount.Text = ClaimSelectedItems.SelectedItems.Count().ToString() + " item selected";
                ListViewClaimApprove.SelectionGesture = SelectionGesture.Tap;
                StkAttendanceSelection.IsVisible = false;
                segContainer.IsVisible = true;
                StkApproveAndRejectButton.IsVisible = false;
                ListViewClaimApprove.SelectionMode = Telerik.XamarinForms.DataControls.ListView.SelectionMode.Single;
                isSelectionCancel = false;
                FirstTime = 1;
            }
        }
        /// <summary>
        /// Works as a toggle in hold mode: if every row is already selected it clears the
        /// selection, otherwise it selects every row of ClaimApproveSource.
        /// </summary>
        void SelectionAllTapped(object sender, EventArgs e)
        {
            if (ClaimApproveSource.Count() == ClaimSelectedItems.SelectedItems.Count() && ListViewClaimApprove.SelectionGesture == SelectionGesture.Hold)
            {
                ClaimSelectedItems.SelectedItems.Clear();
                ImgSelectAll.Source = "SelectionAllGray.png";
                // A count of 0 or 1 uses the singular label and any other count the plural, so 15
                // rows show "15 items selected".
                if (ClaimSelectedItems.SelectedItems.Count().ToString() == "0" || ClaimSelectedItems.SelectedItems.Count().ToString() == "1")
                {
                    lblAttendanceRequestCount.Text = ClaimSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
                else
                {
                    lblAttendanceRequestCount.Text = ClaimSelectedItems.SelectedItems.Count().ToString() + " items selected";
                }
            }
            else if (ClaimApproveSource.Count() > 0 && ListViewClaimApprove.SelectionGesture == SelectionGesture.Hold)
            {
                // Clearing first keeps the selection from holding duplicates when some rows were
                // already picked.
                ClaimSelectedItems.SelectedItems.Clear();
                foreach (object item in ClaimApproveSource)
                {
                    ClaimSelectedItems.SelectedItems.Add(item);
                }
                // Right after a cancel the count label is not updated on this pass; the icon still
                // turns blue and the flag is cleared.
                if (AfterCancel == false)
                {
                    if (ClaimSelectedItems.SelectedItems.Count().ToString() == "0" || ClaimSelectedItems.SelectedItems.Count().ToString() == "1")
                    {
                        lblAttendanceRequestCount.Text = ClaimSelectedItems.SelectedItems.Count().ToString() + " item selected";
                    }
                    else
                    {
                        lblAttendanceRequestCount.Text = ClaimSelectedItems.SelectedItems.Count().ToString() + " items selected";
                    }
                }
                AfterCancel = false;
                ImgSelectAll.Source = "SelectionAllBlue.png";
            }
        }

        async void BtnSelectionApprove(object sender, EventArgs e)
        {
            try
            {
                // With items selected, the whole list view is handed to the view model, which runs
                // the bulk command with status 1 (approve).
                if (ClaimSelectedItems.SelectedItems.Count() > 0)
                {
                    ClaimApproveViewModel.ApproveStatus = 1;      //--> ApproveStatusSelect var: 1=approve 2=reject

                    ClaimApproveViewModel.ClaimSelectedItems = ClaimSelectedItems;
                    ClaimApproveViewModel.SelectionAttendanceApproveCommand.Execute(null);
                }
                else
                {
                    message = resmgr.GetString("SelectItem", ci);
                    titleMessage = resmgr.GetString("ClaimApprove", ci);
                    // The warning uses a different dialog library per platform flag: Acr
                    // UserDialogs for the iOS flag, a Material dialog for the other flag or an iOS
                    // runtime, and the page's own DisplayAlert otherwise.
                    if (App._IsSupportXF_Ios)
                    {
                        await UserDialogs.Instance.AlertAsync(message, titleMessage, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {
                        await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", App.alertDialogWarningConfig);
                    }
                    else
                    {
                        await DisplayAlert(titleMessage, message, "OK");
                    }
                }

                // On Android the selection is cleared after both branches, whether or not the bulk
                // command ran, and the label goes back to "0 item selected".
                if (Device.RuntimePlatform == Device.Android)
                {
                    ClaimSelectedItems.SelectedItems.Clear();
                    lblAttendanceRequestCount.Text = ClaimSelectedItems.SelectedItems.Count().ToString() + " item selected";
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
