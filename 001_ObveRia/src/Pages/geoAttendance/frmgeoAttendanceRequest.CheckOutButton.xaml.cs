/*
 * Responds to the out-time button: it logs an event, then either runs a Bluetooth scan or calls
 * CheckOut straight away, depending on the Bluetooth checkbox.
 */
using Newtonsoft.Json;
using Plugin.BluetoothLE;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MvvmHelpers;
using PCLStorage;
using System.Net.Sockets;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using System.Net.NetworkInformation;
using System.Net.Http;
using FFImageLoading.Helpers;
using ObveRia.Services;


namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        private async void btnOutTimeClicked(object sender, EventArgs args)
        {
            EventLog("2");
            if (bluetoothcheckbox.IsChecked == true)
            {
                // The shared checkInOutType field is set to 1 before the scan and also passed to
                // StartScan.
                checkInOutType = 1;
                await StartScan(checkInOutType);
            }
            else
            {
                // This call is not awaited; the handler returns without waiting.
                CheckOut();
            }
        }
    }
}
