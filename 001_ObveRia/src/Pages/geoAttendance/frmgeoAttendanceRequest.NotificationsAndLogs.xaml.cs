/*
 * Partial page code that schedules daily check-in reminders, matches the current position against
 * predefined zones, takes attendance photos, loads and decorates GPS logs, and drives the sliding
 * check-in panel. The location check reads the page's lat/lng fields and the predefined_locations
 * JSON; a match also sets the shared strCurrentZoneID. A date change flows through selectDate into
 * LoadGpsLogs, which hands the date to the view model, and GetLogImage fills in each log's photo
 * from the shared API. The pan and tap handlers switch the panel between the same expanded and
 * collapsed states. ContentPage_Disappearing stops scans and detaches the location handler when
 * the page leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using Xamarin.Essentials;

using Rg.Plugins.Popup.Services;

using ObveRia.Util;

using ObveRia.Pages.Notification;
using ObveRia.Pages.geoAttendance;
using ObveRia.Pages.EmployeeProfile;

using ObveRia.ViewModels.geoAttendanceViewModel;

using ObveRia.Util.GeoLocation;
using ObveRia.Views;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Mapsui;
using Mapsui.Projection;
using Mapsui.UI;
using Mapsui.UI.Forms;
using Position = Xamarin.Forms.Maps.Position;


using System.IO;
using ObveRia.Models.Local;
using Plugin.LocalNotification;
using ObveRia.Services.LocalNotificationService;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace ObveRia.Pages.geoAttendance
{
    public partial class frmgeoAttendanceRequest : ContentPage
    {
        #region Extra function

        /// <summary>
        /// Replays the saved alarm list through notificationManager; an empty or missing preference
        /// returns early, and any exception is swallowed.
        /// </summary>
        void SkipNotification(int isCheckInOUt)
        {
            try
            {
                String Result = Preferences.Get("NotificationList", "");

                if (string.IsNullOrEmpty(Result))
                    return;

                // The list is stored as JSON under the NotificationList preference key, so its
                // shape must match AlarmModel.
                List<AlarmModel> _listAlarm = JsonConvert.DeserializeObject<List<AlarmModel>>(Result);

                int id = 0;

                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    // On Android the ids step by 100 per alarm, giving 100, 200, 300 for three
                    // alarms, and DeleteNotification runs before each send.
                    foreach (AlarmModel objAlarm in _listAlarm)
                    {
                        id += 100;
                        notificationManager.DeleteNotification();
                        notificationManager.SendNotification(objAlarm, id);
                    }
                }
                else
                {
                    // On other platforms DeleteNotification runs once and every alarm is sent with
                    // id 0.
                    notificationManager.DeleteNotification();
                    foreach (AlarmModel objAlarm in _listAlarm)
                    {
                        notificationManager.SendNotification(objAlarm, id);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds a local notification that repeats every 24 hours at the alarm's time of day.
        /// </summary>
        void CreateNoti(ObveRia.Models.Local.AlarmModel alarm)
        {
            //Cancel existing daily notify at that time
            NotificationCenter.Current.Cancel(alarm.NotificationId);

            string strTitle = "ObveRia Cloud Reminder";
            string strDescription = "Hello " + App.strLoginUsername + @", Don't Forget to do check in/out before your shift assigned time.";

            string alarmSerialized = JsonConvert.SerializeObject(alarm);

            // The serialized alarm travels as ReturningData so a tap on the notification can
            // rebuild the AlarmModel.
            NotificationRequest notiRequest = new NotificationRequest
            {
                BadgeNumber = 1,
                NotificationId = alarm.NotificationId,
                Title = strTitle,
                Description = strDescription,
                NotifyTime = GetNotifyDateTime(Convert.ToDateTime(alarm.notifytime)),
                ReturningData = alarmSerialized, // Returning data when tapped on notification.

                NotifyRepeatInterval = new TimeSpan(1, 0, 0, 0, 0),
                Repeats = NotificationRepeat.TimeInterval,

                Android =
                {
                   IconName = "TANoti_32x32.png",
                   ChannelId = "ObveRia_LocalNotiChannel",
                }
            };
            NotificationCenter.Current.Show(notiRequest);
        }

        /// <summary>
        /// Moves the time forward exactly one day when its date is today or earlier; a time dated
        /// today becomes the same time tomorrow, and a later date is returned unchanged.
        /// </summary>
        private DateTime GetNotifyDateTime(DateTime notifyTime)
        {
            DateTime now = notifyTime;
            if (now.Date <= DateTime.Now.Date)
                now = now.AddDays(1);
            return now;
        }
        #endregion
        /// <summary>
        /// Compair with your predefined Locations
        /// If AndyWhere, skip all comparesion and return anywhere straightaway.
        /// If anywhere not check and no record of predefined loc, return anywhere.
        /// </summary>
        #region Core Function
        string CheckCurrentLocationWithPredefinedLocations(int parCheckInType, int parCheckInOrder)
        {
            string strLocationName = "";
            try
            {
                // This starting position is replaced by each zone's coordinates inside the loop
                // before it is used.
                Position pos = new Position(16.798476, 96.149635);
                if (App._UseGPSCheckIn == false)
                {

                    return strLocationName = "anywhere";
                }
                else
                {
                    if (predefined_locations.Count() == 0)
                    {
                        return strLocationName = "anywhere";
                    }
                    else
                    {

                        foreach (var item in predefined_locations.Children())
                        {
                            pos = new Position((double)item["Lat"], (double)item["Lng"]);

                            // DistanceTo yields kilometres, so the result is scaled to metres
                            // before it is compared with Radius; 0.12 km becomes 120 and falls
                            // inside a Radius of 150.
                            var dis = new Coordinates(pos.Latitude, pos.Longitude).DistanceTo(new Coordinates(new Position(lat, lng).Latitude, new Position(lat, lng).Longitude), UnitOfLength.Kilometers);
                            if ((dis * 1000.0) < (double)item["Radius"])
                            {
                                strLocationName = (string)item["LocationName"];
                                // Only a match sets strCurrentZoneID; a failed search leaves its
                                // earlier value in place.
                                strCurrentZoneID = (string)item["GPSLocationID"];

                                break;
                            }
                            else
                            {
                                // Clearing the name on each miss keeps "" as the result when the
                                // loop ends without a match.
                                strLocationName = "";
                            }
                        }
                        return strLocationName;
                    }
                }
                
            }
            catch (Exception)
            {
                strLocationName = "";
            }          
            return strLocationName;
        }

        /// <summary>
        /// Returns the saved photo's path, or "" when the device cannot take photos or no file
        /// comes back, as happens when the user cancels.
        /// </summary>
        async Task<string> TakeGPSAttendancePhoto()
        {
            string FilePath = "";
            if (CrossMedia.Current.IsTakePhotoSupported)
            {
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "CheckIn",
                    Name = String.Format("GPS_{0:yyyyMMdd_HHmmss}.jpg", DateTime.UtcNow),
                    AllowCropping = false,
                    SaveToAlbum = true
                });
                if (file != null)
                {
                    FilePath = file.Path;
                    CrossMedia.Current.InvokeGalleryRefresh();
                    return FilePath;
                }
            }
            return FilePath;
        }

        async void btnshift_Clicked(object sender, EventArgs e)
        {
            // PushModalAsync completes once the page is shown, so the subscription below is
            // registered before the user picks a shift.
            await Navigation.PushModalAsync(new frmSelectShift("GeoAttendance"));
            MessagingCenter.Subscribe<frmSelectShift, Shift>(this, "Geo_Attendance", (objSender, arg) =>
            {
                lblSelectedShift.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
                lblSelectedShift.Text = arg.Description.ToString();
                // The callback keeps the Shift object sent with the Geo_Attendance message from
                // frmSelectShift.
                objSelectedShift = new Shift();
                objSelectedShift = arg;
            });
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            isTimerStop = true;
            isBluetoothTimerStop = false;
            try
            {
                // Errors while stopping scans or detaching handlers are swallowed so the page can
                // always leave.
                geoAttendanceViewModel.StopScanCommand.Execute(null);
                if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
                {
                    BeconSDK.StopScan();
                }
                // The handler must come off the same location source chosen by App._UseXamarinGPS,
                // or it stays attached.
                if (App._UseXamarinGPS)
                    _getLocation.locationObtained -= GeoLocationObtained;
                else
                    loc.locationObtained -= GeoLocationObtained;
            }
            catch { }
        }

        /// <summary>
        /// Shows the count of items under the data key as a badge, and hides the badge when there
        /// are none.
        /// </summary>
        public void LoadNotification()
        {
            try
            {
                if (App._NOTI_DATA["data"].Count() > 0)
                {
                    objNotification = JsonConvert.DeserializeObject<List<Notifications>>(App._NOTI_DATA["data"].ToString());
                    notiCount.Text = Convert.ToString(objNotification.Count);
                    notiCount.IsVisible = true;
                }
                else
                {
                    notiCount.IsVisible = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The panel only responds to drags when GPS check-in and bluetoothCheck are both enabled.
        /// </summary>
        private void PanGestureHandler(object sender, PanUpdatedEventArgs e)
        {
            if (App._UseGPSCheckIn == false || bluetoothCheck == false)
            {

            }
            else
            {
                switch (e.StatusType)
                {
                    case GestureStatus.Started:
                        // Starting a drag moves the panel to 355, below both resting positions,
                        // until the drag ends.
                        absCheckInOut.TranslateTo(0, 355, 350);
                        return;

                    case GestureStatus.Running:
                        // Dragging upward gives a negative TotalY, recorded as direction 1; any
                        // other movement records -1.
                        direction = e.TotalY < 0 ? 1 : -1;
                        return;

                    case GestureStatus.Completed:
                        break;

                    default:
                        return;
                }
                // On completion the last recorded direction picks the state: 1 expands the panel
                // to 0, anything else collapses it to 290.
                if (direction > 0)
                {
                    absCheckInOut.TranslateTo(0, 0, 350);
                    imgUp.IsVisible = false;
                    imgDown.IsVisible = true;
                    stkCheckInLog.IsVisible = true;
                    stkMap.BackgroundColor = Color.FromHex("#063AB5");
                }
                else
                {
                    absCheckInOut.TranslateTo(0, 290, 350);
                    imgUp.IsVisible = true;
                    imgDown.IsVisible = false;
                    stkCheckInLog.IsVisible = false;
                    stkMap.BackgroundColor = Color.White;
                }
            }
        }


        /// <summary>
        /// Updates the date label and reloads the logs for the newly picked date.
        /// </summary>
        private void selectDate(object sender, DateChangedEventArgs e)
        {
            DatePick.Text = Convert.ToString(selected_date.Date.ToString("dddd, dd MMMM yyyy"));
            LoadGpsLogs();
        }

        void LoadGpsLogs()
        {
            try
            {
                JObject objData = new JObject();
                // The log date goes to the view model as a yyyy-MM-dd string inside a JObject.
                objData.Add("LogDate", selected_date.Date.ToString("yyyy-MM-dd"));
                geoAttendanceViewModel.PostDataObject = objData;
                geoAttendanceViewModel.LoadItemsCommand.Execute(null);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Requests one photo per log entry in turn and attaches it as EmployeeLogImage; an
        /// exception stops the rest of the loop.
        /// </summary>
        async void GetLogImage(System.Collections.Generic.List<GpsLog> ret_object)
        {
            try
            {
                for (int i = 0; i < ret_object.Count(); i++)
                {
                    string log = GlobalFunctions.PreferencesGetLoginData();

                    string UserID = "";
                    if (log != null && log != "")
                    {
                        dynamic logObject = JsonConvert.DeserializeObject<dynamic>(log);
                        UserID = Convert.ToString(logObject.UserID);
                    }
                    // A CheckInTime of "08:05:30 AM" splits into 08, 05, 30 and AM, and only the
                    // first three parts are used.
                    string[] strtme = ret_object[i].CheckInTime.Split(':', ' ');
                    string[] strtmeDate = ret_object[i].CheckInDate.ToString("yyyy-MM-dd").Split('-', ':', ' ');
                    // The date's year, month and day digits plus the time's hour, minute and
                    // second digits form a fourteen-digit key.
                    string FullDtme = strtmeDate[0] + strtmeDate[1] + strtmeDate[2] + strtme[0] + strtme[1] + strtme[2];

                    // The token joins the user id, that key and "/0" with slashes before encoding.
                    string encodeToken = ObveRia.Util.GlobalFunctions.Base64Encode(UserID + "/" + FullDtme + "/0");
                    string feedData = "GetAttEmpPhoto/" + encodeToken;

                    Dictionary<string, string> formData = new Dictionary<string, string>();
                    var json = await HttpGlobalFunction.HttpPostSharedApi("api", "attendancelogreport", feedData, null, true, formData);

                    // The helper's string "false" marks a failed call; such entries keep no image.
                    if (json != "false")
                    {
                        InOutImage = JsonConvert.DeserializeObject<GpsLog>(json);
                        if (InOutImage.InOutImage != null)
                        {
                            byte[] bytes = Convert.FromBase64String(InOutImage.InOutImage);
                            // The bytes are captured, so every call of the stream factory returns
                            // a fresh MemoryStream over the same data.
                            ret_object[i].EmployeeLogImage = ImageSource.FromStream(() => { return new MemoryStream(bytes); });
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
        #region Event Callback Functions
        private async void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            await Navigation.PushAsync(new frmNotification(), true);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new frmEmployeeInformation(), true);
        }

        private async void Tap_imgUp(object sender, EventArgs e)
        {
            // Matches the expanded state set by a completed upward drag.
            await absCheckInOut.TranslateTo(0, 0, 350);
            imgUp.IsVisible = false;
            imgDown.IsVisible = true;
            stkCheckInLog.IsVisible = true;
            stkMap.BackgroundColor = Color.FromHex("#063AB5");
        }
        private void Tap_imgDown(object sender, EventArgs e)
        {
            // Matches the collapsed state set by a completed downward drag, without awaiting the
            // animation.
            absCheckInOut.TranslateTo(0, 290, 350);
            imgUp.IsVisible = true;
            imgDown.IsVisible = false;
            stkCheckInLog.IsVisible = false;
            stkMap.BackgroundColor = Color.White;
        }
        #endregion
    }
}
