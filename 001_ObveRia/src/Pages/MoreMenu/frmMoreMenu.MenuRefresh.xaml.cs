/*
 * Rebuilds the page's header and grouped menu when the notification icon is tapped, while both
 * refresh handlers simply rerun OnAppearing. The tap handler sets the unread badge from
 * App._NOTI_DATA, fills the user name, designation and photo from stored preferences, then
 * regroups App.APPLICATION_MENU into top-level groups plus a fixed Personal group. The result
 * replaces the contents of the static view model's list, which the ListView shows. Any exception
 * in the handler is swallowed, so the page keeps whatever it already showed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using ObveRia.Models.Local;
using ObveRia.Util;
using ObveRia.ViewModels.Pages;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MvvmHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.LatestVersion;
using Plugin.Multilingual;
using PCLStorage;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using IOPath = System.IO.Path;

namespace ObveRia.Pages.MoreMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmMoreMenu : ContentPage
    {
        /// <summary>
        /// Static, so every instance of this page shares one menu list; the handler clears and
        /// refills it rather than replacing it.
        /// </summary>
        public static ApplicationMenuListPageViewModel _ApplicationMenuListModel = new ApplicationMenuListPageViewModel();
        // The page's controls and menu state.
        ObveRia.Views.BadgeView notiCount; ImageCircle.Forms.Plugin.Abstractions.CircleImage imgLoginUserPhoto; Label lblDesignation, lblUserName;
        ListView ListViewMenu; ImageButton switchTheme; Image TopNavBackground; List<Models.Local.Notifications> objNotification;
        ApplicationMenuGroup mainMenuGroup;

        /// <summary>
        /// Calls OnAppearing directly, so its loading runs again without leaving the page.
        /// </summary>
        private void RefreshPage_Tapped(object sender, EventArgs e)
        {
            OnAppearing();
        }

        private void RefreshPage_Clicked(object sender, EventArgs e)
        {
            OnAppearing();
        }

        private async void __When_NotiTap_Tapped(object sender, EventArgs e)
        {
            try
            {

                // The badge shows the count of deserialized notification entries, for example
                // three items in "data" shows "3", while an empty array hides the badge.
                if (App._NOTI_DATA["data"].Count() > 0)
                {
                    objNotification = JsonConvert.DeserializeObject<List<Models.Local.Notifications>>(App._NOTI_DATA["data"].ToString());

                    notiCount.Text = Convert.ToString(objNotification.Count);
                    notiCount.IsVisible = true;
                }
                else
                {
                    //when all notifications is read
                    notiCount.IsVisible = false;
                }


                //Begin region         Load User_Profile Data Starts

                string json = GlobalFunctions.PreferencesGetLoginData();
                if (!string.IsNullOrEmpty(json))
                {
                    // If the stored JSON lacks Designation, userName or logInEmployeeID, calling
                    // ToString on the missing value throws, and the outer catch then skips
                    // everything below, including the menu rebuild.
                    dynamic objData = JsonConvert.DeserializeObject(json);
                    lblDesignation.Text = objData.Designation.ToString();
                    lblUserName.Text = objData.userName.ToString(); //username

                    // Keeps the logged-in employee ID under "login_user_id" in preferences.
                    Preferences.Set("login_user_id", objData.logInEmployeeID.ToString());
                }

                Preferences.Get("SignIn", "");
                var photoBase64 = Preferences.Get("login_photo", "");
                if (!string.IsNullOrEmpty(photoBase64))
                {
                    //display user photo
                    try
                    {
                        // An invalid Base64 photo throws here and is caught locally, so the photo
                        // stays unchanged and the menu is still built.
                        var imageBytes = Convert.FromBase64String(photoBase64);
                        // The lambda captures the decoded bytes, so each time the image source
                        // asks for a stream it gets a new MemoryStream over the same data.
                        imgLoginUserPhoto.Source = ImageSource.FromStream(() => new MemoryStream(imageBytes)); ;
                    }
                    catch
                    {
                    }


                }

                //End region         Load User_Profile Data Ends

                List<ObveRia.Models.Local.ApplicationMenu> apps = App.APPLICATION_MENU;
                // The group list is rebuilt on every tap, and the mainMenuGroup field ends up
                // holding the last top-level group created.
                var AppMenu = new List<ApplicationMenuGroup>();

                foreach (ObveRia.Models.Local.ApplicationMenu item in apps)
                {
                    // Only entries with ParentID 0 become groups, and child entries are later
                    // matched to them through GroupMenuID.
                    if (item.ParentID == 0)
                    {
                        mainMenuGroup = new Models.Local.ApplicationMenuGroup(item.MenuID, 0, item.MenuName);
                        AppMenu.Add(mainMenuGroup);
                    }
                }


                //begin Personal group menu build
                var personalGroup = new ApplicationMenuGroup(-1, 0, "Personal");
                // Added after the loaded groups, so Personal is always listed last.
                AppMenu.Add(personalGroup);

                // Every personal entry uses MenuID -1001 and ParentID -1, which matches the
                // Personal group's -1 in the grouping loop.
                ObveRia.Models.Local.ApplicationMenu announceMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Announcement", "", "announcement", true, "");
                ObveRia.Models.Local.ApplicationMenu logoutMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Logout", "", "logout", true, "");
                ObveRia.Models.Local.ApplicationMenu changePwdMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Change Password", "", "changePwd", true, "");

                ObveRia.Models.Local.ApplicationMenu helpMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Help", "", "gray_help", true, "");

                ObveRia.Models.Local.ApplicationMenu tandcMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Terms and Conditions", "", "tandc", true, "");
                ObveRia.Models.Local.ApplicationMenu settingMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Setting", "", "setting", true, "");
                
                ObveRia.Models.Local.ApplicationMenu logsMenu = new ObveRia.Models.Local.ApplicationMenu(-1001, -1, "Logs", "", "gray_help", true, "");

                // apps refers to the shared App.APPLICATION_MENU list, so these additions persist
                // across taps, and the name checks stop later taps from adding duplicates. An
                // entry that already has one of these names, whether loaded or added on an earlier
                // tap, blocks the local one. The order of these checks sets the order of the
                // Personal entries on the first build.
                if (apps.FindIndex(x => x.MenuName == "Announcement") == -1)
                    apps.Add(announceMenu);

                if (apps.FindIndex(x => x.MenuName == "Setting") == -1)
                    apps.Add(settingMenu);

                if (apps.FindIndex(x => x.MenuName == "Change Password") == -1)
                    apps.Add(changePwdMenu);

                if (apps.FindIndex(x => x.MenuName == "Terms and Conditions") == -1)
                    apps.Add(tandcMenu);

                if (apps.FindIndex(x => x.MenuName == "Help") == -1)
                    apps.Add(helpMenu);

                if (apps.FindIndex(x => x.MenuName == "Logs") == -1)
                    apps.Add(logsMenu);

                if (apps.FindIndex(x => x.MenuName == "Logout") == -1)
                    apps.Add(logoutMenu);

                //end Personal group menu build

                /* No Permission Menu Category should Hided*/
                foreach (ObveRia.Models.Local.ApplicationMenuGroup item in AppMenu)
                {
                    // An entry whose ParentID matches no group is never shown, and the listed
                    // names are excluded only on an exact, case-sensitive match.
                    foreach (ObveRia.Models.Local.ApplicationMenu item2 in apps)
                    {
                        if (item2.ParentID == item.GroupMenuID && item2.MenuName != "Supervisor Dashboard" //IsVisiable in Menu List
                            && item2.MenuName != "Leave Request" && item2.MenuName != "Leave Approve"
                                && item2.MenuName != "Attendance Request" && item2.MenuName != "Attendance Approve"
                                    && item2.MenuName != "OT Request" && item2.MenuName != "OT Approve"
                                        && item2.MenuName != "Mobile CheckIn/Out"
                            )
                            item.Add(item2);
                    }
                }

                // Clearing and refilling the same collection keeps any existing binding to it
                // working.
                _ApplicationMenuListModel._ApplicationMenuList.Clear();
                foreach (var group in AppMenu) _ApplicationMenuListModel._ApplicationMenuList.Add(group);

                // The ItemsSource assignment runs between BeginRefresh and EndRefresh, so the
                // list's refreshing state is switched off again when the new groups are in place.
                ListViewMenu.BeginRefresh();

                ListViewMenu.ItemsSource = _ApplicationMenuListModel._ApplicationMenuList;

                ListViewMenu.EndRefresh();

            }
            catch (Exception)
            {
            }
        }
    }
}
