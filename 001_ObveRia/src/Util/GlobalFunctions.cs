using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObveRia.Util
{
    /// <summary>
    /// App-wide helpers: where the HR server is, stored settings, and small encoders.
    /// </summary>
    public static partial class GlobalFunctions
    {
        static JObject _appSettings;

        /// <summary>
        /// The HR server for the mobile API. It comes from the embedded appsettings.json, and the
        /// environment variable OBVERIA_BASE_URL overrides it. Always ends with "/".
        /// </summary>
        public static string BaseURL => ServerSetting("BaseURL");

        /// <summary>
        /// The HR server for the service root, from the same setting as BaseURL.
        /// </summary>
        public static string BaseURLVB => ServerSetting("BaseURLVB");

        static string ServerSetting(string key)
        {
            string url = Environment.GetEnvironmentVariable("OBVERIA_BASE_URL");
            if (string.IsNullOrEmpty(url))
            {
                if (_appSettings == null)
                {
                    var assembly = typeof(GlobalFunctions).Assembly;
                    string name = assembly.GetManifestResourceNames().First(n => n.EndsWith("appsettings.json"));
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                        _appSettings = JObject.Parse(reader.ReadToEnd());
                }
                url = (string)_appSettings[key];
            }
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>
        /// Reads a value from the legacy application settings (Application.Properties); "" when
        /// it is not there.
        /// </summary>
        public static string ReadAppSetting(string key)
        {
            if (Application.Current != null && Application.Current.Properties.TryGetValue(key, out object value) && value != null)
                return value.ToString();
            return "";
        }

        /// <summary>
        /// Writes a value to the legacy application settings (Application.Properties).
        /// </summary>
        public static void WriteAppSetting(string key, string value)
        {
            if (Application.Current == null)
                return;
            Application.Current.Properties[key] = value;
            Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// The stored copy of the sign-in reply's data object as JSON; "" before sign-in.
        /// </summary>
        public static string PreferencesGetLoginData()
        {
            return Preferences.Get("login_data", "");
        }

        /// <summary>
        /// The chosen language, "English" or "Myanmar"; "" before one is chosen.
        /// </summary>
        public static string PreferencesGetLanguage()
        {
            return Preferences.Get("selectedLang", "");
        }

        /// <summary>
        /// AES-256 in CBC mode with PKCS7 padding. The key and IV are the UTF-8 bytes of the given
        /// strings, zero-padded or cut to 32 and 16 bytes. Returns the cipher text as Base64.
        /// </summary>
        public static string Encrypt_CBC_256(string plainText, string key, string iv)
        {
            byte[] keyBytes = new byte[32];
            byte[] ivBytes = new byte[16];
            byte[] k = Encoding.UTF8.GetBytes(key);
            byte[] v = Encoding.UTF8.GetBytes(iv);
            Array.Copy(k, keyBytes, Math.Min(k.Length, keyBytes.Length));
            Array.Copy(v, ivBytes, Math.Min(v.Length, ivBytes.Length));
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = keyBytes;
                aes.IV = ivBytes;
                using (var encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText ?? "");
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }

        /// <summary>
        /// Reports a caught exception to the crash reports.
        /// </summary>
        public static void SendToAppCenter(this Exception ex)
        {
            Crashes.TrackError(ex);
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes of the text.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
        }

        /// <summary>
        /// Date format for a date of birth shown with its year.
        /// </summary>
        public static string GetCustomDateFormat()
        {
            return "dd MMM yyyy";
        }

        /// <summary>
        /// Date format for a date of birth shown without its year.
        /// </summary>
        public static string GetCustomDateFormatWithoutYear()
        {
            return "dd MMM";
        }

        /// <summary>
        /// True when the picked photo is a .jpeg, .jpg or .png file.
        /// </summary>
        public static bool CheckImageFileType(FileResult file)
        {
            string ext = Path.GetExtension(file.FileName).ToLowerInvariant();
            return ext == ".jpeg" || ext == ".jpg" || ext == ".png";
        }

        /// <summary>
        /// True when the picked photo is at most 10 MB.
        /// </summary>
        public static bool CheckImageFileSize(FileResult file)
        {
            return new FileInfo(file.FullPath).Length <= 10 * 1024 * 1024;
        }
    }
}
