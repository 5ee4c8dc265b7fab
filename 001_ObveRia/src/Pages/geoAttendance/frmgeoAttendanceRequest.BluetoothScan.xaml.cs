/*
 * Handles Bluetooth LE detection for check-in and check-out on the attendance page. StartScan
 * makes sure the shared adapter is set and powered on, or asks the user through CheckBluetooth,
 * and then subscribes to scan results. Each result goes to ExecuteScanResult, which matches the
 * device against the view model's predefined list. On a match it stores the device in
 * geoAttendanceViewModel.detectedBLE, stops scanning and runs CheckIn or CheckOut on the main
 * thread. ShowMapUI and CloseMapUI slide the check-in panel and toggle its controls and the
 * bluetoothCheck flag.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageCircle.Forms.Plugin.Abstractions;
using ObveRia.Helpers;
using ObveRia.Models.Local;
using ObveRia.Services;
using ObveRia.ViewModels.geoAttendanceViewModel;
using Plugin.BluetoothLE;
using System.Reactive.Linq;
using ObveRia.Resources;
using System.Resources;
using Plugin.Multilingual;
using XF.Material.Forms.UI.Dialogs;
using MD = XF.Material.Forms.UI.Dialogs;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        private async Task StartScan(int Type)
        {
           
            // The adapter is created once and kept on the view model, so later calls reuse the
            // same instance.
            if (geoAttendanceViewModel.adapter == null)
            {
                geoAttendanceViewModel.adapter = CrossBleAdapter.Current;

            }

            // When Bluetooth is off, no scan starts; after the prompt, StartScan must be called
            // again.
            if (geoAttendanceViewModel.adapter.Status != AdapterStatus.PoweredOn)
            {
                await CheckBluetooth();
                return;
            }
            // Returning while a scan is active keeps a second subscription from being added.
            if (geoAttendanceViewModel.adapter.IsScanning)
                return;

            searchingMessage = resmgr.GetString("search", ci);
            lblBluetoothStatus.Text = searchingMessage;
            lblBluetoothStatus.IsVisible = true;

            // On iOS a one-second timer also runs BluetoothScanTimer; Device.StartTimer repeats it
            // for as long as that callback returns true.
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), BluetoothScanTimer);
            }
           
            // The subscription is not kept, and every result is handled with the Type given here:
            // 0 for check-in, anything else for check-out.
            geoAttendanceViewModel.adapter.Scan().Subscribe(scanResult =>
                {
                 ExecuteScanResult(scanResult, Type);
                }
                );

        }

        private void ExecuteScanResult(IScanResult scanResult, int Type)
        {
            try
            {
                var scan = scanResult;
                string Name = scan.Device.Name;
                BluetoothInfo btID = null;
                string UUID = "";
                if (Device.RuntimePlatform == Device.iOS)
                {

                    // Only the first advertised service UUID is used, and an empty list leaves
                    // UUID as an empty string.
                    var deviceUUIDs = scanResult.AdvertisementData.ServiceUuids;

                    if (deviceUUIDs.Count() > 0)
                    {
                        UUID = deviceUUIDs[0].ToString();
                    }
                    // On iOS a device matches by name first. If the entry has a stored uuid, it
                    // must equal the advertised one. If not, the advertised one is written into
                    // the shared entry. For example, an entry named X with no uuid that first sees
                    // UUID A stores A, and a later X advertising B is rejected.
                    btID = geoAttendanceViewModel.PredefineBluetoothDevices.Where(x => x.DeviceName == Name).FirstOrDefault();
                    if (btID != null)
                    {
                        if (!string.IsNullOrEmpty(btID.uuid))
                        {
                            if (btID.uuid != UUID)
                                btID = null;
                        }
                        else
                        {
                            btID.uuid = UUID;
                        }
                    }
                }
                else
                {
                    // Elsewhere the native device's Address property is read by reflection and
                    // compared with SerialNo. If the property is missing, the exception is
                    // swallowed and the result is ignored.
                    System.Reflection.PropertyInfo propertyinfoobj = scan.Device.NativeDevice.GetType().GetProperty("Address");
                    var valResult = propertyinfoobj.GetValue(scan.Device.NativeDevice).ToString();
                    Console.WriteLine("Device Name: " + Name + "Bluetooth Address: " + valResult);

                    btID = geoAttendanceViewModel.PredefineBluetoothDevices.Where(x => x.SerialNo == valResult).FirstOrDefault();
                }
                if (btID != null)
                {
                    // detectedBLE is set before the stop command runs, and isBluetoothTimerStop
                    // marks the match for the timer logic.
                    geoAttendanceViewModel.detectedBLE = btID;
                    geoAttendanceViewModel.StopScanCommand.Execute(null);
                    isBluetoothTimerStop = true;
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        try
                        {
                            // Errors from stopping the beacon scan are ignored so the check-in or
                            // check-out still proceeds.
                            BeconSDK.StopScan();
                        }
                        catch (Exception)
                        {

                        }
                    }
                    // Scan results may arrive off the UI thread, so page updates and the check-in
                    // or check-out call are marshalled to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        EnableInOutButton();
                        lblBluetoothStatus.IsVisible = false;
                        if (Type == 0)
                        {
                            CheckIn();
                        }
                        else
                        {

                            CheckOut();
                        }
                    });


                }

            }
            catch
            {

            }
        }

        private void ShowMapUI()
        {
            bluetoothCheck = true;
            // Moves the panel down by 290 units over 350 ms to reveal the map, and sets
            // bluetoothCheck while it is open.
            absCheckInOut.TranslateTo(0, 290, 350, null);
            imgUp.IsVisible = true;
            imgDown.IsVisible = true;
            imgUp.IsEnabled = true;
            imgDown.IsEnabled = true;
            stkCheckInLog.IsVisible = false;
            stkMap.BackgroundColor = Color.White;

        }

        private void CloseMapUI()
        {
            bluetoothCheck = false;
            // Reverses ShowMapUI: the panel returns to its original offset, and the log and
            // notification state are restored.
            absCheckInOut.TranslateTo(0, 0, 350, null).GetAwaiter();
            imgUp.IsVisible = false;
            imgDown.IsVisible = false;
            imgUp.IsEnabled = false;
            imgDown.IsEnabled = false;
            stkCheckInLog.IsVisible = true;
            stkMap.BackgroundColor = Color.FromHex("#063AB5");
            lblNoti.IsVisible = false;

        }


        /// <summary>
        /// Async task to check bluetooth
        /// </summary>
        /// <returns></returns>
        private async Task CheckBluetooth()
        {
            try
            {

                // Reads the status from CrossBleAdapter.Current directly, not from the adapter
                // stored on the view model.
                if (CrossBleAdapter.Current.Status != AdapterStatus.PoweredOn)
                {
                    message = resmgr.GetString("CheckBluetooth", ci);

                    titleMessage = "Bluetooth";
                    string txtOk = resmgr.GetString("Yes", ci);

                    string txtNo = resmgr.GetString("No", ci);

                    bool? isOk = false;

                    // The Material dialog is used when App._IsSupportXF is set, or on iOS when
                    // _IsSupportXF_Ios is false; otherwise the built-in alert is shown. Only an
                    // explicit true counts as consent.
                    if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                    {
                        isOk = await MaterialDialog.Instance.ConfirmAsync(message, titleMessage, txtOk, txtNo, config: App.alertDialogWarningConfig);
                    }
                    else
                    {
                        var _q = await DisplayAlert(titleMessage, message, txtOk, txtNo);
                        isOk = _q;
                    }
                    if (isOk == true)
                    {
                        // If settings can be opened, the method returns there. Otherwise the
                        // checkbox is cleared and the label asks the user to turn Bluetooth on
                        // manually.
                        if (CrossBleAdapter.Current.CanOpenSettings())
                        {
                            CrossBleAdapter.Current.OpenSettings();
                            return;
                        }
                        bluetoothcheckbox.IsChecked = false;
                        lblBluetooth.Text = "Turn On Bluetooth Manually";
                        lblBluetooth.TextColor = Color.OrangeRed;
                    }
                    else
                    {
                        // When the user declines, an explanation is shown and the label stays in a
                        // warning state.
                        titleMessage = "Bluetooth";
                        message = resmgr.GetString("OpenBluetooth", ci);

                        if (App._IsSupportXF || (Device.RuntimePlatform == Device.iOS && App._IsSupportXF_Ios == false))
                        {
                            await MaterialDialog.Instance.AlertAsync(message, titleMessage, "Ok", config: App.alertDialogWarningConfig);
                        }
                        else
                        {
                            await DisplayAlert(titleMessage, message, "OK");
                        }
                        lblBluetooth.Text = "Open Bluetooth to CheckIn/Out!";
                        lblBluetooth.TextColor = Color.OrangeRed;

                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
