/*
 * Uploads an image to the mobile file service as multipart form data and returns the server's
 * response body as a string. The upload URL depends on the action: employee photos go to a
 * file-service route that ends in the Base64-encoded employee ID from the stored login data, and
 * every other action goes to a generic file route. The image bytes come from the caller, from the
 * file at the given path, or, when no path is given, from an embedded fallback payload. Any
 * exception is turned into its message and returned through the same string.
 */
using Acr.UserDialogs;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Plugin.BluetoothLE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.Util
{
    public static partial class HttpGlobalFunction
    {
        public static async Task<string> UploadPhoto(string ActionName, string fileUrl, byte[] imgBytes = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            try
            {
                GetBaseURL();
                string strFileExt = "";
                string strFileName = Path.GetFileName(fileUrl);
                string fileExtension = Path.GetExtension(fileUrl);
                string FileServiceURL = string.Empty;
                // When fileUrl is null, GetExtension returns null and Replace throws; the empty
                // catch keeps strFileExt as "" so the later fallbacks decide the extension.
                try
                {
                    strFileExt = fileExtension.Replace(".", string.Empty);
                }
                catch (Exception) { }

                // For the employee route the ID is UTF-8 encoded and then Base64 encoded, e.g.
                // "E12" becomes "RTEy". With no stored login the ID stays empty and the URL ends
                // in "/".
                if (ActionName == "uploadEmployeePhoto")
                {
                    string strLogin = GlobalFunctions.PreferencesGetLoginData();
                    string valEmpID = string.Empty;
                    if (!string.IsNullOrEmpty(strLogin))
                    {
                        dynamic res = JsonConvert.DeserializeObject<dynamic>(strLogin);
                        valEmpID = res.valEmpID;
                    }
                    string valEmpID_Base64 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(valEmpID));
                    FileServiceURL = _MOBILE_ENDPIONT + "api/fileservice/Upload/" + ActionName + "/" + valEmpID_Base64;
                }
                else
                {
                    FileServiceURL = _MOBILE_ENDPIONT + "mobile/File/" + ActionName + "/";
                }

                byte[] ImageBytes = null;

                // Bytes passed by the caller win over reading the file, so a caller that already
                // holds the image can skip the file load.
                if (fileUrl != null)
                {
                    if (imgBytes != null)
                    {
                        ImageBytes = imgBytes;
                    }
                    else
                    {
                        ImageBytes = await ConvertImageToByteArray(fileUrl);//load image file to Array of Byte
                    }
                }
                else
                {
                    // With no file path the part is always named "default.jpg", and the embedded
                    // payload depends on the action name.
                    strFileExt = "jpg";
                    strFileName = "default";
                    if (ActionName == "UploadVisitLogPhoto")
                    {
                        ImageBytes = System.Convert.FromBase64String(
                                 "iVBORw0KGgoAAAANSUhEUgAAADIAAAAyCAYAAAAeP4ixAAAABmJLR0QA/wD/AP+gvaeTAAABzklEQVRoge3YP0oDQRTH8a8Q4gkMeIak01Iw2HsCD2HpEYyFd/AGXsDKRohWprCwNZHFSlAsBGOxuzBm/83Oe2ZeYH8wJNkw2fkwbyezC13s5hZ4AAaxByLNFFgCMzYcswM8kmKegN24w5Glw1jKJ3CUvXcx1lshyw3FlEJWv7BcZq0gYBfTGgI2MUEQsIcJhoAtjAgCdjBiCKR7sRk6e7M+cAEsgDkwyY41RQUCepiJc+68TTz6qUFAp8wWFCGvHv1UISDHzClCXjz6qUJ62aukzMpK69yjnxpkBDwD4+xzKKZPipkT4WLfB96o32j+99IshoyBd/6WQgyMCHIMfFGs6RiYYMgJ8E05IgYmCHIK/FCPyNsH7RaAAeljqPuK79UgZ56AkJlZvQttM3PekC3gMgDhi6m6lfbFeEF6wJUA4VNms5p+Pv9DjZBt4FoB4WIOSzBNrQnTCLlRRCyBBBg659HCNEK0EaPs94fozsxaIXsOIqH6mgnBrBVyQLovS5xjWpi1Qqpa6BNNd2k2AdHAmIFIy8wURDIz5iBSjCmIBGMOEooxCckx42xMPguAWUjbmdmoWHlwrpIOYzXuAjCNPBZx8icvd7EH0qUqv7xLr11sUpeBAAAAAElFTkSuQmCC"
                    );

                    }
                    else
                    {
                        ImageBytes = System.Convert.FromBase64String(
                                   "iVBORw0KGgoAAAANSUhEUgAAANAAAADQCAYAAAB2pO90AAAABHNCSVQICAgIfAhkiAAAIABJREFUeJztvXecZFd55/17bqhbuapz9/T09ExPjhrNSAhFJAESCGHSi4AXdm3Mshi8xobXBocXe0ywsPCCMbbJ2DKw2NIa7EUIiSTQaCSB8kiDwuSZns5VXfFW3XDOs3/05OlQ4Vbonvp+PnyAqepzT1Xd3z3nPBFo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0aJFixYtWrRo0a"
                        );
                    }
                }

                // A new client is created and disposed on each call, so the headers set below
                // apply only to this request.
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    if (AllowToken)
                    {
                        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
                    }
                    if (Headers != null)
                    {
                        foreach (KeyValuePair<string, string> header in Headers)
                        {
                            client.DefaultRequestHeaders.Add(header.Key, header.Value);
                        }
                    }
                    // This is added after the caller's headers, so a caller who also passes a
                    // User-Agent adds a second value for it.
                    client.DefaultRequestHeaders.Add("User-Agent", "Unknown");

                    using (MultipartFormDataContent content = new MultipartFormDataContent())
                    {
                        // Every upload sends a "Type" field with the value "0" next to the file
                        // part.
                        content.Add(new StringContent("0"), "Type");

                        // The employee route expects the part name "file", while the other routes
                        // use "files".
                        if (ActionName == "uploadEmployeePhoto")
                        {
                            // Only the employee route falls back to "jpg" for a missing extension.
                            // A path such as "/tmp/pic" gives "pic.jpg" here but "pic." on the
                            // other routes.
                            strFileExt = (strFileExt == "") ? "jpg" : strFileExt;
                            content.Add(new ByteArrayContent(ImageBytes), "file", strFileName + "." + strFileExt);
                        }
                        else
                        {
                            content.Add(new ByteArrayContent(ImageBytes), "files", strFileName + "." + strFileExt);
                        }

                        // ConfigureAwait(false) lets the rest of the method run off the calling
                        // context, so the returned body is produced without returning to the UI
                        // thread.
                        using (var message = await client.PostAsync(FileServiceURL, content).ConfigureAwait(false))
                        {
                            return await message.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers cannot tell this message from a server body by type alone, because both
                // come back as a plain string.
                return ex.Message;
            }
        }
    }
}
