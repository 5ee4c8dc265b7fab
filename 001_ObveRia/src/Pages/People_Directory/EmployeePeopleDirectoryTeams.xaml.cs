/*
 * Shows an employee's teams as a paged, checkable list, and saves the checked teams back through
 * the shared HTTP API. The id constructor makes a view model the binding context, sets its row
 * counter to zero and queues LoadTeams on the main thread. Each LoadTeams call moves the counter
 * on and requests ten rows. Load-on-demand keeps fetching while the last page had rows, and
 * pull-to-refresh starts again from the first page. The loaded collection is shared through
 * App.PeopleDirectoryTeams, which UpdateTeams reads to post the checked team IDs, show the result
 * and close the modal.
 */
using ObveRia.Util;
using ObveRia.Extensions;
using ObveRia.ViewModels.PeopleDirectoryViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.People_Directory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeePeopleDirectoryTeams : ContentView
    {
        private bool busyIndicator;
        /// <summary>
        /// Holds the most recently parsed response and is overwritten by both LoadTeams and
        /// UpdateTeams.
        /// </summary>
        private JObject dir_req_json;
        private PeopleDirectoryViewModel PeopleDirectoryViewModel;

        public bool BusyIndicator
        {
            get { return busyIndicator; }
            set
            {
                busyIndicator = value;
                OnPropertyChanged(nameof(BusyIndicator));
            }
        }

        /// <summary>
        /// The shown loading and tapping code fills PeopleDirectoryViewModel.Teams, which is the
        /// binding context, rather than this property.
        /// </summary>
        public ObservableCollection<Models.Local.PeopleDirectoryTeams> Teams
        {
            get { return _Teams; }
            set { _Teams = value; OnPropertyChanged(nameof(Teams)); }

        }
        public ObservableCollection<Models.Local.PeopleDirectoryTeams> _Teams = new ObservableCollection<Models.Local.PeopleDirectoryTeams>();
        string EmpID = string.Empty;
        string selectedTeamsID = string.Empty;


        private const string ResourceId = "ObveRia.Resources.AppResources";
        /// <summary>
        /// Both fields are dynamic, so GetString is resolved at runtime when it looks up the
        /// localized alert titles and messages for the current culture.
        /// </summary>
        private dynamic resmgr = new ResourceManager(ResourceId, typeof(Helpers.TranslateExtension).GetTypeInfo().Assembly);
        private dynamic ci = Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo;
    /// <summary>
    /// Only loads the XAML; the view model and the first load are set up by the overload that takes
    /// an id.
    /// </summary>
    public EmployeePeopleDirectoryTeams()
        {
            InitializeComponent();
        }

        public EmployeePeopleDirectoryTeams(string id)
        {
            InitializeComponent();

            this.BindingContext = (PeopleDirectoryViewModel = new PeopleDirectoryViewModel());

            try
            {
                // The list gets 65 percent of the main page height, so an 800-unit page gives 520.
                ListViewPeopleDirectoryProduct.HeightRequest = (Application.Current.MainPage.Height) * 0.65;
                EmpID = id;
                App.EmpID = EmpID;
                // Starts at zero so that the first LoadTeams raises it to 1 and clears any old
                // rows.
                PeopleDirectoryViewModel.currentRow = 0;

                // LoadTeams is async void, so it is queued here and never awaited; its errors stay
                // inside its own catch.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    LoadTeams();
                });
            }
            catch (Exception) { }
        }

        public async void UpdateTeams()
        {
            try
            {
                // Rebuilt on every save, so a previous selection never carries over.
                selectedTeamsID = string.Empty;
                foreach (Models.Local.PeopleDirectoryTeams item in App.PeopleDirectoryTeams)
                    if (item.isChecked)
                    {
                        // The first ID goes in without a separator; checked teams T1 and T3 give
                        // "T1,T3", and no checked team gives an empty TeamID.
                        if (selectedTeamsID.Length == 0)
                        {
                            selectedTeamsID = item.TeamID;
                        }
                        else
                        {
                            selectedTeamsID = selectedTeamsID + "," + item.TeamID;
                        }
                    }

                JObject req_josn = new JObject();
                req_josn.Add("EmpID", App.EmpID);
                req_josn.Add("TeamID", selectedTeamsID);

                // The call is awaited until it completes. If the response is empty, no alert is
                // shown and the modal stays open.
                string response = await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory", "UpdatePeopleDirectoryTeamList",
                     req_josn, true);

                if (response != string.Empty)
                {
                    dir_req_json = JObject.Parse(response);

                    // Only the exact text "Success" counts as success; any other message is shown
                    // as a failure.
                    string status = dir_req_json["message"].ToString();
                    string alertMsg = string.Empty;

                    string messageTitle = resmgr.GetString("Update Team", ci);

                    if (status == "Success")
                        alertMsg = resmgr.GetString("Update Team Success", ci);
                    else
                        alertMsg = resmgr.GetString("Update Team Fail", ci);

                    // The dialog depends on the platform flags: UserDialogs first, then a Material
                    // dialog styled by the result, and otherwise the main page's plain alert.
                    if (App._IsSupportXF_Ios)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(alertMsg, messageTitle, "OK");
                    }
                    else if (App._IsSupportXF || Device.RuntimePlatform == Device.iOS)
                    {
                        if (status == "Success")
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(alertMsg, messageTitle, "Ok", App.alertDialogSuccessConfig);
                        else
                            await XF.Material.Forms.UI.Dialogs.MaterialDialog.Instance.AlertAsync(alertMsg, messageTitle, "Ok", App.alertDialogDangerConfig);
                    }
                    else
                    {
                        await DisplayAlert(messageTitle, alertMsg, "OK");
                    }
                    // Runs only after the alert has been dismissed, and only when a response came
                    // back.
                    await Shell.Current.Navigation.PopModalAsync();
                }
            }
            catch (Exception)
            {
                // A failed or unreadable save shows the failure and leaves the modal open.
                await DisplayAlert(resmgr.GetString("Update Team", ci), resmgr.GetString("Update Team Fail", ci), "OK");
            }
        }

        /// <summary>
        /// ContentView has no DisplayAlert of its own, so alerts go through the application's main
        /// page.
        /// </summary>
        private Task DisplayAlert(string titleMessage, string message, string v)
        {
            return Application.Current.MainPage.DisplayAlert(titleMessage, message, v);
        }

        private void Product_Tapped(object sender, EventArgs e)
        {
            try
            {
                CheckBox checkbox = (CheckBox)sender;
                // The binding context is read as a PeopleDirectoryProducts item; for any other
                // type it is null, and only the shared App collection is reassigned.
                Models.Local.PeopleDirectoryProducts products = (checkbox).BindingContext as Models.Local.PeopleDirectoryProducts;

                if (products != null)
                {
                    // Toggles the model flag and the checkbox together. An unchecked box gets
                    // #53CFF6 and a checked one gets #D5D5D5.
                    if (products.isChecked)
                    {
                        products.isChecked = false;
                        checkbox.IsChecked = false;
                        checkbox.Color = Color.FromHex("#53CFF6");
                    }
                    else
                    {
                        products.isChecked = true;
                        checkbox.IsChecked = true;
                        checkbox.Color = Color.FromHex("#D5D5D5");
                    }
                }

                // Keeps App.PeopleDirectoryTeams pointing at the view model's collection, which
                // UpdateTeams scans for checked items.
                App.PeopleDirectoryTeams = PeopleDirectoryViewModel.Teams;
            }
            catch (Exception) { }
        }

        public async void LoadTeams()
        {
            try
            {
                // The counter is raised before the request, so the value sent is the page being
                // asked for.
                PeopleDirectoryViewModel.currentRow++;

                if (PeopleDirectoryViewModel.currentRow == 1)
                    PeopleDirectoryViewModel.Teams.Clear();

                JObject obj = new JObject();
                obj.Add("Cur_Row", PeopleDirectoryViewModel.currentRow);
                // Each request asks for ten rows.
                obj.Add("limitRow", 10);
                obj.Add("EmployeeID", EmpID);

                string GetPeopleDirectoryTeamList_Response = await HttpGlobalFunction.HttpPostSharedApi("api", "PeopleDirectory",
                                                                               "GetPeopleDirectoryTeamList", obj, true);

                if (GetPeopleDirectoryTeamList_Response != string.Empty)
                {
                    dir_req_json = JObject.Parse(GetPeopleDirectoryTeamList_Response);

                    // The response must carry a "data" array. If it is missing or malformed, an
                    // exception is thrown and silently swallowed by the catch below.
                    ObservableCollection<Models.Local.PeopleDirectoryTeams> Pit_Lists = JsonConvert.DeserializeObject<ObservableCollection<Models.Local.PeopleDirectoryTeams>>(dir_req_json["data"].ToString());


                    // An empty page turns off load-on-demand. The no-record view appears only when
                    // the first page is empty and nothing has been loaded.
                    if (Pit_Lists.Count == 0)
                    {
                        PeopleDirectoryViewModel.IsLoadOnDemand = false;

                        if (PeopleDirectoryViewModel.Teams.Count == 0 && PeopleDirectoryViewModel.currentRow == 1)
                            NoRecordUI();
                    }
                    else
                    {
                        PeopleDirectoryViewModel.IsLoadOnDemand = true;
                        PeopleDirectoryViewModel.VisibleList = true;
                        PeopleDirectoryViewModel.LblNoRecordVisible = false;
                        // Appends to the existing rows, so later pages extend the list rather than
                        // replacing it.
                        PeopleDirectoryViewModel.Teams.AddRange(Pit_Lists);
                    }

                    // Shares the same collection instance with the rest of the app so that
                    // UpdateTeams sees the checked state.
                    App.PeopleDirectoryTeams = PeopleDirectoryViewModel.Teams;
                }
                else
                {
                    NoRecordUI();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Hides the list, shows the no-record label and sends "updateVisible" with false to any
        /// MessagingCenter subscriber.
        /// </summary>
        private void NoRecordUI()
        {
            PeopleDirectoryViewModel.VisibleList = false;
            PeopleDirectoryViewModel.LblNoRecordVisible = true;
            MessagingCenter.Send(this, "updateVisible", false);
        }

        #region List View Events

        void ListViewPeopleDirectoryProduct_LoadOnDemand(object sender, EventArgs e)
        {
            try
            {
                // Fetches again only while the previous page returned rows.
                if (PeopleDirectoryViewModel.IsLoadOnDemand)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LoadTeams();
                    });
                }
            }
            catch (Exception eError)
            {
                Console.WriteLine(eError.Message);
            }

        }

        void ListViewPeopleDirectoryProduct_RefreshRequested(object sender, Telerik.XamarinForms.DataControls.ListView.PullToRefreshRequestedEventArgs e)
        {
            try
            {
                // Resetting to zero makes the next load request page 1 and clear the current rows.
                PeopleDirectoryViewModel.currentRow = 0;
                LoadTeams();
                // LoadTeams continues asynchronously, so the refresh indicator is ended once the
                // request has started.
                ListViewPeopleDirectoryProduct.EndRefresh(false);

            }
            catch (Exception eError)
            {
                Console.WriteLine(eError.Message);
            }
        }

        #endregion
    }
}
