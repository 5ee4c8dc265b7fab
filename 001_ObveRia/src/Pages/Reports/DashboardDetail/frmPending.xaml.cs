/*
 * Shows a list of pending entries loaded by PendingListViewModel, with an empty-state view when
 * there are none. When the page appears, it tidies the navigation stack and calls Main. Main shows
 * a loading dialog, empties the list, passes CustomDate to the view model, awaits InitializeAsync,
 * then binds the results or shows the empty state. The first constructor also wires a floating
 * menu that opens the related report pages, passing on the same status1 and dashboard1 values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ObveRia.Helpers;
using ObveRia.ViewModels.PendingListViewModel;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Resources;
using System.Reflection;

namespace ObveRia.Pages.Reports.DashboardDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmPending : ContentPage
    {
        private JObject att_json;
        public string status1 = "";
        /// <summary>
        /// JToken converts implicitly from a string, so this field starts as a string value rather
        /// than null.
        /// </summary>
        public JToken dashboard1 = "";
        public PendingListViewModel PMViewModel;
        public ObservableCollection<PendingListModel> PM = new ObservableCollection<PendingListModel>();
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Reads strings from the AppResources resource set in the assembly that contains
        /// TranslateExtension; Main uses it for the loading text.
        /// </summary>
        readonly dynamic resmgr = new ResourceManager("ObveRia.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Read once, when the page is built, so Main looks up text in the culture that was current
        /// at that moment.
        /// </summary>
        private dynamic ci = CrossMultilingual.Current.CurrentCultureInfo;
        private string LoadingMessage = string.Empty;
        /// <summary>
        /// Stays null when the page is built with the two-argument constructor.
        /// </summary>
        private string CustomDate;

        public frmPending(string status, JToken dashboard)
        {
            InitializeComponent();
            status1 = status;
            dashboard1 = dashboard;
            BindingContext = PMViewModel = new PendingListViewModel();
          
            //--- MENU ---//
            MenuButton5.ExtraCommand = new Command(async () =>
            {
                // Dims Cover5 to 0.2 while the menu is open and restores full opacity when it
                // closes.
                if (MenuButton5.isRevealed)
                {
                    Cover5.Opacity = 0.2;
                }
                else
                {
                    Cover5.Opacity = 1;
                }
            });
            // Each menu item first collapses the menu and resets Cover5, then pushes its page with
            // the same status and dashboard values.
            MenuNewAttendance5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmAttendance(status1, dashboard1));
            });
            MenuNewAbsent5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmAbsent(status1, dashboard1));
            });
            MenuNewApprove5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmLeave(status1, dashboard1));
            });
            MenuNewLate5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmLate(status1, dashboard1));
            });
            MenuNewOff5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmOffDay(status1, dashboard1));
            });
            MenuNewOverTime5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmOverTime(status1, dashboard1));
            });
            MenuNewEarly5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmEarlyout(status1, dashboard1));
            });
            MenuNewPending5.OnClickCommand = new Command(async () =>
            {
                MenuButton5.Collapse();
                Cover5.Opacity = 1;
                await Navigation.PushAsync(new frmPending(status1, dashboard1));
            });
            //--- END MENU ---//
        }

        /// <summary>
        /// Used for a date-filtered view: the menu is hidden and no menu commands are wired, and
        /// the date is handed to the view model in Main.
        /// </summary>
        public frmPending(string status, JToken dashboard, string selecteddate)
        {
            InitializeComponent();
            status1 = status;
            dashboard1 = dashboard;
            MenuButton5.IsVisible = false;
            CustomDate = selecteddate;
            BindingContext = PMViewModel = new PendingListViewModel();
        }

        public void ResetNavigationStack()
        {
            // The stack is read and changed on the main thread, after a 500 ms wait.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(500);
                var page1 = Navigation.NavigationStack[0];
                // ElementAtOrDefault returns null when the stack holds one page, and null fails
                // every type test below, so a lone DashboardPage is left untouched.
                var page2 = Navigation.NavigationStack.ElementAtOrDefault(1);
                ContentPage HomePage = new Dashboard.DashboardPage();
                try
                {
                    if (page1 is Dashboard.DashboardPage && page2 is Dashboard.DashboardPage)
                        Navigation.RemovePage(Navigation.NavigationStack[1]);
                    else if (page1 is Dashboard.DashboardPage)
                    {
                        // Example: with the stack [DashboardPage, frmLeave, frmPending], the page
                        // at index 1 is frmLeave, so it is removed, leaving [DashboardPage,
                        // frmPending].
                        if (page2 is frmPending || page2 is frmAttendance || page2 is frmAbsent || page2 is frmLeave || page2 is frmLate || page2 is frmOffDay || page2 is frmOverTime)
                            Navigation.RemovePage(Navigation.NavigationStack[1]);
                    }
                    else
                    {
                        // When the root is not a DashboardPage, a new one is inserted beneath it,
                        // so the stack always ends with a dashboard at the bottom.
                        Navigation.InsertPageBefore(HomePage, Navigation.NavigationStack[0]);
                    }
                    // If any step above throws, the empty catch swallows the exception and this
                    // call is skipped.
                    Main();
                }
                catch (Exception ex) { }
            });
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            ResetNavigationStack();
            Main();
        }

        public void Main()
        {
            try
            {
                LoadingMessage = (string)resmgr.GetString("Loading", ci);
                UserDialogs.Instance.ShowLoading(LoadingMessage, MaskType.Black);
                // Both values come from the constructor; if either is null, no load is attempted
                // and the empty state is shown at once.
                if (status1 != null && dashboard1 != null)
                {
                    // Main can run several times, and Dictionary.Add throws on a duplicate key, so
                    // the dictionary is cleared first.
                    headers.Clear();
                    headers.Add("currentMenu", "Dashboard Tab");

                    if (Device.RuntimePlatform == Device.iOS)
                        Icon = "list.png";

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // The list is unbound before the view model's collection is emptied
                            // and refilled.
                            ListPending.ItemsSource = null;
                            PMViewModel.PendingListModel.Clear();
                            // Set before InitializeAsync so the load can use the selected date.
                            PMViewModel.CustomDate = CustomDate;
                            await PMViewModel.InitializeAsync();
                            PM = PMViewModel.PendingListModel;
                            // An empty result shows the icon and both labels and hides the
                            // separators; otherwise the collection becomes the list's source.
                            if (PM.Count() == 0)
                            {
                                lblPending.IsVisible = true;
                                Nodataicon.IsVisible = true;
                                ListPending.SeparatorColor = Color.Transparent;
                                lblPendinginfo.IsVisible = true;
                            }
                            else
                                ListPending.ItemsSource = PM;
                        }
                        catch (Exception ex)
                        {

                        }
                        // Sits outside the try, so the loading dialog is dismissed even when
                        // InitializeAsync throws.
                        UserDialogs.Instance.HideLoading();
                    });
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    lblPending.IsVisible = true;
                    Nodataicon.IsVisible = true;
                    ListPending.SeparatorColor = Color.Transparent;
                    lblPendinginfo.IsVisible = true;
                }
            }
            catch (Exception ex)
            {

            }
        }
    }
}
