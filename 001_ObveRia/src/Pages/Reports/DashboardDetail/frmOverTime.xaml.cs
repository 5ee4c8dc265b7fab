/*
 * Shows a list of overtime entries. Each time the page appears, it may first trim the navigation
 * stack, then loads entries through OverTimeListViewModel and either binds them to the list with a
 * total-duration label or shows an empty-state view. The status and dashboard token passed in are
 * kept and forwarded unchanged to every report page opened from the floating menu. The date-taking
 * constructor hides that menu and hands the date to the view model for loading.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Helpers;
using ObveRia.ViewModels.OverTimeListViewModel;
using Acr.UserDialogs;
using System;
using Plugin.Multilingual;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Newtonsoft.Json.Linq;
using ObveRia.Models.Local;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmOverTime : ContentPage
    {
        const string ResourceId = "ObveRia.Resources.AppResources";
        string CustomDate;
        JObject att_json;
        public OverTimeListViewModel OMViewModel;
        public string status1 = "";
        public JToken dashboard1 = "";
        public ObservableCollection<OverTimeModel> OM = new ObservableCollection<OverTimeModel>();
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Reads localized strings from the resource set named by ResourceId, in the assembly that
        /// holds TranslateExtension; Main takes the "Loading" text from it using culture ci.
        /// </summary>
        readonly ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
        /// <summary>
        /// Read once when the page is created, and Main uses this captured culture every time it
        /// runs.
        /// </summary>
        readonly CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        string LoadingMessage = string.Empty;
        public frmOverTime(string status, JToken dashboard)
        {
            InitializeComponent();
            status1 = status;
            dashboard1 = dashboard;
            this.BindingContext = OMViewModel = new OverTimeListViewModel();

            // Dims Cover5 to 0.2 while the menu is revealed and puts it back to full opacity
            // otherwise.
            MenuButton5.ExtraCommand = new Command(async () =>
            {
                if (MenuButton5.isRevealed)
                {
                    Cover5.Opacity = 0.2;
                }
                else
                {
                    Cover5.Opacity = 1;
                }
            });
            // Each menu item below collapses the menu with argument 200 and resets the cover
            // opacity before pushing its report page with the same status and dashboard, so the
            // cover is not left dimmed when the user comes back.
            MenuNewAttendance5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
            });
            MenuNewAbsent5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
            });
            MenuNewApprove5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmLeave(status1, dashboard1));
            });
            MenuNewLate5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmLate(status1, dashboard1));
            });
            MenuNewOff5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
            });
            MenuNewOverTime5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                // Pushes a new instance of this same page onto the stack.
                await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
            });

            MenuNewEarly5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
            });
            MenuNewPending5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse(200);
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmPending(status1, dashboard1));
            });



        }

        /// <summary>
        /// Used for one chosen date. The floating menu is hidden and none of its commands are
        /// wired, and the date is stored for Main to pass to the view model. The other constructor
        /// leaves CustomDate null.
        /// </summary>
        public frmOverTime(string status,JToken dashboard,string selecteddate)
        {
            InitializeComponent();
            status1 = status;
            dashboard1 = dashboard;

            MenuButton5.IsVisible = false;
            CustomDate = selecteddate;
            this.BindingContext = OMViewModel = new OverTimeListViewModel();
        }

        /// <summary>
        /// Acts only when the global pendingrequest flag is set: it removes every page above the
        /// root at index 0, then clears the flag so the trim happens once per request. Any error is
        /// caught and ignored.
        /// </summary>
        public  void ResetNavigationStack()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (Constants.myglobal.pendingrequest)
                    {
                        // Copied to a list first so that removing pages does not change the
                        // collection being looped over; with three pages, indexes 1 and 2 are
                        // removed.
                        List<Page> pageList = Navigation.NavigationStack.ToList();
                        for (int i = 1; i < pageList.Count; i++)
                            Navigation.RemovePage(pageList[i]);


                        Constants.myglobal.pendingrequest = false;


                    }
                }
                catch (Exception)
                {

                }

            });
        }

        /// <summary>
        /// Runs on every appearance, so the data reloads each time the page is shown, including on
        /// return from a page pushed from the menu.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            ResetNavigationStack();
            Main();
        }

        public void Main()
        {
            try
            {
                LoadingMessage = resmgr.GetString("Loading", ci);

                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
                if (status1 != null && dashboard1 != null)
                {
                    // Cleared before adding so that repeated Main calls keep a single entry.
                    headers.Clear();
                    headers.Add("currentMenu", "Dashboard Tab");

                    if (Device.RuntimePlatform == "iOS")
                    {
                        Icon = "list.png";
                    }
                    // Exceptions inside are caught, and HideLoading sits after the try block, so
                    // the overlay shown above is hidden whether or not loading fails.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // Both the list source and the view model collection are emptied
                            // before reloading, so entries from an earlier appearance are not
                            // shown twice.
                            ListEarlyout.ItemsSource = null;
                            OMViewModel.OverTimeListModel.Clear();


                            OMViewModel.CustomDate = CustomDate;
                            await OMViewModel.InitializeAsync();
                            // OM now refers to the view model's own collection. A count of zero,
                            // such as no overtime for the date, shows the empty-state labels and
                            // hides the duration row.
                            OM = OMViewModel.OverTimeListModel;

                            if (OM.Count() == 0)
                            {
                                lblearlyout.IsVisible = true;
                                Nodataicon.IsVisible = true;
                                ListEarlyout.SeparatorColor = Color.Transparent;
                                lblearlyoutinfo.IsVisible = true;
                                stkOvertimeDuration.IsVisible = false;
                            }
                            else
                            {
                                 stkOvertimeDuration.IsVisible = true;
                                ListEarlyout.ItemsSource = OM;
                                lblTotalDuration.Text = OMViewModel.StrTotalOvertimeDuration;
                            }


                        }
                        catch (Exception)
                        {
                        }
                        UserDialogs.Instance.HideLoading();
                    });
                }
                else
                {
                    // With no status or dashboard, the overlay is hidden at once and only the
                    // empty state is shown, without calling the view model.
                    UserDialogs.Instance.HideLoading();
                    lblearlyout.IsVisible = true;
                    Nodataicon.IsVisible = true;
                    ListEarlyout.SeparatorColor = Color.Transparent;
                    lblearlyoutinfo.IsVisible = true;
                }

            }
            catch (Exception)
            {
            }
        }

    }
}
