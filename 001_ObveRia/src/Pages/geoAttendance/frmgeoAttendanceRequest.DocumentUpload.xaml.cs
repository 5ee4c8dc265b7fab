/*
 * Lets the user pick a photo and uploads it to the attendance document endpoint, then returns a
 * value read from the server's reply. The media plugin picker is tried first, and the
 * Xamarin.Essentials picker is used only when that yields no photo. Both branches build the same
 * request from the stored user profile. A separate helper turns on the map's location display.
 */
using FFImageLoading.Svg.Forms;
using ObveRia.BLL;
using ObveRia.Entities.Attendance;
using ObveRia.Entities.Common;
using ObveRia.Entities.General;
using ObveRia.Pages.geoAttendance;
using ObveRia.Services;
using ObveRia.Util;
using ObveRia.Util.MapUtil;
using Microsoft.AppCenter.Crashes;
using Plugin.LocalNotification;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Pages.geoAttendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        /// <summary>
        /// Sets both the layer's Enabled flag and the map's MyLocationEnabled flag.
        /// </summary>
        private void EnableMyLocation() {
            MapSui.MyLocationLayer.Enabled = true;
            MapSui.MyLocationEnabled = true;
        }
        /// <summary>
        /// Returns wxe from the deserialised reply on a 200 response; any other code, or no photo
        /// from either picker, ends at the empty string.
        /// </summary>
        async Task<string> PickAndUploadDocumentAsync()
        {
            var photo = await CrossMedia.Current.PickPhotoAsync();
            if (photo != null)
            {
                // Uses the first profile entry's iqi. Convert.ToInt32 throws on non-numeric text,
                // and an empty list throws on indexing.
                var user = JsonStaticHelpers.Deserialise<wzi>(PullData.UserProfile.aed);
                var req = new bif
                {
                    wqz = Convert.ToInt32(user[0].iqi),
                    bec = "REQUEST"
                };
                var requestJson = JsonStaticHelpers.Serialise(req);

                // Sends the photo stream, the request JSON and the photo's path together.
                var response = await ApiService.PostDocument(photo.GetStream(), "attendance/UploadLeaveDocument", requestJson, photo.Path);
                if (response.ResponseCode == 200)
                {
                    return JsonStaticHelpers.Deserialise<wrt>(response.wpi).wxe;
                }
            }
            else
            {
                // This second picker gives the user another chance, so declining both pickers
                // returns "".
                var fileResult = await Xamarin.Essentials.MediaPicker.PickPhotoAsync();
                if (fileResult != null)
                {
                   var user = JsonStaticHelpers.Deserialise<wzi>(PullData.UserProfile.aed);
                    // The using declaration keeps the stream open until this block ends, which is
                    // after the awaited upload.
                    using var stream = await fileResult.OpenReadAsync();
                    var req = new bif
                    {
                        wqz = Convert.ToInt32(user[0].iqi),
                        bec = "REQUEST"
                    };
                    var requestJson = JsonStaticHelpers.Serialise(req);
                    var response = await ApiService.PostDocument(stream, "attendance/UploadLeaveDocument", requestJson, fileResult.FullPath);
                    if (response.ResponseCode == 200)
                    {
                        return JsonStaticHelpers.Deserialise<wrt>(response.wpi).wxe;
                    }
                }
            }
            return "";
        }
    }
}
