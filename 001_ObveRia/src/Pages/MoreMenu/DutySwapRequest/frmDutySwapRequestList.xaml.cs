/*
 * Code-behind for a page that lists duty swap requests. The constructor creates the view model,
 * selects the first segment and adds a floating button that opens a blank detail page. Each
 * appearance refreshes the notification badge and reloads the list with the current filter.
 * Choosing a status segment, choosing a date filter in the popup, and pulling to refresh all go
 * through ResetDutySwapRequest. That method clears the list and sets the view model's currentRow
 * back to 0. Load-on-demand runs the same load command without clearing, so it depends on
 * currentRow, FilterText and ReqSegStatus still holding the values set here.
 */
using ObveRia.Behaviors;
using ObveRia.Helpers;
using ObveRia.Services.NotificationService;
using ObveRia.Util;
using ObveRia.ViewModels.DutySwapViewModel;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.ListViewInternal;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Models.Local;
using ObveRia.Models;
using Plugin.Multilingual;

namespace ObveRia.Pages.MoreMenu.DutySwapRequest
{
    public partial class frmDutySwapRequestList : ContentPage
    {
        private const string RESOURCEID = "ObveRia.Resources.AppResources";
        public DateTime dateselection;
        DutySwapViewModel DutySwapViewModel;
        /// <summary>
        /// Set while a detail page is being pushed so a second tap in that time is ignored; it is
        /// cleared on success and on exception.
        /// </summary>
        bool disableMultiClickStop;
        List<Notifications> objNotification = new List<Notifications>();
        /// <summary>
        /// Current filter key: sent to the view model as FilterText and also used as the resource
        /// key for the filter label text.
        /// </summary>
        string SelectedDate = "By This Month";
        /// <summary>
        /// Last filter that was applied. The popup callback compares against it to skip a reload
        /// when the choice has not changed.
        /// </summary>
        string selected_date = "";

        public frmDutySwapRequestList()
        {
            InitializeComponent();
            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }
            // One instance serves as both the binding context and the field the handlers use, and
            // it gets this page's Navigation.
            BindingContext = DutySwapViewModel = new DutySwapViewModel(this.Navigation);
            dateselection = System.DateTime.Now;
            // Index 0 is the Pending status in OnClickSegmentedControl.
            segControl.SelectedIndex = 0;
            var width = App._SCREEN_WIDTH;
            segControl.WidthRequest = width - 26;

            CrossFAB.Controls.FloatingMenu FM = new CrossFAB.Controls.FloatingMenu();
            FM.Margin = new Thickness(0,0,10,10);
            FM.BGColor = Color.FromHex("#1358FB");
            FM.CloseIcon = "add_new_rounted_blue.png";
            FM.HeightRequest = 50;
            FM.OpenIcon = "add_new_rounted_blue.png";
            FM.WidthRequest = 50;

            // Resets the button's icon rotation, then opens the detail page with a new, empty
            // DutySwap rather than an existing item.
            FM.ExtraCommand = new Command(async () =>
            {
                FM.rotatebacktonormal();
                await this.Navigation.PushAsync(new frmDutySwapRequestDetail(new Models.Local.DutySwap()));
            });

            AbsoluteLayout.SetLayoutFlags(FM, AbsoluteLayoutFlags.PositionProportional);
            // Proportional position (1,1) anchors the button to the bottom-right corner of the
            // layout, inset by its 10-unit margin.
            AbsoluteLayout.SetLayoutBounds(FM, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            dutyswap_request_list.Children.Add(FM);
        }
        /// <summary>
        /// Runs the language font tweak, the badge update and a full list reload on each call; any
        /// exception is swallowed so the page still shows.
        /// </summary>
        void OnAppearing(object sender, EventArgs e)
        {
            try
            {
                var numdatas = GlobalFunctions.PreferencesGetLanguage();
                if (numdatas == "Myanmar")
                {
                    title.FontSize = 15;
                }
                else if (numdatas == "English")
                {
                    title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                }

                // The badge shows the number of deserialized notifications, and it is hidden when
                // the data array is empty.
                if (App._NOTI_DATA["data"].Count() > 0)
                {
                    objNotification = JsonConvert.DeserializeObject<List<ObveRia.Models.Local.Notifications>>(App._NOTI_DATA["data"].ToString());
                    notiCount.Text = Convert.ToString(objNotification.Count);
                    notiCount.IsVisible = true;
                }
                else
                {
                    notiCount.IsVisible = false;
                }
                // SelectedDate keeps the last popup choice between appearances, so returning to
                // the page reloads with that filter, not the default.
                DutySwapViewModel.FilterText = SelectedDate;
                ResetDutySwapRequest();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads more rows on the main thread without clearing, continuing from the view model's
        /// currentRow; errors are ignored.
        /// </summary>
        void DutySwapApproveListLoadOnDemand(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    DutySwapViewModel.LoadDutySwapRequestListCommand.Execute(null);
                }
                catch (Exception)
                {

                }
            });
        }
        async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Disabled during navigation to block repeated taps, then re-enabled on both the
                // success and the exception path.
                personImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync($"employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception)
            {
                personImg.IsEnabled = true;
            }
        }
        async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                notiImg.IsEnabled = false;
                await Xamarin.Forms.Shell.Current.GoToAsync($"notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception)
            {
                notiImg.IsEnabled = true;
            }
        }

