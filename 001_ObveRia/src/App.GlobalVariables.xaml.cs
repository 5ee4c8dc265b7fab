/*
 * Keeps app-wide settings, feature switches, user session values, filter choices and cached lookup
 * lists as public static fields on the partial App class, so every page and service in the process
 * reads and writes the same copy without passing instances around. Each field is set only by its
 * inline initializer here, and one without an initializer starts at the C# default: false, 0, null
 * or DateTime.MinValue. The single property, CurrentApp, is a read-only view of a private field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ObveRia.Util;
using XF.Material.Forms.UI.Dialogs.Configurations;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ObveRia.Models.Local;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit;
using ObveRia.Services;
using Xamarin.CommunityToolkit.Extensions;


namespace ObveRia
{
    public partial class App : Application
    {
        #region global variables
        public static Boolean isUseInAppCamera = true;
        public static Boolean isRule = false;
        /// <summary>
        /// Kept as a string, not a bool, so a check must compare against text such as "0"; a check
        /// for true will not compile.
        /// </summary>
        public static string isCustomAttRequest = "0";
        public static bool _IsSupportXF = false;
        public static bool _IsSupportXF_Ios = false;
        public static bool _UseCheckInPhoto = false;
        public static bool _UseGPSCheckIn = false;
        public static bool _UseFingerPrintCheckIn = false;
        public static bool _UseFaceRecognition = false;
        /// <summary>
        /// Also a string flag starting at "0", so it follows the same text-comparison rule as
        /// isCustomAttRequest.
        /// </summary>
        public static string substituteLeave = "0";
        public static bool _needTokenExpireCheck = true;
        public static bool _UseMobileCheckInOutPhoto = true;
        public static bool _UseMobileOTCheckInOutPhoto = true;
        public static bool _IsUpDateAvailable = false;

        /// <summary>
        /// All three dialog configurations start null, so code that shows an alert with one of them
        /// must allow for null until it is assigned.
        /// </summary>
        public static MaterialAlertDialogConfiguration alertDialogDangerConfig = null;
        public static MaterialAlertDialogConfiguration alertDialogSuccessConfig = null;
        public static MaterialAlertDialogConfiguration alertDialogWarningConfig = null;

        /// <summary>
        /// Both sizes start at 0; dividing a double by one before it is set gives Infinity or NaN,
        /// not an exception, for example 100 / 0 gives Infinity.
        /// </summary>
        public static double _SCREEN_WIDTH = 0;
        public static double _SCREEN_HEIGHT = 0;

        public static List<ObveRia.Models.Local.ApplicationMenu> APPLICATION_MENU = new List<ObveRia.Models.Local.ApplicationMenu>();
        public static string _DEVICE_ID = "";
        public static string _NOTI_TOKEN = "";
        public static Boolean Gender = false;
        /// <summary>
        /// Seeded with an empty "data" array, so _NOTI_DATA["data"] returns an empty JArray rather
        /// than null, and items can be added to it at once.
        /// </summary>
        public static JObject _NOTI_DATA = new JObject { ["data"] = new JArray() };
        public static string DownloadedAttendanceList = "";

        public static string _PAGE = "";
        public static int _PAGE_ID = 0;
        public static string _APPTHEME = "dark";

        public static string strLoginUsername = "";

        /// <summary>
        /// Starts null, not empty like the other strings, so a check for string.Empty alone misses
        /// the unset case.
        /// </summary>
        public static string strLoginUserPhoto_Base64String = null;

        public static string LoginEnrollNumber = "";
        public static int logInEmployeeID = 0;

        public static int LanguageStatus = 0;

        public static Boolean _UseOTCheckInPhoto = false;
        public static Boolean _UseOTGPSCheckIn = false;

        /// <summary>
        /// These collections raise change events on Add, Remove and Clear, so bound views update in
        /// place; assigning a new collection to the static field sends no notification to views
        /// still bound to the old one.
        /// </summary>
        public static ObservableCollection<Company> Companies = new ObservableCollection<Company>();
        public static ObservableCollection<Department> Departments = new ObservableCollection<Department>();
        public static ObservableCollection<Designation> Designations = new ObservableCollection<Designation>();
        public static ObservableCollection<ObveRia.Models.Local.Location> Locations = new ObservableCollection<ObveRia.Models.Local.Location>();
        public static ObservableCollection<ShiftName> Shifts = new ObservableCollection<ShiftName>();
        public static string gender = string.Empty;

        public static ObservableCollection<PeopleDirectoryTeams> PeopleDirectoryTeams = new ObservableCollection<PeopleDirectoryTeams>();

        /// <summary>
        /// Starts as an empty list, so a read by index fails until values are added.
        /// </summary>
        public static List<Double> LocationList = new List<Double>();
        public static string _UseBluetooth = "0";
        public static bool _IsExpirePassword = false;
        public static int _PasswordExpireDays = 0;
        public static Boolean isDarkMode = false;
        public static ObservableCollection<ClaimLabel> ClaimLabels = new ObservableCollection<ClaimLabel>();
        public static ObservableCollection<ClaimRequestType> ClaimRequestTypes = new ObservableCollection<ClaimRequestType>();
        public static int AnimationSpeed = 250;

        /// <summary>
        /// The fields from here down have no initializer, so the bools start false, the numbers 0
        /// and the strings null.
        /// </summary>
        public static bool _UseXamarinGPS;
        public static string TimeFormat;
        public static bool _ShowDOBYear;
        public static bool isAttIncludeResignthisMonth;
        public static bool isLeaveIncludeResignthisMonth;
        public static bool isOTIncludeResignthisMonth;
        public static string _OtApproveType;
        public static string UpdateMessage;
        public static string UpdateAllowRelievingOT;
        public static string UpdateRestrictedSelectShift;
        public static string UpdateReasonMandatory;
        public static string UpdateUsePayslipPassword;
        public static bool maleselect;
        public static bool femaleselect;
        public static bool includeresign;
        public static bool includeresignmonthlonly;
        public static bool includeactive;
        public static bool includeinactive;
        public static bool includeresignthismonth;
        public static int serviceMonth;
        public static int serviceMstatus;

        /// <summary>
        /// The date filters start at DateTime.MinValue, so comparing a real date against an unset
        /// bound behaves as if the bound were the earliest possible date.
        /// </summary>
        public static DateTime fromdoe;
        public static DateTime todoe;
        public static DateTime fromdor;
        public static DateTime todor;

        public static DateTime claimFromDate;
        public static DateTime claimToDate;

        public static string EmpID;
        public static string OtpPrefix;

        public static bool UpdateStatus;
        public static bool IsPlayServicesAvailable;

        public static double OSVersion;
        public static int _VisitFilterStatus;
        public static int _DashboardDailyTaskFilterStatus;
        public static bool _UseTwoFactor;
        public static bool _UseCustomOpenStreetMap;
        public static bool _RequirePasswordChange;
        public static bool RequirePayslipPasswordChange;
        public static bool ChangedTheme;
        public static DateTime DOB;
        /// <summary>
        /// Returns the private app field, which has no initializer here, so it yields null until
        /// app is assigned.
        /// </summary>
        public static Application CurrentApp => app;
        private static Application app;
        public static bool _RestrictedRequesterUpdate;
        /// <summary>
        /// A separate field from _DEVICE_ID; both start empty, and setting one leaves the other
        /// unchanged.
        /// </summary>
        public static string deviceId = "";
        public static string appTypeeId = "";
        public static string PopupHeader_Message = "";
        public static bool gpsStatus = true;
        /// <summary>
        /// Starts at 5 and is a plain int, so any wait or timer built from it must convert it to
        /// the unit it expects.
        /// </summary>
        public static int _TimeForLocatingInterval = 5;
        #endregion
    }
}
