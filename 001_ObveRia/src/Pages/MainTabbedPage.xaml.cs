/*
 * Builds the app's tab bar from the signed-in user's menu permissions, then opens a requested
 * start page. The constructor queues async work on the main thread: RetrieveAppMenu fills
 * App.APPLICATION_MENU from a cached preference or the shared API, FindMenuName decides which
 * optional tabs are added, and OpenTargetPage then pushes a page built by reflection from
 * App._PAGE and App._PAGE_ID. OnCurrentPageChanged resets Shell navigation on every tab switch and
 * re-runs the dashboard's appearing handler when the first tab is selected.
 */
using ObveRia.Models.Local;
using ObveRia.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : TabbedPage
    {
        public MainTabbedPage()
        {
            InitializeComponent();

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Tabs are added only after the menu is loaded, because the optional tabs depend
                // on it. The order of the Children.Add calls sets the tab order, and
                // OnCurrentPageChanged relies on Children[0] being the dashboard.
                await RetrieveAppMenu();

                Children.Add(new NavigationPage(new Dashboard.DashboardPage()) { IconImageSource = "dashbord.png" });

                if (FindMenuName(new string[] { "Mobile CheckIn/Out" }))
                {
                    Children.Add(new NavigationPage(new geoAttendance.frmgeoAttendanceRequest()) { IconImageSource = "location.png" });
                }

                Children.Add(new NavigationPage(new Request.tabbedRequest()) { IconImageSource = "requested.png" });

                // Any one of the three approval menu names is enough to add the approval tab.
                if (FindMenuName(new string[] { "Attendance Approve", "Leave Approve", "Overtime Approve" }))
                {
                    Children.Add(new NavigationPage(new Approve.tabApprove()) { IconImageSource = "approved.png" });
                }

                Children.Add(new NavigationPage(new MoreMenu.frmMoreMenu()) { IconImageSource = "more.png" });

                OpenTargetPage(App._PAGE, App._PAGE_ID);
            });
        }

        public void OpenTargetPage(string TargetPage, int TargetPageID)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // Type.GetType needs a namespace-qualified name. A null name throws, and an
                    // unknown name returns null, which makes CreateInstance throw; the empty catch
                    // swallows both, so no page opens.
                    Type pageTypeObject = Type.GetType(TargetPage);

                    object[] Parameters = new object[] { TargetPageID };
                    // The target type needs a constructor taking a single int. A type that is not
                    // a Page becomes null here, and pushing null throws into the same catch.
                    var target_page = Activator.CreateInstance(pageTypeObject, Parameters) as Page;

                    await CurrentPage.Navigation.PushAsync(target_page);
                }
                catch (Exception)
                {
                }
            });
        }

        public async static Task RetrieveAppMenu()
        {
            // An empty cached value triggers a fetch from the API; otherwise the cached JSON is
            // parsed instead.
            string menu_list = Preferences.Get("menu_list", "");
            try
            {
                if (string.IsNullOrEmpty(menu_list))
                {
                    try
                    {
                        string json_menu = await HttpGlobalFunction.HttpPostSharedApi("api", "UserLevel", "GetUserLevelMenuData");
                        // The raw response is cached only after it parses, and the cache must hold an
                        // object with a "data" array.
                        var result = JObject.Parse(json_menu);
                        App.APPLICATION_MENU = JsonConvert.DeserializeObject<List<ApplicationMenu>>(result["data"].ToString());

                        // If "data" holds JSON null, deserializing yields null and nothing is
                        // cached, so the next call fetches again.
                        if (App.APPLICATION_MENU != null)
                        {
                            Preferences.Set("menu_list", json_menu);
                        }
                    }
                    catch (Exception)
                    {
                        // On any fetch or parse failure, App.APPLICATION_MENU keeps its previous
                        // value.
                        return;
                    }
                }
                else
                {
                    // A cached value that fails to parse throws here, and the outer catch ignores
                    // it.
                    var result = JObject.Parse(menu_list);
                    App.APPLICATION_MENU = JsonConvert.DeserializeObject<List<ApplicationMenu>>(result["data"].ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        public bool FindMenuName(string[] menuName)
        {
            bool return_val = false;

            // Matching is exact and case-sensitive, and returns true if any one of the given names
            // is in the menu.
            for (int i = 0; i < menuName.Length; i++)
            {
                if (App.APPLICATION_MENU.FindIndex(x => x.MenuName == menuName[i]) != -1)
                {
                    return_val = true;
                }
            }

            return return_val;
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            Shell.Current.Navigation.PopToRootAsync();

            try
            {
                // The comparison is by reference against the dashboard tab; a failed cast is
                // caught and ignored.
                if (CurrentPage == Children[0])
                {
                    ((Pages.Dashboard.DashboardPage)((NavigationPage)CurrentPage).CurrentPage)?.dashboard_Appearing(null, null);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
