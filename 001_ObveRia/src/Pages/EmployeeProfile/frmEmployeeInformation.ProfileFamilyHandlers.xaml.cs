/*
 * Handles the actions on the employee profile page. It posts edited profile fields to a shared web
 * API, opens the edit route, slides the upper frames, switches between the profile and family
 * tabs, and edits or deletes family members. The handlers share page fields: resmgr and ci for
 * localized text, message and titleMessage for alerts, Down for the slide position, and FM for the
 * family list. FM decides whether the empty view or the list view is shown. After a delete,
 * FamilyListView_RefreshRequested re-initializes FMViewModel and reassigns FM so both tabs see the
 * new count.
 */
#region

using System;
using System.Collections.Generic;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.ViewModels;
using MvvmHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using Telerik.XamarinForms.ImageEditorInternal;
using Xamarin.Essentials;
using System.Net.Http;
using System.Threading.Tasks;
using ObveRia.Util;
using System.Linq;
using Telerik.XamarinForms.Primitives;
using SkiaSharp;
using System.Reactive;
using Plugin.LatestVersion;
using XF.Material.Forms.UI.Dialogs;
using Telerik.XamarinForms.Common;
using Plugin.Connectivity;
using static Xamarin.Essentials.Permissions;
using Microsoft.AppCenter.Crashes;

#endregion

