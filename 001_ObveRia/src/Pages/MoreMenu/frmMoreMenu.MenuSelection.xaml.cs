/*
 * Drives the "more" menu page of a Xamarin.Forms Shell app. A ListView selection handler compares
 * the selected ApplicationMenu's MenuName with fixed strings and then either goes to a Shell
 * route, shows a payslip password popup, or logs the user out. A tap handler switches the app
 * between light and dark theme dictionaries. Both are async void event handlers that catch their
 * own exceptions. They share state through static App fields and Xamarin.Essentials Preferences.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using ObveRia.Models.Local;
using ObveRia.Pages.ConfirmPassword;
using ObveRia.Pages.Splash;
using ObveRia.Services;
using ObveRia.Util;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.MoreMenu
{
    public partial class frmMoreMenu : ContentPage
    {
        /// <summary>
        /// MenuName is compared by exact, case-sensitive equality, and the first matching branch
        /// wins. A name with no branch opens nothing, but the selection is still cleared
        /// afterwards. Selection is reset to null at the end so that tapping the same row again
        /// raises SelectedItemChanged again.
        /// </summary>
        private async void Handle_SelectedItem(object sender, SelectedItemChangedEventArgs e)
		{
            try
            {
                // Setting SelectedItem to null below raises this handler again with a null item.
                // This check makes that second call do nothing.
                if (e.SelectedItem != null)
                {
                    if (((ApplicationMenu)e.SelectedItem).MenuName == "Logout")
                    {
                        // The log call is awaited before any session data is cleared. If it
                        // throws, the outer catch only clears the selection, and the user stays
                        // logged in with all stored values intact.
                        await HttpGlobalFunction.HttpPostSharedApi("api", "EventLogReport", "LogoutEventLog");

                        // The token is cleared in Preferences under two different keys and in the
                        // static HttpGlobalFunction field. The menu, user name and theme are also
                        // reset in memory.
                        Preferences.Remove("accessToken");
                        HttpGlobalFunction._ACCESS_TOKEN = "";
                        Preferences.Set("login_data", "");
                        App.APPLICATION_MENU = new System.Collections.Generic.List<ApplicationMenu>();
                        Preferences.Set("login2_photo", "");
                        Preferences.Set("menu_list", "");
                        Preferences.Set("access_token", "");
                        App.strLoginUsername = "";
                        App._APPTHEME = "dark";
                        // Replacing MainPage with the splash page drops the current Shell and its
                        // whole navigation stack.
                        App.Current.MainPage = new SplashPage();
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Change Password")
                    {
                        await Shell.Current.GoToAsync("employeechangepassword");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Setting")
                    {
                        await Shell.Current.GoToAsync("setting");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Payslip")
                    {
                        // The default of "0" means the payslip list opens directly when no login
                        // data is stored.
                        string strPayslipPasswordEnable = "0";
                        string loginData = GlobalFunctions.PreferencesGetLoginData();

                        if (!string.IsNullOrEmpty(loginData))
                        {
                            dynamic login_result = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(loginData);
                            // The flag comes from the stored login JSON. The popup appears only
                            // when it equals exactly "1".
                            strPayslipPasswordEnable = login_result.UsePayslipPassword;
                        }

                        if (strPayslipPasswordEnable == "1")
                        {

                            // The popup receives 1 when App.RequirePayslipPasswordChange is true
                            // and 0 otherwise. Apart from that argument, the two branches are
                            // identical.
                            if (App.RequirePayslipPasswordChange == true)
                            {
                                ConfirmPasswordPopUp confirmPasswordPopUp = new ConfirmPasswordPopUp(1);

                                // OnAppearing is run again when the popup closes, so the page
                                // redoes its appearing work after the popup, whatever its outcome.
                                confirmPasswordPopUp.Disappearing += (sende, est) => {
                                    this.OnAppearing();
                                };

                                // The popup goes on the Rg.Plugins.Popup stack instead of Shell
                                // navigation. Going on to the payslips is therefore left to the
                                // popup.
                                await Navigation.PushPopupAsync(confirmPasswordPopUp);
                            }
                            else
                            {
                                ConfirmPasswordPopUp confirmPasswordPopUp = new ConfirmPasswordPopUp(0);

                                confirmPasswordPopUp.Disappearing += (sende, est) => {
                                    this.OnAppearing();
                                };

                                await Navigation.PushPopupAsync(confirmPasswordPopUp);


                            }
                        }
                        else
                        {
                            await Shell.Current.GoToAsync("paysliplist");
                        }
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Attendance Calendar")
                    {
                        await Shell.Current.GoToAsync("attendancedetail");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Attendance History")
                    {
                        await Shell.Current.GoToAsync("attendancesummary");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "People Directory")
                    {
                        await Shell.Current.GoToAsync("peopledirectory");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Tasks Assign")
                    {
                        await Shell.Current.GoToAsync("VisitCheckInOutPage");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Tasks Report")
                    {
                        await Shell.Current.GoToAsync("visitEmpList");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Duty Roster")
                    {
                        await Shell.Current.GoToAsync("dutyroster");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Announcement")
                    {
                        await Shell.Current.GoToAsync("announcement");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Logs")
                    {
						await Shell.Current.GoToAsync("logs");
					}
					else if (((ApplicationMenu)e.SelectedItem).MenuName == "Terms and Conditions")
                    {
                        await Shell.Current.GoToAsync("termsandconditions");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Alarm")
                    {
                        await Shell.Current.GoToAsync("Alarm");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Help")
                    {
                        await Shell.Current.GoToAsync("help");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "DutySwap Request")
                    {
                        await Shell.Current.GoToAsync("dutyswaprequest");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "DutySwap Approve")
                    {
                        await Shell.Current.GoToAsync("dutyswapapprove");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "DutySwapped List")
                    {
                        await Shell.Current.GoToAsync("dutyswaplist");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "ClaimRequest")
                    {
                        await Shell.Current.GoToAsync("claimrequests");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "Appraisal Assignment List")
                    {
                        await Shell.Current.GoToAsync("kpipage");
                    }
                    else if (((ApplicationMenu)e.SelectedItem).MenuName == "ClaimApprove")
                    {
                        // The inner try means a failure here only writes to debug output, and
                        // execution still reaches the line that clears the selection.
                        try
                        {
                            // DateTime.Now is formatted with the current culture's default format
                            // and placed unescaped into the route's query string.
                            await Shell.Current.GoToAsync($"claimapprove?dateSelect={DateTime.Now}");
                            
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine("ERROR @ " + ex.Message);
                        }
                    }

                    ((ListView)sender).SelectedItem = null;

                }
            }
            catch (Exception)
            {
                ((ListView)sender).SelectedItem = null;
            }

        }

        /// <summary>
        /// Flips App.isDarkMode, replaces the merged resource dictionaries with the matching theme,
        /// swaps the icon and the header background, and saves the new mode. The icon shown is the
        /// one for the mode a further tap would switch to.
        /// </summary>
        private async void DarkMode_OnTapped(object sender, System.EventArgs e)
        {
            try
            {
                // The whole theme change depends on this collection. If it is null, nothing visual
                // changes, but the unchanged flag is still saved below.
                var mdd = Application.Current.Resources.MergedDictionaries;
                if (mdd != null)
                {
                    // Every merged dictionary is removed, not only the previous theme. Afterwards
                    // the collection holds just the one theme added below.
                    mdd.Clear();
                    // App.ChangedTheme is set on every toggle, in both directions.
                    App.ChangedTheme = true;

                    // The current flag chooses the opposite theme. For example, dark mode true
                    // adds LightTheme, shows "icon_dark" and sets the flag to false.
                    if (App.isDarkMode)
                    {
                        mdd.Add(new Themes.LightTheme());
                        switchTheme.Source = "icon_dark";
                        TopNavBackground.Source = "moreMenuBackground";

                        App.isDarkMode = false;
                    }
                    else
                    {
                        mdd.Add(new Themes.DarkTheme());
                        switchTheme.Source = "icon_light";
                        TopNavBackground.Source = "moreMenuDarkBackground";

                        App.isDarkMode = true;
                    }
                    // XF.Material.Forms.Material.Init is called again with App.CurrentApp after
                    // the dictionary swap, while the new theme is already in place.
                    XF.Material.Forms.Material.Init(App.CurrentApp);
                }
                // The flag is saved under "IsDarkMode" after the swap. An exception anywhere in
                // the try block skips the save and is swallowed without a trace.
                Preferences.Set("IsDarkMode", App.isDarkMode);
            }
            catch { }

        }
    }
}