        async void ItemTappedDutySwapApprove(object sender, ItemTapEventArgs e)
        {
            try
            {
                if (disableMultiClickStop)
                {
                    return;
                }
                disableMultiClickStop = true;
                var data = (ObveRia.Models.Local.DutySwap)e.Item;
                await this.Navigation.PushAsync(new frmDutySwapRequestDetail(data));
                disableMultiClickStop = false;
            }
            catch (Exception)
            {
                disableMultiClickStop = false;
            }
        }

        void OnClickSegmentedControl(Object sender, Telerik.XamarinForms.Common.ValueChangedEventArgs<int> e)
        {
            try
            {
                // Mapping: 0 is Pending, 1 is Approved, 2 is Rejected, 3 is All. The chosen
                // indicator box turns #07A3F2 and the others turn white, then the list reloads
                // from row 0 for that status.
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        DutySwapViewModel.ReqSegStatus = "Pending";
                        ResetDutySwapRequest();
                        break;
                    case 1:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = Color.White;
                        DutySwapViewModel.ReqSegStatus = "Approved";
                        ResetDutySwapRequest();
                        break;
                    case 2:
                        boxAll.BackgroundColor = Color.White;
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");
                        DutySwapViewModel.ReqSegStatus = "Rejected";
                        ResetDutySwapRequest();
                        break;
                    case 3:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = Color.White;
                        boxApproved.BackgroundColor = Color.White;
                        boxRejected.BackgroundColor = Color.White;
                        DutySwapViewModel.ReqSegStatus = "All";
                        ResetDutySwapRequest();
                        break;

                }

            }
            catch (Exception)
            {

            }

        }
        async void DutySwapRequestFilter(object sender, EventArgs e)
        {
            // Resource manager and culture are captured here so the callback can turn the returned
            // key into localized label text.
            ResourceManager resmgr = new ResourceManager(RESOURCEID, typeof(TranslateExtension).GetTypeInfo().Assembly);
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            await PopupNavigation.Instance.PushAsync(new DutySwapFilterPopUpPage(), true);
            // The popup sends a filter key under "SelectedDate". The label is always updated, but
            // a reload happens only if the key differs from selected_date. For example, sending
            // "By This Month" twice reloads at most once.
            MessagingCenter.Subscribe<DutySwapFilterPopUpPage, string>(this, "SelectedDate", (objSender, arg) =>
            {
                SelectedDate = arg;
                dutyswaprequest_filter.Text = resmgr.GetString(arg,ci);
                if (selected_date != SelectedDate)
                {
                    DutySwapViewModel.FilterText = SelectedDate;
                    ResetDutySwapRequest();
                    selected_date = SelectedDate;
                }
            });
            // Records the filter in effect when the popup opened, so the callback reloads only
            // when a different key comes back.
            selected_date = SelectedDate;
        }
        void ResetDutySwapRequest()
        {
            // Order matters: clear the list, set the row back to 0, then load, so the command
            // fills an empty list from the first row.
            DutySwapViewModel.DutySwapRequestListSource.Clear();
            DutySwapViewModel.currentRow = 0;
            DutySwapViewModel.LoadDutySwapRequestListCommand.Execute(null);
        }
        void DutySwapRequest_Refresh(object sender, PullToRefreshRequestedEventArgs e)
        {
            ResetDutySwapRequest();
            // Stops the refresh indicator right after the load command is executed, without
            // waiting for any result.
            DutySwapRequestList.EndRefresh(false);
        }
    }
}