namespace ObveRia.Pages.EmployeeProfile
{
    public partial class frmEmployeeInformation : ContentPage
    {
        private async void Add_EmpInfo(object sender, EventArgs e)
        {
            try
            {
                string result = "";
                var headers = new Dictionary<string, string>();

                // Builds the request body. DOB is formatted as year-month-day (for example
                // 1990-03-07), and the other values are the entry texts as they stand.
                var Data = new JObject
                {
                    {"DOB", emp_DOB.Date.ToString("yyyy-MM-dd")},
                    {"NRC", emp_Nrc.Text},
                    {"Nationality", emp_Nationality.Text},
                    {"Email", emp_Email.Text},
                    {"Phone", emp_Phone.Text},
                    {"Address", emp_Address.Text},
                    {"ContactAddress", emp_ContactAddress.Text}
                };

                var Results = await HttpGlobalFunction.HttpPostSharedApi("api", "employeeprofileweb", 
                    "SaveEmployeeProfileInformationWeb", Data, true, headers);

                titleMessage = resmgr.GetString("EmployeeProfile", ci);
                // Success is a case-insensitive substring test on the raw response, so any text
                // containing "true" (for example {"Success":True}) counts as saved.
                if (Results.ToLower().Contains("true"))
                {
                    result = "Save Success!";
                    message = resmgr.GetString("SaveSuccess", ci);
                }
                else
                {
                    result = "Employee Profile, Can't update your profile!";
                    message = resmgr.GetString("FailProfile", ci);
                }

                await DisplayAlert(titleMessage, message, "OK");
                // The result string carries the outcome past the alert, so the page is popped and
                // removed only after the alert is dismissed and only when the success branch ran.
                if (result == "Save Success!")
                {
                    await Shell.Current.Navigation.PopAsync(true);
                    Shell.Current.Navigation.RemovePage(this);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async void Edit(object sender, EventArgs e)
        {
            try
            {
                // The button stays disabled while navigation is pending, so it cannot start the
                // route twice. It is re-enabled on both the normal and the exception path.
                EditButtonVisibility.IsEnabled = false;
                await Shell.Current.GoToAsync("employeeinfoedit");
                EditButtonVisibility.IsEnabled = true;
            }
            catch (Exception ex)
            {
                EditButtonVisibility.IsEnabled = true;
            }
        }

        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // Down records whether the frames are slid up. When it is false, both frames move up
            // by UpperFrame's height together over 200 ms, so a 300-unit frame ends at Y -300.
            // Tapping again returns both frames to 0 and restores the up arrow.
            if (!Down)
            {
                await Task.WhenAll(UpperFrame.TranslateTo(0, -UpperFrame.Height, 200),
                    TransactionFrame.TranslateTo(0, -UpperFrame.Height, 200));
                Arrow.Source = "arrowdown.gif";
                Down = true;
            }
            else
            {
                await Task.WhenAll(UpperFrame.TranslateTo(0, 0, 200),
                    TransactionFrame.TranslateTo(0, 0, 200));
                Arrow.Source = "arrowup.gif";
                Down = false;
            }
        }


        /// <summary>
        /// Highlights PROFILE, greys FAMILY and shows only the profile layout with its edit button.
        /// Frame heights are reset to the stored device height.
        /// </summary>
        private void PROFILE_Clicked(System.Object sender, System.EventArgs e)
        {
            PROFILE.BackgroundColor = (Color) Application.Current.Resources["TransparentBackground"];
            PROFILE.TextColor = (Color) Application.Current.Resources["ButtonTextWhiteColor"];
            FAMILY.BackgroundColor = (Color) Application.Current.Resources["TransparentColor"];
            FAMILY.TextColor = (Color) Application.Current.Resources["ButtonTextGreyColor"];
            TitleName.Text = resmgr.GetString("My Profile", ci);
            MainFrame.HeightRequest = deviceheight;
            TransactionFrame.HeightRequest = deviceheight;
            ProfileStackLayout.IsVisible = true;
            FamilyStackLayout.IsVisible = false;
            FamilyListStackLayout.IsVisible = false;
            MenuButton.IsVisible = false;
            EditButtonVisibility.IsVisible = true;
        }

        private void FAMILY_Clicked(object sender, EventArgs e)
        {
            FAMILY.BackgroundColor = (Color) Application.Current.Resources["TransparentBackground"];
            FAMILY.TextColor = (Color) Application.Current.Resources["ButtonTextWhiteColor"];
            PROFILE.BackgroundColor = (Color) Application.Current.Resources["TransparentColor"];
            PROFILE.TextColor = (Color) Application.Current.Resources["ButtonTextGreyColor"];
            TitleName.Text = resmgr.GetString("My family", ci);
            MainFrame.HeightRequest = deviceheight;
            MainFrame.WidthRequest = devicewidth;
            TransactionFrame.HeightRequest = deviceheight;
            ProfileStackLayout.IsVisible = false;
            // The field FM picks the view. An empty family list shows FamilyStackLayout, and any
            // entries show FamilyListStackLayout instead.
            if (FM.Count > 0)
            {
                FamilyStackLayout.IsVisible = false;
                FamilyListStackLayout.IsVisible = true;
            }  
            else
            {
                FamilyStackLayout.IsVisible = true;
                FamilyListStackLayout.IsVisible = false;
            }

            TransactionFrame.HeightRequest = deviceheight;
            MenuButton.IsVisible = true;
            EditButtonVisibility.IsVisible = false;
        }

        private async void FamilyEditTap(object sender, EventArgs e)
        {
            try
            {
                this.FamilyListView.IsEnabled = false;
                // The tapped row's FamilyModel comes in as the gesture parameter. Inside this
                // method the local FM hides the page field of the same name.
                var tappedEvent = (TappedEventArgs) e;
                var FM = new FamilyModel();
                FM = tappedEvent.Parameter as FamilyModel;


                // Passes mode 1 and the selected member to frmFamilyEdit. The list is re-enabled
                // once the push completes.
                await Navigation.PushAsync(new frmFamilyEdit(1, FM));
                
                this.FamilyListView.IsEnabled = true;
            }
            catch (Exception ex)
            {
            }
        }

        private async void FamilyDeleteTap(object sender, EventArgs e)
        {
            try
            {
                FamilyListView.IsEnabled = false;
                var tappedEvent = (TappedEventArgs) e;
                var FM = new FamilyModel();
                FM = tappedEvent.Parameter as FamilyModel;

                message = resmgr.GetString("To Delete", ci);
                titleMessage = resmgr.GetString("DeleteTitle", ci);

                bool? _Result;
                // && binds tighter than ||, so the Material dialog is used when App._IsSupportXF
                // is set, or on iOS when App._IsSupportXF_Ios is not. In every other case the
                // platform alert is shown. Both dialogs yield true for Yes.
                if (App._IsSupportXF || Device.RuntimePlatform == "iOS" && !App._IsSupportXF_Ios)
                    _Result = await MaterialDialog.Instance.ConfirmAsync(message: message, title: titleMessage, confirmingText: resmgr.GetString("Yes", ci), dismissiveText: resmgr.GetString("No", ci), configuration: App.alertDialogWarningConfig);
                else
                    _Result = await DisplayAlert(titleMessage, message, resmgr.GetString("Yes", ci),
                        resmgr.GetString("No", ci));

                // _Result is a nullable bool, so only an explicit true deletes. False or null just
                // re-enables the list.
                if (_Result == true)
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The text returned by Delete is shown directly as a toast, and then the
                        // list is reloaded.
                        var _GetResult = FMViewModel.Delete(FM);

                       DependencyService.Get<ToastReal>().Show( _GetResult);
                        this.FamilyListView.IsEnabled = true;
                        this.FamilyListView_RefreshRequested();
                    });
                else
                    this.FamilyListView.IsEnabled = true;
            }
            catch (Exception ex)
            {
            }
        }

        private void FamilyListView_RefreshRequested()
        {
            // Clearing empties the bound collection at once. The reload then runs on the main
            // thread, and FM is pointed at the refreshed collection so this check and
            // FAMILY_Clicked see the new count.
            FMViewModel.FamilyListModel.Clear();
            Device.BeginInvokeOnMainThread(async () =>
            {
                // With a single task, Task.WhenAll simply awaits InitializeAsync.
                await Task.WhenAll(FMViewModel.InitializeAsync());
                FM = FMViewModel.FamilyListModel;
                if (FM.Count > 0)
                {
                    FamilyStackLayout.IsVisible = false;
                    FamilyListStackLayout.IsVisible = true;
                }
                else
                {
                    FamilyStackLayout.IsVisible = true;
                    FamilyListStackLayout.IsVisible = false;
                }
            });
        }
    }
}
