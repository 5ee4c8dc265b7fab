/*
 * Posts a JSON login body and turns the reply into one status string for the caller: "true" on
 * success, "404" when the endpoint is not found, the server's error_description for other failed
 * status codes, or an exception message. On success it copies many fields from the reply's data
 * object into static App members and this class's _ACCESS_TOKEN and _PAGE_SIZE. It also saves
 * selected values to Xamarin.Essentials Preferences so they persist after the app restarts. It
 * then switches the app culture based on the returned language setting.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Multilingual;
using Xamarin.Essentials;

namespace ObveRia.Util
{
    public static partial class HttpGlobalFunction
    {
        public static async Task<string> PostAuthAsync(JObject data, System.Collections.Generic.Dictionary<string, string> Headers = null, string url = null)
        {
            string result = "false";
            try
            {
                // GetBaseURL runs before _MOBILE_ENDPIONT is read, so the base address is taken
                // only after that call.
                GetBaseURL();
                using (var ApiClient = new HttpClient())
                {
                    ApiClient.BaseAddress = new Uri(_MOBILE_ENDPIONT);
                    ApiClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    // Caller headers are added to the client's defaults before the fixed
                    // User-Agent, so each one goes with this single request.
                    if (Headers != null)
                    {
                        foreach (var item in Headers)
                        {
                            ApiClient.DefaultRequestHeaders.Add(item.Key, item.Value);
                        }
                    }

                    ApiClient.DefaultRequestHeaders.Add("User-Agent", "Unknown");
                    var httpContent = new StringContent(data.ToString(), Encoding.UTF8, "application/json");
                    var response = await ApiClient.PostAsync(url, httpContent).ConfigureAwait(false);

                    // The body is read before the status is checked because the success and
                    // generic-error branches both parse it as JSON.
                    result = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        dynamic jsonData = JsonConvert.DeserializeObject(result);
                        string gender = jsonData.data.Gender;
                        // Gender is left unchanged when missing or empty; an exact, case-sensitive
                        // "Male" sets true and any other text, such as "male" or "Female", sets
                        // false.
                        if (!string.IsNullOrEmpty(gender))
                        {
                            if (gender.Equals("Male"))
                            {
                                App.Gender = true;
                            }
                            else
                            {
                                App.Gender = false;
                            }
                        }
                        // The whole data object is saved under "login_data", so later readers of
                        // that key see the same fields used below.
                        Xamarin.Essentials.Preferences.Set("login_data", JsonConvert.SerializeObject(jsonData.data));
                        Xamarin.Essentials.Preferences.Set("access_token", jsonData.data.access_token.ToString());
                        _ACCESS_TOKEN = jsonData.data.access_token.ToString();
                        // gridPagingsize arrives as text or a number and becomes an int, for
                        // example "20" becomes 20, then is saved back as "20" under "page_size".
                        _PAGE_SIZE = Convert.ToInt32(jsonData.data.gridPagingsize.ToString());
                        App.isRule = jsonData.data.Rule;
                        App.substituteLeave = jsonData.data.IsAllowSubstituteLeave;
                        // These flags are true only when the field equals the string "1"; any
                        // other value, including a missing one, gives false.
                        App._UseCheckInPhoto = jsonData.data.UseCheckInPhoto == "1";
                        App._UseGPSCheckIn = jsonData.data.UseGPSCheckIn == "1";
                        App._UseOTCheckInPhoto = jsonData.data.UseOTCheckInPhoto == "1";
                        App._UseOTGPSCheckIn = jsonData.data.UseOTGPSCheckIn == "1";
                        App.TimeFormat = jsonData.data.TimeFormat;
                        App._OtApproveType = jsonData.data.OTApproveWithApproveType;
                        App._UseBluetooth = jsonData.data.UseBluetoothCheckIn;
                        // Two-factor use is the inverse case: it is true only when AuthOTP_status
                        // is "0".
                        App._UseTwoFactor = jsonData.data.AuthOTP_status == "0";
                        App.LanguageStatus = jsonData.data.LanguageStatus;
                        App._RestrictedRequesterUpdate = jsonData.data.RestrictedRequesterUpdate == "1";
                        App._RequirePasswordChange = jsonData.data.RequirePasswordChange;
                        App.RequirePayslipPasswordChange = jsonData.data.RequirePayslipPasswordChange;
                        App.DOB = jsonData.data.DOB;
                        App._ShowDOBYear = jsonData.data.ShowDOBYear == "1";
                        App.strLoginUsername = jsonData.data.userName;
                        // A LanguageStatus of 1 selects Myanmar and the "my" culture; every other
                        // value selects English and "en".
                        if (App.LanguageStatus==1)
                        {
                            Preferences.Set("selectedLang", "Myanmar");
                            var _SelectedLang = Preferences.Get("Myanmar", "");
                            CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("my");
                        }
                        else
                        {
                            Preferences.Set("selectedLang", "English");
                            var _SelectedLang = Preferences.Get("English", "");
                            CrossMultilingual.Current.CurrentCultureInfo = new System.Globalization.CultureInfo("en");

                        }


                        // The ServerURL value is Base64-decoded as UTF-8 text; the part before the
                        // first '@' is stored as VBServerURL and the part after it as
                        // CSharpServerURL.
                        string serverURLString = Convert.ToString(jsonData.data.ServerURL.ToString());
                        if (serverURLString.Length > 0)
                        {
                            string base64EncodedString = serverURLString;
                            var base64EncodedBytes = Convert.FromBase64String(base64EncodedString);
                            base64EncodedString = Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);
                            string VBServerURL = "";
                            string CSharpServerURL = "";

                            VBServerURL = base64EncodedString.Split('@')[0];
                            CSharpServerURL = base64EncodedString.Split('@')[1];

                            Preferences.Set("VBServerURL", VBServerURL);
                            Preferences.Set("CSharpServerURL", CSharpServerURL);
                        }
                        // Failures while reading the password-expiry fields are swallowed, so
                        // their absence does not stop the login from succeeding.
                        try
                        {
                            App._IsExpirePassword = jsonData.data.IsExpirePassword;
                            App._PasswordExpireDays = jsonData.data.ExpireDays;
                        }
                        catch
                        {

                        }

                        Preferences.Set("_UseCheckInPhoto", Convert.ToString(jsonData.data.UseCheckInPhoto));
                        Preferences.Set("_UseGPSCheckIn", Convert.ToString(jsonData.data.UseGPSCheckIn));
                        App.isCustomAttRequest = jsonData.data.CustomTimeAttRequest.ToString();
                        Preferences.Set("page_size", _PAGE_SIZE.ToString());
                        // "true" is set only after every field above is stored; an earlier
                        // exception goes to the catch and returns its message instead.
                        result = "true";
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                    {
                        result = "404";
                    }
                    else
                    {
                        // For failed status codes other than 404, the body is parsed as JSON and
                        // its error_description text is returned to the caller.
                        dynamic jsonData = JsonConvert.DeserializeObject(result);
                        result = jsonData.error_description.ToString();
                    }


                }
                return result;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                // The messages are compared as exact strings; two known network and SSL messages
                // are replaced with user-facing text, and any other message is returned as is.
                if (result == "An error occurred while sending the request")
                {
                    result = "Can't connect with server.Please check your internet connection.";
                } 
                else if (result == "The SSL connection could not be established, see inner exception.")
                {
                    result = "Connection Error.Please try again.";
                }
                return result;
            }
        }
    }
}
