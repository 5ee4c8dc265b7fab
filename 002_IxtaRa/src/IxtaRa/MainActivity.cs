/*
 * Hosts the Xamarin.Forms app. On creation it sets immersive full-screen flags, initializes Forms
 * and its plugins, asks for location, camera, phone and storage permissions, builds a device
 * identifier, copies the launching intent's page name and request id into static App fields,
 * registers notification channels and stores the push token. Lifecycle and input overrides reapply
 * the saved uiOptions flags so the system bars stay hidden. OnNewIntent sends a notification tap
 * either to the local notification plugin or to a detail page pushed onto the AppShell navigation
 * stack. Leaving with Back takes two presses within three seconds, and StartTimer resets the
 * counter between them.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Gms.Common;
using Android.Gms.Extensions;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics;
using CarouselView.FormsPlugin.Droid;
using Firebase.Iid;
using Firebase.Messaging;
using FFImageLoading.Forms.Platform;
using ObveRia.Models;
using ObveRia.Models.Local;
using ObveRia.Pages;
using ObveRia.Pages.Announcement;
using ObveRia.Pages.AttendanceApprove;
using ObveRia.Pages.AttendanceRequests;
using ObveRia.Pages.Birthday;
using ObveRia.Pages.ClaimApprove;
using ObveRia.Pages.ClaimRequests;
using ObveRia.Pages.LeaveApprove;
using ObveRia.Pages.LeaveRequests;
using ObveRia.Pages.OvertimeApprove;
using ObveRia.Pages.OvertimeRequests;
using ObveRia.Pages.Payslip;
using ObveRia.Pages.VisitCheckInOut;
using ObveRia.Util;
using ImageCircle.Forms.Plugin.Droid;
using Java.Util;
using Lottie.Forms.Droid;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.CrossPlatformTintedImage.Android;
using Plugin.LocalNotification;
using PCLStorage;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Services;
using SegmentedControl.FormsPlugin.Android;
using SkiaSharp.Views.Forms;
using Telerik.XamarinForms.Input;
using XF.Material.Droid;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Binding = Xamarin.Forms.Binding;

namespace IxtaRa
{
	/// <summary>
	/// SingleTask means a new launch of a running instance arrives through OnNewIntent instead of
	/// creating a second activity. Screen size and orientation changes are handled without
	/// recreating the activity, and the screen stays in portrait. MainLauncher is false, so this
	/// attribute adds no launcher entry for the activity.
	/// </summary>
	[Activity (Label = "ObveRia", Theme = "@style/Theme.Splash", MainLauncher = false, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : FormsAppCompatActivity
	{

		/// <summary>
		/// Log tag used when the push token is written to the debug log in OnCreate.
		/// </summary>
		const string TAG = "MainActivity";
		/// <summary>
		/// Assigned in OnCreate, so it refers to the most recently created instance.
		/// </summary>
		public static MainActivity Instance { get; private set; }

		/// <summary>
		/// Channel ids registered in CreateNotificationChannel; the two custom-sound ids get the
		/// localnoti_sound raw resource attached as their sound.
		/// </summary>
		internal static readonly string CHANNEL_ID = "my_notification_channel";
		internal static readonly string CustomSoundCHANNEL_ID = "obveria_customsoundnoti_channel";
		internal static readonly string InApp_CHANNEL_ID = "alarm";
		internal static readonly string InApp_CustomSoundCHANNEL_ID = "custom_alarm";
		internal static readonly int NOTIFICATION_ID = 100;
		internal static int _NOTI_ID = 0;

		/// <summary>
		/// Set in OnCreate to the absolute path of the public Downloads directory.
		/// </summary>
		static string fullDownloadPath = "";
		/// <summary>
		/// Combined system UI flags, computed once in OnCreate and written back to the decor view
		/// by most lifecycle and input overrides.
		/// </summary>
		public int uiOptions;
		/// <summary>
		/// Raised by OnActivityResult for request code 999 after GpsResult has been set;
		/// subscribers read GpsResult from the sender.
		/// </summary>
		public static EventHandler GpsResultHandler;
		public bool GpsResult;
		/// <summary>
		/// Order matters here: the Forms flags must be set before Forms.Init, and every Init must
		/// run before LoadApplication. Because the method is async void, the token is awaited only
		/// after LoadApplication has returned, so App code that runs during construction sees the
		/// earlier value of _NOTI_TOKEN.
		/// </summary>
		protected override async void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			fullDownloadPath = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).AbsolutePath.ToString();

			// Starts from the current flags and ORs in the immersive bits, so flags already set on
			// the view are kept.
			uiOptions = (int)Window.DecorView.SystemUiVisibility;
			uiOptions |= (int)SystemUiFlags.Immersive;
			uiOptions |= (int)SystemUiFlags.ImmersiveSticky;
			uiOptions |= (int)SystemUiFlags.Fullscreen;
			uiOptions |= (int)SystemUiFlags.HideNavigation;
			uiOptions |= (int)SystemUiFlags.LayoutHideNavigation;
			// The property is typed as StatusBarVisibility, so the int bit mask is cast back to
			// that type.
			Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
			// Display cutout modes exist from API 28; ShortEdges lets content extend into the
			// notch area along the short edges.
			if ((int)Android.OS.Build.VERSION.SdkInt >= 28)
            {
				Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.ShortEdges;
			}
			

			// Xamarin.Forms reads these flags during Forms.Init, so they must be set before that
			// call.
			Xamarin.Forms.Forms.SetFlags("UseLegacyRenderers");

			Xamarin.Forms.Forms.SetFlags("CarouselView_Experimental");
			Xamarin.Forms.Forms.SetFlags("IndicatorView_Experimental");
			Xamarin.Forms.Forms.SetFlags("RadioButton_Experimental");

			Xamarin.Forms.Forms.Init(this, bundle);
			Xamarin.Essentials.Platform.Init(this, bundle);
			UserDialogs.Init(this);
			TintedImageRenderer.Init();
			Xamarin.FormsMaps.Init(this, bundle);
			Popup.Init(this, bundle);

			// The Material library is initialized only on API 21 and above, and App._IsSupportXF
			// records that, so shared code can check whether Material controls are available.
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				ObveRia.App._IsSupportXF = true;
				XF.Material.Droid.Material.Init(this, bundle);
			}

			// Layouts that the Forms AppCompat host inflates for its toolbar and its tabs.
			FormsAppCompatActivity.ToolbarResource = Resource.Layout.toolbar;
			FormsAppCompatActivity.TabLayoutResource = Resource.Layout.tabs;
            Instance = this;

            ImageCircleRenderer.Init();
            CachedImageRenderer.Init(true);

            // API 23 and above needs runtime permissions and can colour the status bar. The
            // translucent flag is cleared so the colour set below actually shows.
            if ((int)Build.VERSION.SdkInt > 22)
            {
                Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.SetStatusBarColor(Color.Rgb(34, 65, 126));

                // The order matters: OnRequestPermissionsResult expects ReadPhoneState at index 3
                // of the results.
                string[] MY_PERMISSIONS = {
                    Manifest.Permission.AccessCoarseLocation,
                    Manifest.Permission.AccessFineLocation,
					Manifest.Permission.Camera,
					Manifest.Permission.ReadPhoneState,
					Manifest.Permission.WriteExternalStorage,
					Manifest.Permission.ReadExternalStorage
				};

                // Only the first missing permission triggers one request for the full set, using a
                // request code from 0 to 5. OnRequestPermissionsResult reads ReadPhoneState from
                // index 3 whatever the code.
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessFineLocation) != Permission.Granted)
                {
                    RequestPermissions(MY_PERMISSIONS, 0);
                }

                else if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessCoarseLocation) != Permission.Granted)
                {
                    RequestPermissions(MY_PERMISSIONS, 1);
                }

				else if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera) != Permission.Granted)
                {
                    RequestPermissions(MY_PERMISSIONS, 2);
                }
                

                else if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadPhoneState) != Permission.Granted)
                {
                    RequestPermissions(MY_PERMISSIONS, 3);
                }

                else if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    RequestPermissions(MY_PERMISSIONS, 4);
                }

                else if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    RequestPermissions(MY_PERMISSIONS, 5);
                }
                else
                {
                    // When every permission is already granted, the identifier is built right
                    // away; otherwise OnRequestPermissionsResult builds it once the user answers.
                    ObveRia.App._DEVICE_ID = GetIdentifier();
                }
            }

            CrossCurrentActivity.Current.Activity = this;
            // The page fields are reset first so that a launch without extras does not keep a page
            // left over from an earlier launch.
            ObveRia.App._PAGE = "";
            ObveRia.App._PAGE_ID = 0;

            if (Intent.Extras != null)
            {
                ObveRia.App._PAGE = Intent.Extras.GetString("form_name");
                Console.WriteLine(ObveRia.App._PAGE);
                Console.WriteLine("succ");
                // Convert.ToInt32 on a null string gives 0, so a missing request_id becomes page
                // id 0.
                ObveRia.App._PAGE_ID = Convert.ToInt32(Intent.Extras.GetString("request_id"));
            }

            // Converts pixels to density-independent units, e.g. 1080 px at density 2.625 gives
            // 411.
            ObveRia.App._SCREEN_WIDTH = (int)(Resources.DisplayMetrics.WidthPixels / Resources.DisplayMetrics.Density);
            ObveRia.App._SCREEN_HEIGHT = (int)(Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density);
            // The channels are registered before the app loads, so notifications posted during
            // startup already have a channel on API 26 and above.
            CreateNotificationChannel();

            // On an unresolvable error IsPlayServicesAvailable also calls Finish, but OnCreate
            // still continues to load the app.
            if (IsPlayServicesAvailable())
            {
                ObveRia.App.IsPlayServicesAvailable = true;
            }
            LoadApplication(new ObveRia.App());
            // Sets the startup drawable as the window background behind the Forms content.
            Window.DecorView.Background = Resources.GetDrawable(Resource.Drawable.Startup);
#pragma warning disable CS0618 // Type or member is obsolete
            try
            {
                // Any failure while getting the token is swallowed, which leaves _NOTI_TOKEN
                // unchanged.
                string deviceToken = (await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>()).Token;
                Log.Debug(TAG, "InstanceID token: " + deviceToken);

                ObveRia.App._NOTI_TOKEN = deviceToken;
            }
            catch (Exception ex)
            {

           }
#pragma warning restore CS0618 // Type or member is obsolete


        }
        
       

        /// <summary>
        /// Deserializes an AlarmModel from the notification data and cancels the posted
        /// notification with its NotificationId when today does not match the alarm's day rule.
        /// alarmtype 1 keeps weekdays only, e.g. it is cancelled on Saturday. Type 2 keeps weekends
        /// only, e.g. it is cancelled on Tuesday. Type 3 checks the per-day flags. The mute check
        /// that follows runs on its own and can cancel the same id again. Bad JSON, a null model
        /// and parse errors all end in the empty catch.
        /// </summary>
        private void ExecuteNotificationReceived(NotificationReceivedEventArgs e)
        {
            try
            {
                var dt = System.DateTime.Now;
                var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
                AlarmModel localModel = JsonConvert.DeserializeObject<AlarmModel>(e.Data);

                if (localModel.alarmtype == 1)
                {
                    if (dt.DayOfWeek == DayOfWeek.Sunday || dt.DayOfWeek == DayOfWeek.Saturday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                }
                else if (localModel.alarmtype == 2)
                {
                    if (dt.DayOfWeek != DayOfWeek.Sunday && dt.DayOfWeek != DayOfWeek.Saturday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                }
                else if (localModel.alarmtype == 3)
                {
                    //due to selectable days | Normal Selection

                    if (dt.DayOfWeek == DayOfWeek.Sunday && !localModel.Sunday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                    else if (dt.DayOfWeek == DayOfWeek.Monday && !localModel.Monday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                    else if (dt.DayOfWeek == DayOfWeek.Tuesday && !localModel.Tueday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                    else if (dt.DayOfWeek == DayOfWeek.Wednesday && !localModel.Wednesday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                    else if (dt.DayOfWeek == DayOfWeek.Thursday && !localModel.Thursday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                    else if (dt.DayOfWeek == DayOfWeek.Friday && !localModel.Friday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }
                    else if (dt.DayOfWeek == DayOfWeek.Saturday && !localModel.Saturday)
                    {
                        notificationManager.Cancel(localModel.NotificationId);
                    }

                }

                // ismute 1 stands for the check-in reminder and 2 for the check-out reminder;
                // other values skip this step.
                if (localModel.ismute == 1)
                {
                    /*cancel checkin notification */
                    var _LastUpdatedDate = Xamarin.Essentials.Preferences.Get("LastCheckInDate", "");

                    if (!string.IsNullOrEmpty(_LastUpdatedDate))
                    {
                        // If the stored date is today or later, the user has already checked in,
                        // so the reminder is removed; a date from yesterday leaves it showing. The
                        // stored string is parsed with the current culture.
                        if (DateTime.Parse(_LastUpdatedDate).Date >= DateTime.Now.Date)
                        {
                            notificationManager.Cancel(localModel.NotificationId);
                        }
                    }

                }
                else if (localModel.ismute == 2)
                {
                    /*cancel checkout notification */
                    var _LastUpdatedDate = Xamarin.Essentials.Preferences.Get("LastCheckOutDate", "");

                    if (!string.IsNullOrEmpty(_LastUpdatedDate))
                    {
                        if (DateTime.Parse(_LastUpdatedDate).Date >= DateTime.Now.Date)
                        {
                            notificationManager.Cancel(localModel.NotificationId);
                        }
                    }

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only request code 999 is handled here. Ok sets GpsResult to true, and any other result,
        /// including cancel, sets it to false before the handler is raised.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 999)
            {
                if (resultCode == Result.Ok)
                {
                    this.GpsResult = true;
                }
                else
                {
                    this.GpsResult = false;
                }

                if (GpsResultHandler != null)
                    GpsResultHandler(this, new EventArgs());
            }
        }


        /// <summary>
        /// The device id is updated first, and then the results are always passed on to the
        /// Permissions plugin so that its own pending requests complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if ((int)Build.VERSION.SdkInt > 22)
            {
                if (grantResults.Length > 0)
                {

                    // The length check keeps index 3 in range. It also skips results for shorter
                    // permission arrays, such as those requested through plugins.
                    if (grantResults.Length > 3 && permissions[3] == Android.Manifest.Permission.ReadPhoneState)
                    {
                        // The app's own requests pass the whole MY_PERMISSIONS array, so the
                        // results follow that order and index 3 is ReadPhoneState, whatever request
                        // code was used.
                        if (grantResults[3] == Permission.Granted)
                        {

                            ObveRia.App._DEVICE_ID = GetIdentifier();
                        }
                        else
                        {
                            // A denied phone permission clears the id instead of keeping an
                            // earlier value.
                            ObveRia.App._DEVICE_ID = "";
                        }
                    }
                }
            }

            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        /// <summary>
        /// Builds "slot0-slot1-serial" from the two telephony device ids and the build serial. Each
        /// read has its own try, so a read that throws leaves only its part empty; e.g. a failure
        /// on slot 1 gives "A--S". If getting the telephony manager itself throws, the exception
        /// message is returned as the identifier.
        /// </summary>
        string GetIdentifier()
        {
            try
            {
                TelephonyManager mTelephonyMgr = Android.Runtime.Extensions.JavaCast<TelephonyManager>(Xamarin.Forms.Forms.Context.GetSystemService(Context.TelephonyService));
                var deviceID = "";

                var deviceID2 = "";
                var deviceID3 = "";
                
                

                try
                {
                    deviceID = mTelephonyMgr.GetDeviceId(0);
                }
                catch (Exception ex1)
                {

                }
                try
                {
                    // The fallback runs only when GetDeviceId(0) returned an empty string; a null
                    // result skips it.
                    if (deviceID == "")
                    {
                        deviceID = mTelephonyMgr.DeviceId;
                    }
                }
                catch (Exception ex1)
                {

                }
                
                try
                {
                    deviceID2 = mTelephonyMgr.GetDeviceId(1);
                }
                catch (Exception ex1)
                {

                }




                try
                {
                    deviceID3 = Android.OS.Build.Serial;
                }
                catch (Exception ex1)
                {

                }

                // A null part is concatenated as empty, so the two hyphens are always present.
                return deviceID + "-" + deviceID2 + "-" + deviceID3;
            }
            catch (Exception ex0)
            {
                return ex0.Message;
            }

        }

       
        /// <summary>
        /// Intent is still the intent that launched the activity, because OnNewIntent does not call
        /// SetIntent, so this re-reads the original extras into the App page fields on every start.
        /// </summary>
        protected override async void OnStart()
        {
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
#pragma warning disable CS0618 // Type or member is obsolete
            CrossCurrentActivity.Current.Activity = this;
#pragma warning restore CS0618 // Type or member is obsolete
            base.OnStart();

            if (Intent.Extras != null)
            {
                var _form = Intent.Extras.GetString("form_name");
                var _page_id = Convert.ToInt32(Intent.Extras.GetString("request_id"));
                ObveRia.App._PAGE = _form;
                ObveRia.App._PAGE_ID = _page_id;
            }
        }

        /// <summary>
        /// The flags are written back after the pause as well, so the bars stay hidden when the
        /// activity returns.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
        }

        /// <summary>
        /// Key presses, for example those from the soft keyboard, can bring back the system bars,
        /// so the flags are reapplied before the key is passed on.
        /// </summary>
        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            InputMethodManager inputMethodManager = (Android.Views.InputMethods.InputMethodManager)this.GetSystemService(Context.InputMethodService);
                      
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
            return base.OnKeyUp(keyCode, e);
        }

        /// <summary>
        /// Touches are passed on unchanged, and the immersive flags are written back first.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Gaining or losing focus, for example after a dialog closes, can show the bars, so the
        /// flags are reapplied.
        /// </summary>
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
        }

        /// <summary>
        /// The channels are registered again on every resume. Android treats registering an
        /// existing channel id as an update of its name and description, not as a new channel.
        /// </summary>
        protected override void OnResume()
        {
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
#pragma warning disable CS0618 // Type or member is obsolete
            CrossCurrentActivity.Current.Activity = this;
#pragma warning restore CS0618 // Type or member is obsolete
            CreateNotificationChannel();
            base.OnResume();
            if (Intent.Extras != null)
            {
                var _form = Intent.Extras.GetString("form_name");
                var _page_id = Convert.ToInt32(Intent.Extras.GetString("request_id"));

                ObveRia.App._PAGE = _form;
                ObveRia.App._PAGE_ID = _page_id;
            }

        }

        /// <summary>
        /// Registers four channels on API 26 and above: the plain push channel, a reminder channel,
        /// and custom-sound versions of both. The constructor gets Default importance, but the
        /// object initializer then sets High on three of the channels. Only the plain push channel
        /// stays at Default.
        /// </summary>
        void CreateNotificationChannel()
        {
            if ((int)Build.VERSION.SdkInt < 26)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            var channel = new NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var channelInApp = new NotificationChannel(InApp_CHANNEL_ID, "Reminder Notifications", NotificationImportance.Default)
            {
                Description = "Reminder appear in this channel",
                LockscreenVisibility = NotificationVisibility.Public,
                Importance = NotificationImportance.High
            };

            var channelCustomSound = new NotificationChannel(CustomSoundCHANNEL_ID, "CustomSound Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages with custom sound appear in this channel",
                LockscreenVisibility = NotificationVisibility.Public,
                Importance = NotificationImportance.High
            };

            var channelInAppCustomSound = new NotificationChannel(InApp_CustomSoundCHANNEL_ID, "Custom Reminder Notifications", NotificationImportance.Default)
            {
                Description = "Custom Reminder with custom sound appear in this channel",
                LockscreenVisibility = NotificationVisibility.Public,
                Importance = NotificationImportance.High
            };






            // The name has no extension, so this returns it unchanged; the result is used as the
            // raw resource name.
            string fileNameNoExtension = System.IO.Path.GetFileNameWithoutExtension("localnoti_sound");
            // An android.resource URI that points to the raw sound resource inside the app package
            // named in the string.
            String uriPath = "android.resource://com.lanbevik.obveriabeta/raw/" + fileNameNoExtension;

            Android.Net.Uri soundUri = Android.Net.Uri.Parse(uriPath);

            using (var attributionBuilder = new AudioAttributes.Builder())
            {
                // The attributes mark the sound as a notification sound. They are shared by both
                // custom-sound channels.
                AudioAttributes att = attributionBuilder
                    .SetUsage(AudioUsageKind.Notification)?
                    .SetContentType(AudioContentType.Music)?.Build();
                
                
                // Only the custom-sound channels get this sound; the other two channels keep the
                // system default.
                channelCustomSound.SetSound(soundUri, att);
                
                channelInAppCustomSound.SetSound(soundUri, att);


                // Register the channel with the system; you can't change the importance
                // or other notification behaviors after this
                var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(channel);
                notificationManager.CreateNotificationChannel(channelCustomSound);
                notificationManager.CreateNotificationChannel(channelInApp);
                notificationManager.CreateNotificationChannel(channelInAppCustomSound);


            }




        }


        /// <summary>
        /// Returns true only when Play services report Success. A user-resolvable error returns
        /// false without showing anything. Any other error also closes the activity with Finish.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {//Message google play service not available | user can install via Google play service
                }
                else
                {
                    Finish();
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Extras without form_name come from a local notification and go to the plugin's tap
        /// handler. Extras with form_name open a page. An intent without extras does nothing.
        /// </summary>
        protected override async void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);

            if (intent.Extras != null && intent.Extras.GetString("form_name") == null)
            {
                Plugin.LocalNotification.NotificationCenter.NotifyNotificationTapped(intent);
            }
            else if (intent.Extras != null)
            {
             
                string pagename = intent.Extras.GetString("form_name");
                // The id is dynamic because it holds either a string or an int, so the page
                // constructor overload is chosen at run time. If no overload matches, the binder
                // exception is caught below.
                dynamic _PAGE_ID;


                // For these names the id comes from "val" as a string, and the notification id is
                // posted to the shared API. Every other name, including Payslip, takes an int from
                // request_id instead; a null value gives 0.
                if (pagename.Contains("LeaveRequests")
                    || pagename.Contains("LeaveApprove")
                    || pagename.Contains("VisitCheckInOut")
                    || pagename.Contains("AttendanceRequests")
                    || pagename.Contains("AttendanceApprove")
                    || pagename.Contains("AnnouncementDetail")
                    || pagename.Contains("OvertimeRequests")
                    || pagename.Contains("OvertimeApprove")
                    || pagename.Contains("BirthdayPage")
                    || pagename.Contains("ClaimApprove")
                    || pagename.Contains("ClaimRequests"))
                {
                    //from moreFunc Page From noti

                    _PAGE_ID = intent.Extras.GetString("val");
                    JObject param = new JObject();
                    param.Add("NotiID", _PAGE_ID);
                    HttpGlobalFunction.HttpPostSharedApi("api", "RetrieveNotificationDataWeb", "NotiDataOffByIDForWeb", param, true, null);

                }
                else
                {

                    //from Home Page cell click
                    _PAGE_ID = Convert.ToInt32(intent.Extras.GetString("request_id"));
                }
                
               
                try
                {
                    // Throws when the name cannot be resolved to a type in the ObveRia assembly,
                    // so the catch below stops the navigation for unknown page names.
                    Type type = Type.GetType(pagename + ",ObveRia", true);

                    // A MainPage that is not an AppShell throws InvalidCastException, which the
                    // catch swallows, so nothing is opened.
                    AppShell main = (AppShell)Xamarin.Forms.Application.Current.MainPage;
                    // The branches use substring matching and the first match wins. "Birthday"
                    // also matches "BirthdayPage", and a name that matches none of the branches
                    // opens nothing.
                    if (pagename.Contains("AttendanceRequests"))
                     {
                        await main.Navigation.PushAsync(new AttendanceRequestPage(_PAGE_ID));
                     }
                     else if(pagename.Contains("AttendanceApprove"))
                     {
                        await main.Navigation.PushAsync(new AttendanceApproveDetailPage(_PAGE_ID));
                     }
                     else if(pagename.Contains("LeaveRequests"))
                     {
                        await main.Navigation.PushAsync(new frm_LeaveRequest(_PAGE_ID));
                     }
                     else if (pagename.Contains("LeaveApprove"))
                     {
                        await main.Navigation.PushAsync(new frmLeaveRequestDetail(_PAGE_ID));
                     }
                     else if (pagename.Contains("OvertimeRequests"))
                     {
                        await main.Navigation.PushAsync(new frmOvertimeRequest(_PAGE_ID));
                     }
                     else if (pagename.Contains("OvertimeApprove"))
                     {
                        await main.Navigation.PushAsync(new frmOvertimeApproveDetail(_PAGE_ID));
                     }
                     else if (pagename.Contains("AnnouncementDetail"))
                     {
                        await main.Navigation.PushAsync(new AnnouncementDetail(_PAGE_ID));
                     }
                     else if (pagename.Contains("VisitCheckInOut"))
                     {
                        await main.Navigation.PushAsync(new DailyTaskSetUpPage(_PAGE_ID));
                     }
                     else if (pagename.Contains("Birthday"))
                     {
                        await main.Navigation.PushAsync(new BirthdayPage(_PAGE_ID));
                     }
                     else if (pagename.Contains("Payslip"))
                     {
                        // The payslip list opens without any id.
                        await main.Navigation.PushAsync(new PayslipListPage());
                     }
                     else if (pagename.Contains("ClaimApprove"))
                     {
                        await main.Navigation.PushAsync(new ClaimApproveDetailPage(_PAGE_ID));
                     }
                     else if (pagename.Contains("ClaimRequests"))
                     {
                        await main.Navigation.PushAsync(new frm_ClaimRequest(_PAGE_ID));
                     }



                }
                catch (Exception ex0)
                {

                }
                
                
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
        }


        /// <summary>
        /// Counts back presses inside the current three-second window; StartTimer resets it to 0.
        /// </summary>
        int count;

        /// <summary>
        /// The first press only counts and starts the timer; a second press inside the window
        /// leaves. E.g. pressing at 0 s and again at 1.5 s exits, but a second press at 3.5 s finds
        /// count reset to 0 and counts as a first press again.
        /// </summary>
        public override void OnBackPressed()
        {
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
            if (count >= 1)
            {
                base.OnBackPressed();
            }
            else
            {
                count++;
                StartTimer(TimeSpan.FromMilliseconds(3000));
            }
        }

        /// <summary>
        /// If the splash activity is still marked as running, it is finished and its flag cleared
        /// before this activity is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {

            if (SplashActivity.running)
            {
                SplashActivity.fa.Finish();
                SplashActivity.running = false;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// Posts the counter reset to the main looper after the interval and disposes the handler
        /// inside the callback. A new timer starts only on a press that finds count at 0.
        /// </summary>
        public void StartTimer(TimeSpan interval)
        {
            var handler = new Handler(Looper.MainLooper);
            handler.PostDelayed(() =>
            {
                count = 0;
                handler.Dispose();
                handler = null;
            }, (long)interval.TotalMilliseconds);
        }

        /// <summary>
        /// Wraps the task exception under a label that names its source and passes it to
        /// LogUnhandledException.
        /// </summary>
        static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            LogUnhandledException(new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception));
        }

        static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject is cast with as, so a thrown object that is not an Exception becomes
            // a null inner exception.
            LogUnhandledException(new Exception("CurrentDomainOnUnhandledException", unhandledExceptionEventArgs.ExceptionObject as Exception));
        }


        internal static void LogUnhandledException(Exception exception)
        {

        }
    }
}
