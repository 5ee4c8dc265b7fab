using System;
using System.Reflection;
using System.Resources;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObveRia.Helpers
{
    /// <summary>
    /// XAML {i18n:Translate Key}: the AppResources string of Key for the current language
    /// (CrossMultilingual.Current.CurrentCultureInfo); a key the resources lack shows as itself.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        const string ResourceId = "ObveRia.Resources.AppResources";

        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(
            () => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return string.Empty;

            return GetValueFromDic(Text, Text);
        }

        /// <summary>
        /// The string of key for the current language, or defaultValue when there is none.
        /// </summary>
        public static string GetValueFromDic(string key, string defaultValue)
        {
            return ResMgr.Value.GetString(key, CrossMultilingual.Current.CurrentCultureInfo) ?? defaultValue;
        }

        // Strings read as TranslateExtension.X (C# and XAML x:Static).
        public static string welcome => GetValueFromDic("welcome", "Welcome");
        public static string myCalendar => GetValueFromDic("myCalendar", "My Calendar");
        public static string lblDashboard => GetValueFromDic("lblDashboard", "Dashboard");
        public static string bookmarks => GetValueFromDic("bookmarks", "Bookmarks");
        public static string paySlips => GetValueFromDic("paySlips", "Payslips");
        public static string AvailableLeave => GetValueFromDic("AvailableLeave", "Available Leave");
        public static string Loan => GetValueFromDic("Loan", "Loan");
        public static string autoCheckIn => GetValueFromDic("autoCheckIn", "Auto Check In");
        public static string lblWorkPending => GetValueFromDic("lblWorkPending", "Work Pending");
        public static string CheckIn => GetValueFromDic("CheckIn", "Check In");
        public static string CheckOut => GetValueFromDic("CheckOut", "Check Out");
        public static string mustfill => GetValueFromDic("mustfill", "Please fill in all required fields.");
        public static string SSO => GetValueFromDic("SSO", "Single sign-on");
        public static string EmployeeCode => GetValueFromDic("EmployeeCode", "Employee Code");
        public static string ok => GetValueFromDic("ok", "OK");
        public static string cancel => GetValueFromDic("cancel", "Cancel");
    }

    /// <summary>
    /// Strings read in XAML as {x:Static i18n:i18n.X}.
    /// </summary>
    public static class i18n
    {
        public static string AttendApproveEmptyMessage => TranslateExtension.GetValueFromDic("AttendApproveEmptyMessage", "You have no attendance request to approve.");
    }
}
