using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ObveRia.Models.Local;
using Xamarin.Essentials;

namespace ObveRia.Util
{
    public static partial class HttpGlobalFunction
    {
        /// <summary>
        /// Points the endpoints at the servers that sign-in stored (CSharpServerURL for the mobile
        /// API, VBServerURL for the service root), or at GlobalFunctions' setting before sign-in.
        /// </summary>
        public static void GetBaseURL()
        {
            string cSharpServerURL = Preferences.Get("CSharpServerURL", "");
            string vbServerURL = Preferences.Get("VBServerURL", "");
            _MOBILE_ENDPIONT = string.IsNullOrEmpty(cSharpServerURL) ? GlobalFunctions.BaseURL : cSharpServerURL;
            _SERVICEROOT_ENDPOINT = string.IsNullOrEmpty(vbServerURL) ? GlobalFunctions.BaseURLVB : vbServerURL;
        }

        /// <summary>
        /// Uploads the photo file at fileUrl as the multipart part "files" to
        /// mobile/File/&lt;ActionName&gt;/&lt;base64("IMG_&lt;timestamp&gt;/&lt;destinationFileName&gt;")&gt;, as
        /// UploadBase64Photo does for base64 data. The id of the entry the photo belongs to (attendance
        /// request, visit, task assignment or overtime request) and a matched beacon are sent as form
        /// fields.
        /// Returns the response body, or the exception message on failure.
        /// </summary>
        public static Task<string> UploadPhoto(string ActionName, string fileUrl, long attendancerequestid, string destinationFileName = "", bool AllowToken = false, Dictionary<string, string> Headers = null, BluetoothInfo bluetoothInfo = null)
        {
            return UploadPhotoFile(ActionName, fileUrl, attendancerequestid.ToString(), destinationFileName, AllowToken, Headers, bluetoothInfo);
        }

        /// <summary>
        /// Check-in/out photo of GPS attendance, with the beacon the check was matched to.
        /// </summary>
        public static Task<string> UploadAttendancePhoto(string ActionName, string fileUrl, long attendancerequestid, string destinationFileName = "", bool AllowToken = false, Dictionary<string, string> Headers = null, BluetoothInfo bluetoothInfo = null)
        {
            return UploadPhotoFile(ActionName, fileUrl, attendancerequestid.ToString(), destinationFileName, AllowToken, Headers, bluetoothInfo);
        }

        /// <summary>
        /// Check-in/out photo of a daily task assignment.
        /// </summary>
        public static Task<string> UploadDailyTaskPhoto(string ActionName, string fileUrl, string assignID, string destinationFileName = "", bool AllowToken = false, Dictionary<string, string> Headers = null, BluetoothInfo bluetoothInfo = null)
        {
            return UploadPhotoFile(ActionName, fileUrl, assignID, destinationFileName, AllowToken, Headers, bluetoothInfo);
        }

        /// <summary>
        /// Check-in/out photo of an overtime request.
        /// </summary>
        public static Task<string> UploadOTCheckInOutPhoto(string ActionName, string fileUrl, string RelatedEntryId, string destinationFileName = "", bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            return UploadPhotoFile(ActionName, fileUrl, RelatedEntryId, destinationFileName, AllowToken, Headers, null);
        }

        static async Task<string> UploadPhotoFile(string ActionName, string fileUrl, string id, string destinationFileName, bool AllowToken, Dictionary<string, string> Headers, BluetoothInfo bluetoothInfo)
        {
            try
            {
                GetBaseURL();
                string uploadedFilename = "IMG_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff");
                string theadingFilename = Convert.ToBase64String(Encoding.UTF8.GetBytes(uploadedFilename + "/" + destinationFileName));
                string UploadUrl = _MOBILE_ENDPIONT + "mobile/File/" + ActionName + "/" + theadingFilename;

                byte[] imageBytes = await ConvertImageToByteArray(fileUrl);
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    if (AllowToken)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
                    }
                    if (Headers != null)
                    {
                        foreach (KeyValuePair<string, string> pair in Headers)
                        {
                            client.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                        }
                    }
                    client.DefaultRequestHeaders.Add("User-Agent", "Unknown");

                    using (var content = new MultipartFormDataContent())
                    {
                        if (!string.IsNullOrEmpty(id))
                            content.Add(new StringContent(id), "id");
                        if (bluetoothInfo != null)
                        {
                            content.Add(new StringContent(bluetoothInfo.SerialNo ?? ""), "SerialNo");
                            content.Add(new StringContent(bluetoothInfo.DeviceName ?? ""), "DeviceName");
                            content.Add(new StringContent(bluetoothInfo.uuid ?? ""), "uuid");
                            content.Add(new StringContent(bluetoothInfo.MachineID ?? ""), "MachineID");
                        }
                        string fileExtension = System.IO.Path.GetExtension(fileUrl);
                        // No photo (the company asks for none): the check is sent without a file part.
                        if (imageBytes != null)
                            content.Add(new ByteArrayContent(imageBytes), "files", uploadedFilename + (string.IsNullOrEmpty(fileExtension) ? ".jpg" : fileExtension));
                        using (HttpResponseMessage message = await client.PostAsync(UploadUrl, content).ConfigureAwait(false))
                        {
                            return await message.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
