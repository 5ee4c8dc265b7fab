/*
 * Shows the user's claim requests in a list that a segmented control filters by status, and opens
 * the request form for new or existing requests. The constructor creates the view model, sizes the
 * list and selector to the screen width, and wires the floating menu. The menu's two buttons open
 * an empty form, one in leave-from-overtime mode and one in claim mode. Each time the page
 * appears, the title font is set for the chosen language and the view model reloads. A segment
 * change sets the view model's status filter and reloads again, and the header icons navigate
 * through Shell routes.
 */
using ObveRia.Models.Local;
using ObveRia.Pages.ClaimRequests;
using ObveRia.Services;
using ObveRia.ViewModels.ClaimRequestViewModel;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Input;
using Plugin.Multilingual;
using ObveRia.Util;

namespace ObveRia.Pages.Request.ClaimRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmClaimRequests : ContentPage
    {
        private const string RESOURCEID = "ObveRia.Resources.AppResources";
        private bool disableMultiClickStop = false;
        ClaimRequestViewModel _ClaimRequestViewModel;

        DateTime StartDate;
        DateTime EndDate;
        List<Notifications> objNotification = new List<Notifications>();

        const string ResourceId = "ObveRia.Resources.AppResources";

        public List<ObveRia.Models.Local.ClaimRequest> ClaimList { get; set; }

        private string RequestTypeFilters = string.Empty;
        private string LabelTypeFilters = string.Empty;

        public frmClaimRequests()
        {
            InitializeComponent();

            if (App._IsSupportXF_Ios)
            {
                StkSeg_Underline.IsVisible = false;
            }

            // Kept in a field as well as the binding context because the appearing and segment
            // handlers call its load command directly.
            BindingContext = _ClaimRequestViewModel = new ClaimRequestViewModel();
            segControl.SelectedIndex = 0;

            var ScreenWidth = App._SCREEN_WIDTH;
            claim_request_list.WidthRequest = ScreenWidth;
            // The selector takes five sixths of the screen width; for a 360-unit screen that is
            // 360 - 60 = 300.
            segControl.WidthRequest = ScreenWidth - (ScreenWidth / 6);

            RadSegmentedControl TestSegCtrl = new RadSegmentedControl
            {
                VerticalOptions = LayoutOptions.Center,
            };
            TestSegCtrl.HeightRequest = 60;

            List<string> StringTabItems = new List<string>()
            {
                "All",
                "Pending",
                "Approved",
                "Rejected"
            };
            TestSegCtrl.ItemsSource = StringTabItems;

            // Dims the page content to 20% opacity while the floating menu is revealed and
            // restores full opacity when it closes.
            MenuButton2.ExtraCommand = new Command(() =>
            {
                if (MenuButton2.isRevealed)
                {
                    cliaimCover.Opacity = 0.2;
                }
                else
                {
                    cliaimCover.Opacity = 1;
                }
            });
            //Leave from OT
            LeaveFromOtFlBtn.OnClickCommand = new Command(async () =>
            {
                // The menu is closed and the dimming undone before navigating, so the page is at
                // full opacity when the user returns.
                MenuButton2.Collapse();
                cliaimCover.Opacity = 1;
                // A null request with true opens an empty form in leave-from-overtime mode; the
                // claim button below passes false instead.
                await Navigation.PushAsync(new frm_ClaimRequest(null, true));
            });

            //Claim
            ClaimFlBtn.OnClickCommand = new Command(async () =>
            {
                MenuButton2.Collapse();
                cliaimCover.Opacity = 1;
                await Navigation.PushAsync(new frm_ClaimRequest(null, false));
            });
        }

        private void OnAppearing(object sender, EventArgs e)
        {
            try
            {
                string Lang = GlobalFunctions.PreferencesGetLanguage();
                // Only these two language values change the title size; any other value leaves the
                // current size as it is.
                if (Lang == "Myanmar")
                {
                    title.FontSize = 15;
                }
                else if (Lang == "English")
                {
                    title.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                }

                // Reloads on every appearance, using whatever status filter the view model
                // currently holds, so the list is refreshed each time the page is shown.
                _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                LoadNotification();

            }
            catch (Exception ex)
            {

            }
        }
        private async void AttendanceListItemTabbed(object sender, ItemTappedEventArgs e)
        {
            // The list is disabled while the form is pushed, so a second tap cannot open another
            // copy; it is enabled again once the push completes.
            claim_request_list.IsEnabled = false;
            var data = (ObveRia.Models.Local.ClaimRequest)e.Item;

            if (data != null)
            {
                // RequestType 0 maps to true, the same flag the leave-from-overtime button passes,
                // so the form opens in the mode matching the stored request.
                var boolVal = data.RequestType == 0 ? true : false;
                await Navigation.PushAsync(new frm_ClaimRequest(data, boolVal));
            }


            claim_request_list.IsEnabled = true;
        }

        void OnClickSegmentedControl(object sender, ValueChangedEventArgs<int> e)
        {
            try
            {
                // Index 0 selects Pending, 1 Approved, 2 Rejected and 3 All; each case highlights
                // its own box in #07A3F2, resets the other three to the theme's
                // SecondaryBackgroundColor, then reloads with the new filter.
                switch (e.NewValue)
                {
                    case 0:
                        boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxPending.BackgroundColor = Color.FromHex("#07A3F2");
                        boxApproved.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxRejected.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                        _ClaimRequestViewModel.Srgmented_status = "Pending";
                        _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 1:
                        boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxPending.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxApproved.BackgroundColor = Color.FromHex("#07A3F2");
                        boxRejected.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                        _ClaimRequestViewModel.Srgmented_status = "Approved";
                        _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 2:
                        boxAll.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxPending.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxApproved.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxRejected.BackgroundColor = Color.FromHex("#07A3F2");

                        _ClaimRequestViewModel.Srgmented_status = "Rejected";
                        _ClaimRequestViewModel.LoadItemsCommand.Execute(null);
                        break;
                    case 3:
                        boxAll.BackgroundColor = Color.FromHex("#07A3F2");
                        boxPending.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxApproved.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];
                        boxRejected.BackgroundColor = (Color)Application.Current.Resources["SecondaryBackgroundColor"];

                        _ClaimRequestViewModel.Srgmented_status = "All";

                        _ClaimRequestViewModel.LoadItemsCommand.Execute(null);

                        break;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }

        private async void Person_Navigation_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The icon is disabled during navigation to ignore repeated taps, and is enabled
                // again in the catch as well, so a failed navigation does not leave it unusable.
                personImg.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinformation");
                personImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                personImg.IsEnabled = true;
            }

        }

        private async void Noti_Tabbed(object sender, EventArgs e)
        {
            try
            {
                // Same guard as the person icon: disabled while the notification route loads, and
                // enabled again on success or failure.
                notiImg.IsEnabled = false;
                await Shell.Current.GoToAsync("notification");
                notiImg.IsEnabled = true;
            }
            catch (Exception ex)
            {
                notiImg.IsEnabled = true;
            }
        }
    }
}
