/*
 * Approves one overtime request against its GPS attendance. The handler first requires both a
 * check-in and a check-out time, then confirms location permission and that GPS is on. Only then
 * does it post an InOutJSON model built from the page's in/out map and the request's employee
 * tenant. Each refusal shows an alert and returns; declining to open the settings also clears
 * CurrentLocation's coordinates. A loading popup covers the call, the detail page is closed before
 * the outcome is shown, and an "Application" message is sent on success.
 */
using System;
using ObveRia.Models.Local;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObveRia.Pages.OvertimeApprove.geoOvertimeApprove;
using ObveRia.ViewModels.Abstract;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Util;
using ObveRia.ViewModels.OvertimeApproveViewModel;
using Xamarin.Essentials;
using System.Globalization;
using ObveRia.ViewModels;
using Telerik.XamarinForms.Primitives.CheckBox;
using Xamarin.CommunityToolkit.Helpers;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using ObveRia.Pages.PopupPages.LoadingPage;

namespace ObveRia.Pages.OvertimeApprove
{
    public partial class frmOvertimeApproveDetail : ContentPage
    {
        private async void btnGPS_Approve_Click(object sender, EventArgs e)
        {
            // Check-in is tested before check-out, so a request missing both reports only the
            // check-in message.
            if(this.attendanceInTime == null)
            {
                await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: "Can't be approved since user hasn't checked in", cancel: "ok");
                return;
            }
            else if (this.attendanceOutTime == null)
            {
                await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: "Can't be approved since user hasn't checked out", cancel: "ok");
                return;
            }

            var begin = false;

            // When this first check passes, no platform branch runs and the handler goes straight
            // to the GPS test.
            var hasPermission = await DependencyService.Get<ILocationPermissionService>().CheckAllowLocationPermission();

            if (!hasPermission)
            {
                // The iOS and Android branches take the same steps. A stored Denied status goes
                // straight to the settings prompt; otherwise IsAllowedLocationPermission is asked
                // once more, and only a true answer lets the approval continue.
                if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    if (CurrentLocation.riskPermissionItemStatus == PermissionStatus.Denied)
                    {
                        // Choosing to open the settings also returns, so the user must tap approve
                        // again after granting the permission.
                        if (await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: LocalizationResourceManager.Current["LocationPermissionMessage"], accept: LocalizationResourceManager.Current["RequestOpenSetting"], cancel: LocalizationResourceManager.Current["Cancel"]) == true)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                        else
                        {
                            begin = false;
                            CurrentLocation.latitude = null;
                            CurrentLocation.longitude = null;
                        }
                        return;
                    }
                    else
                    {
                        var permissionGranted = await DependencyService.Get<ILocationPermissionService>().IsAllowedLocationPermission();
                        if (permissionGranted)
                            begin = true;
                        else
                        {
                            if (await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: LocalizationResourceManager.Current["LocationPermissionMessage"], accept: LocalizationResourceManager.Current["RequestOpenSetting"], cancel: LocalizationResourceManager.Current["Cancel"]) == true)
                            {
                                AppInfo.ShowSettingsUI();
                            }
                            else
                            {
                                begin = false;
                                CurrentLocation.latitude = null;
                                CurrentLocation.longitude = null;
                            }
                            return;
                        }
                    }
                }
                else if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    if (CurrentLocation.riskPermissionItemStatus == PermissionStatus.Denied)
                    {
                        if (await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: LocalizationResourceManager.Current["LocationPermissionMessage"], accept: LocalizationResourceManager.Current["RequestOpenSetting"], cancel: LocalizationResourceManager.Current["Cancel"]) == true)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                        else
                        {
                            begin = false;
                            CurrentLocation.latitude = null;
                            CurrentLocation.longitude = null;
                        }
                        return;
                    }
                    else
                    {
                        var permissionGranted = await DependencyService.Get<ILocationPermissionService>().IsAllowedLocationPermission();
                        if (permissionGranted)
                            begin = true;
                        else
                        {
                            if (await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: LocalizationResourceManager.Current["LocationPermissionMessage"], accept: LocalizationResourceManager.Current["RequestOpenSetting"], cancel: LocalizationResourceManager.Current["Cancel"]) == true)
                            {
                                AppInfo.ShowSettingsUI();
                            }
                            else
                            {
                                begin = false;
                                CurrentLocation.latitude = null;
                                CurrentLocation.longitude = null;
                            }
                            return;
                        }
                    }
                }
            }
            else
                begin = true;


            // GPS being off stops the approval even when permission is granted, and the
            // coordinates are cleared as on a refusal.
            if (DependencyService.Get<ILocationPermissionService>().CheckGPS() == false)
            {
                await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Alert"], message: LocalizationResourceManager.Current["PleaseEnableGPSSetting"], cancel: "OK");
                begin = false;
                CurrentLocation.latitude = null;
                CurrentLocation.longitude = null;
                return;
            }
            begin = true;
            if (begin)
            {
                try
                {
                    // The coordinates come from ParkedLocation, not from a fresh reading. They
                    // overwrite CurrentLocation before being copied into the model.
                    CurrentLocation.latitude = ParkedLocation.latitude;
                    CurrentLocation.longitude = ParkedLocation.longitude;
                    // The model takes the page's in/out map, the signed-in tenant and the tenant
                    // of the request being processed. Its location is filled in separately right
                    // after.
                    InOutJSON model = new InOutJSON(overtimeApproveInOutMap, gtaStaticHelper.TenantId, this.current_processing_request._EmployeeTenantIDtext);
                    model.location.latitude = CurrentLocation.latitude;
                    model.location.longitude = CurrentLocation.longitude;

                    // The loading popup is pushed before the call. PopAllPopupAsync then removes
                    // it, together with any other open popup, once the call returns.
                    await this.Navigation.PushPopupAsync(new LoadingIndicatorPopupPage());
                    var approved = await OverTimeProcessJSON.ApproveInOutAndOtAsync(model);

                    await this.Navigation.PopAllPopupAsync();

                    // The detail page leaves the modal stack before either alert, so the result is
                    // shown over the page underneath.
                    await this.Navigation.PopModalAsync();
                    if (approved)
                    {
                        await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Approved"], message: LocalizationResourceManager.Current["ThisRecordHasSuccessfullyApproved"], cancel: "OK");
                        // Subscribers to "Application" from this page type are notified only after
                        // a successful approval.
                        MessagingCenter.Send(this, "Application");
                    }
                    else
                    {
                        await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Error"], message: LocalizationResourceManager.Current["ThisRecordCanNotSuccessfullyApproved"], LocalizationResourceManager.Current["OK"]);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception inside the try, from building the model, the call or the
                    // navigation, is shown as its message text.
                    await Shell.Current.DisplayAlert(title: LocalizationResourceManager.Current["Error"], message: ex.Message, LocalizationResourceManager.Current["OK"]);
                }
            }
        }
    }
}
