/*
 * Sends the app's HTTP traffic to its backend: two multipart uploads of Base64-encoded images and
 * three JSON-style requests (two POSTs, one GET), each using its own HttpClient that is disposed
 * when the call ends. Every method calls GetBaseURL and then reads the shared static endpoint
 * fields (_MOBILE_ENDPIONT, and _SERVICEROOT_ENDPOINT for the POSTs' "service" route). Each adds a
 * myOrigin header, plus a Bearer header from the shared _ACCESS_TOKEN when AllowToken is set. The
 * two POST methods store a refreshed token taken from a newToken response header, so later
 * token-bearing calls use it. Most failures come back as strings rather than exceptions, so
 * callers must check the returned text before treating it as a response body.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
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

        #region Http Upload File

       

        /// <summary>
        /// Decodes fileUrl as Base64 and posts the bytes as a single multipart part named "files"
        /// to mobile/File/&lt;ActionName&gt;/&lt;encoded name&gt;, returning the response body as
        /// text. The last path segment carries both the generated name and destinationFileName, so
        /// the server sees them even before reading the multipart part.
        /// </summary>
        public static async Task<string> UploadBase64Photo(string ActionName, string fileUrl, long attendancerequestid, string destinationFileName="", bool AllowToken=false, Dictionary<string,string> Headers=null)
        {
            try
            {
                // Runs before _MOBILE_ENDPIONT is read to build the upload URL.
                GetBaseURL();
                //Convert Base64String to byte[]
                string dateTimeStr = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff");
                string uploadedFilename = "IMG_" + dateTimeStr;

                var theadingFilename = "";
                    // Base64 of the UTF-8 text "IMG_<timestamp>/<destinationFileName>"; for
                    // example, destinationFileName "jpg" encodes "IMG_<timestamp>/jpg", and the
                    // default empty value encodes text that ends in "/".
                    theadingFilename =  Convert.ToBase64String(Encoding.UTF8.GetBytes(uploadedFilename + "/" + destinationFileName));

                String UploadUrl = _MOBILE_ENDPIONT + "mobile/File/" + ActionName + "/" + theadingFilename;

                byte[] imageBytes = null;
                // Text that is not valid Base64 throws FormatException here; the catch below then
                // returns that exception's message as the result.
                imageBytes = Convert.FromBase64String(fileUrl);
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // Added before the caller's Headers, so a caller-supplied myOrigin is sent as
                    // a second value, not a replacement.
                    client.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    if (AllowToken)
                    {
                        client.DefaultRequestHeaders.Authorization = new
                               AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
                    }
                    if (Headers != null)
                    {
                        foreach (KeyValuePair<string, string> pair in Headers)
                        {
                            client.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                        }
                    }
                    // Added after the caller's Headers, so a caller-supplied User-Agent is sent
                    // alongside "Unknown".
                    client.DefaultRequestHeaders.Add("User-Agent", "Unknown");

                    using (var content = new MultipartFormDataContent())
                    {
                        // The multipart file name is "IMG_<timestamp>.<destinationFileName>", so
                        // destinationFileName acts as the extension: "png" gives
                        // "IMG_<timestamp>.png", and an empty value leaves a trailing dot.
                        content.Add(new ByteArrayContent(imageBytes), "files", uploadedFilename + "." + destinationFileName);
                        // The status code is not checked, so an error page or error JSON is
                        // returned exactly like a success body.
                        using (HttpResponseMessage message = await client.PostAsync(UploadUrl, content).ConfigureAwait(continueOnCapturedContext: false))
                        {
                            return await message.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including decoding, header or network errors, comes back as the
                // exception's message, not as an exception.
                return ex.Message;
            }
        }

        /// <summary>
        /// Same upload as the overload above, except the URL stops at
        /// "mobile/File/&lt;ActionName&gt;/" with no encoded name segment. The server therefore
        /// gets the file name only from the multipart part.
        /// </summary>
        public static async Task<string> UploadBase64Photo(string ActionName, string fileUrl, string destinationFileName = "", bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            try
            {
                GetBaseURL();
                //Convert Base64String to byte[]
                string UploadUrl = "";
                string dateTimeStr = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff");
                string uploadedFilename = "IMG_" + dateTimeStr;
                UploadUrl = _MOBILE_ENDPIONT + "mobile/File/" + ActionName + "/" ;

                byte[] imageBytes = null;
                imageBytes = Convert.FromBase64String(fileUrl);
  
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    if (AllowToken)
                    {
                        client.DefaultRequestHeaders.Authorization = new
                               AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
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
                        content.Add(new ByteArrayContent(imageBytes), "files", uploadedFilename + "." + destinationFileName);
                        using (HttpResponseMessage message = await client.PostAsync(UploadUrl, content).ConfigureAwait(continueOnCapturedContext: false))
                        {
                            return await message.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion

        #region Http Request

        /// <summary>
        /// Posts PostDataObject as UTF-8 JSON and turns the response into a string. A success
        /// returns the body. Other outcomes return "404", "401", "ForceLogout", "false" or an
        /// "ERROR: " message, as traced below.
        /// </summary>
        public static async Task<string> HttpPostMobileApi(string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // Called outside the try block, so anything it throws reaches the caller instead of
            // becoming "false".
            GetBaseURL();
            string baseRoot = _MOBILE_ENDPIONT;
            string apiName = "mobile/" + ControllerName + "/" + ActionName;
            // A controller of exactly "service" switches to _SERVICEROOT_ENDPOINT with
            // "ServiceRequest/<ActionName>". For example, ("service", "Create") posts to
            // ServiceRequest/Create, while ("Profile", "Get") posts to mobile/Profile/Get.
            if (ControllerName == "service")
            {
                baseRoot = _SERVICEROOT_ENDPOINT;
                apiName = "ServiceRequest/" + ActionName;
            }
            // Stays "false" for any status not handled below and for a 401 whose message matches
            // neither known text.
            string ResultContent = "false";
            try
            {
                using (var ApiClient = new HttpClient())
                {
                    // apiName is relative and is resolved against this base by standard Uri rules.
                    // The base therefore needs a trailing "/", or its last path segment is
                    // replaced.
                    ApiClient.BaseAddress = new Uri(baseRoot);
                    ApiClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    ApiClient.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    if (AllowToken)
                    {
                        ApiClient.DefaultRequestHeaders.Authorization = new
                               AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
                    }
                    HttpResponseMessage response;
                    if (Headers != null)
                    {
                        foreach (KeyValuePair<string, string> pair in Headers)
                        {
                            ApiClient.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                        }
                    }
                    ApiClient.DefaultRequestHeaders.Add("User-Agent", "Unknown");
                    // With no JSON object the POST is sent with no body at all.
                    if (PostDataObject != null)
                    {
                        StringContent content = new StringContent(PostDataObject.ToString(), Encoding.UTF8, "application/json");
                        response = await ApiClient.PostAsync(apiName, content).ConfigureAwait(continueOnCapturedContext: false);
                    }
                    else
                        response = await ApiClient.PostAsync(apiName, null).ConfigureAwait(continueOnCapturedContext: false);
                    if (response.IsSuccessStatusCode)
                    {
                        // A success response may carry a refreshed token in a newToken header.
                        // Only its first value is used, and an empty value is ignored. It replaces
                        // _ACCESS_TOKEN and is saved under both preference keys, so later calls
                        // and later app sessions send it.
                        if (response.Headers.TryGetValues("newToken", out var newToken))
                        {
                            string token = newToken.First();
                            if (token != "")
                            {
                                _ACCESS_TOKEN = token;
                                Preferences.Set("access_token", _ACCESS_TOKEN);
                                Preferences.Set("accessToken", _ACCESS_TOKEN);
                            }
                        }
                        ResultContent = await response.Content.ReadAsStringAsync();
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // A 404 becomes "404" only while App._IsUpDateAvailable is set. Otherwise
                        // it is reported as a plain "false".
                        if (App._IsUpDateAvailable)
                            ResultContent = "404";
                        else
                            ResultContent = "false";
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // On 401 the body is read as JSON. A message of "Force Logout" maps to
                        // "ForceLogout" and "The Token has expired" maps to "401". Any other
                        // message, or a body that fails to parse (the empty catch), leaves
                        // "false".
                        try
                        {
                            dynamic responseToken = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                            if (responseToken != null)
                            {
                                if (responseToken.message == "Force Logout")
                                {
                                    ResultContent = "ForceLogout";
                                }
                                else if (responseToken.message == "The Token has expired")
                                    ResultContent = "401";
                            }
                        }
                        catch { }
                    }
                    else
                        ResultContent = "false";
                }
                return ResultContent;
            }
            catch (Exception ex)
            {
                // A WebException with a response returns "ERROR: " plus that response's body, and
                // one without a response returns "ERROR: " plus its message. Any other exception
                // type becomes "false".
                if (ex is WebException && ((WebException)ex).Response != null)
                    return "ERROR: " + new System.IO.StreamReader(((WebException)ex).Response.GetResponseStream()).ReadToEnd();
                else if (ex is WebException)
                    return ("ERROR: " + ex.Message.ToString());
                return "false";
            }
        }

        /// <summary>
        /// Same flow as HttpPostMobileApi, but the route prefix comes from ApiRoute instead of
        /// "mobile". Error handling is also flatter: 401 bodies are not inspected, and 404 maps to
        /// "404" regardless of App._IsUpDateAvailable.
        /// </summary>
        public static async Task<string> HttpPostSharedApi(string ApiRoute,string ControllerName, string ActionName, JObject PostDataObject = null, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            GetBaseURL();
            string baseRoot = _MOBILE_ENDPIONT;
            // For example, ("api", "Orders", "List") posts to api/Orders/List under
            // _MOBILE_ENDPIONT, unless ControllerName is "service".
            string apiName = ApiRoute + "/" + ControllerName + "/" + ActionName;
            if (ControllerName == "service")
            {
                baseRoot = _SERVICEROOT_ENDPOINT;
                apiName = "ServiceRequest/" + ActionName;
            }
            string ResultContent = "false";
            try
            {
                using (var ApiClient = new HttpClient())
                {
                    ApiClient.BaseAddress = new Uri(baseRoot);
                    ApiClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    if (AllowToken)
                    {
                        ApiClient.DefaultRequestHeaders.Authorization = new
                               AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
                    }
                    HttpResponseMessage response;
                    // Becomes true when the caller supplies its own myOrigin. The default is then
                    // skipped, so only the caller's value is sent.
                    bool originCheck = false;
                    if (Headers != null)
                    {
                        foreach (KeyValuePair<string, string> pair in Headers)
                        {
                            ApiClient.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                            if (pair.Key == "myOrigin")
                                originCheck = true;
                        }
                    }
                    if (!originCheck)
                        ApiClient.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    ApiClient.DefaultRequestHeaders.Add("User-Agent", "Unknown");

                    if (PostDataObject != null)
                    {
                        StringContent content = new StringContent(PostDataObject.ToString(), Encoding.UTF8, "application/json");
                        response = await ApiClient.PostAsync(apiName, content).ConfigureAwait(continueOnCapturedContext: false);
                    }
                    else
                        response = await ApiClient.PostAsync(apiName, null).ConfigureAwait(continueOnCapturedContext: false);
                    if (response.IsSuccessStatusCode)
                    {
                        if (response.Headers.TryGetValues("newToken", out var newToken))
                        {
                            string token = newToken.First();
                            if (token != "")
                            {
                                _ACCESS_TOKEN = token;
                                Preferences.Set("access_token", _ACCESS_TOKEN);
                                Preferences.Set("accessToken", _ACCESS_TOKEN);
                            }
                        }
                        ResultContent = await response.Content.ReadAsStringAsync();
                    }
                    else if (response.StatusCode == HttpStatusCode.InternalServerError
                        || response.StatusCode == HttpStatusCode.BadRequest
                        || response.StatusCode == HttpStatusCode.Unauthorized
                        || response.StatusCode == HttpStatusCode.Forbidden
                        || response.StatusCode == HttpStatusCode.RequestTimeout)
                    {
                        ResultContent = "false";
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        ResultContent = "404";
                    }
                    else
                        ResultContent = "false";
                }
                return ResultContent;
            }
            catch (Exception ex)
            {
                if (ex is WebException && ((WebException)ex).Response != null)
                    return "ERROR: " + new System.IO.StreamReader(((WebException)ex).Response.GetResponseStream()).ReadToEnd();
                else if (ex is WebException)
                    return ("ERROR: " + ex.Message.ToString());
                return "false";
            }
        }


        /// <summary>
        /// Sends a GET to "&lt;ApiRoute&gt;/&lt;ControllerName&gt;/&lt;ActionName&gt;/" under
        /// _MOBILE_ENDPIONT and returns the body on success. It has no "service" routing, no Accept
        /// header and no handling of newToken headers.
        /// </summary>
        public static async Task<string> HttpGetShareApi(string ApiRoute, string ControllerName, string ActionName, bool AllowToken = false, Dictionary<string, string> Headers = null)
        {
            // The trailing slash is always appended; for example, ("api", "Items", "All") requests
            // api/Items/All/.
            string apiName = ApiRoute + "/" + ControllerName + "/" + ActionName + "/";
            string ResultContent = "";
            try
            {
                GetBaseURL();
                using (var ApiClient = new HttpClient())
                {
                    ApiClient.BaseAddress = new Uri(_MOBILE_ENDPIONT);
                    if (AllowToken)
                    {
                        ApiClient.DefaultRequestHeaders.Authorization = new
                               AuthenticationHeaderValue("Bearer", _ACCESS_TOKEN);
                    }
                    HttpResponseMessage response;
                    bool originCheck = false;
                    if (Headers != null)
                    {
                        foreach (KeyValuePair<string, string> pair in Headers)
                        {
                            ApiClient.DefaultRequestHeaders.Add(pair.Key, pair.Value);
                            if (pair.Key == "myOrigin")
                                originCheck = true;
                        }
                    }
                    if (!originCheck)
                        ApiClient.DefaultRequestHeaders.Add("myOrigin", _myOrigin);
                    ApiClient.DefaultRequestHeaders.Add("User-Agent", "Unknown");

                    response = await ApiClient.GetAsync(apiName);
                    if (response.IsSuccessStatusCode)
                    {
                        ResultContent = await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        // HttpStatusCode.ToString gives the enum name, so a 404 yields "ERROR:
                        // NotFound " followed by the server's body.
                        string StatusCode = response.StatusCode.ToString();
                        string ServerResult = await response.Content.ReadAsStringAsync();
                        ResultContent = "ERROR: " + StatusCode + " " + ServerResult;
                    }
                }
                return ResultContent;

            }
            catch (WebException WebEx)
            {
                // Only WebException is caught here. Every other exception, including one from
                // GetBaseURL or the Uri constructor, propagates to the caller.
                if (WebEx.Response != null)
                    return "ERROR: " + new System.IO.StreamReader(WebEx.Response.GetResponseStream()).ReadToEnd();
                return ("ERROR: " + WebEx.Message.ToString());
            }
        }
        #endregion
    }
}
