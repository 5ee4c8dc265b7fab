/*
 * Schedules, shows and cancels check-in/out reminder notifications on Android. SendNotification
 * turns one AlarmModel into an exact AlarmManager alarm for the daily time or for each ticked
 * weekday. It moves a time that has already passed to the next period, and skips a day the user
 * already checked in or out. RepeatNotification sends each alarm as a broadcast to AlarmHandler
 * and records its pending intent in intentArray. Show posts a notification that opens
 * MainActivity, and Cancel, StopRepeating and DeleteNotification remove alarms. DeleteNotification
 * only sees the recorded intents after SaveAlarmIntentGlobal has run, and the scheduling, display
 * and cancel methods discard every exception they catch.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using ObveRia.Services.LocalNotificationService;
using AndroidApp = Android.App.Application;
using AndroidCntxt = Android.Content;
using ObveRia.Models.Local;
using Xamarin.Forms;
using AndroidX.Core.App;
using Android.Graphics;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaRa.Services.LocalNotificationService))]
namespace IxtaRa.Services
{
    /// <summary>
    /// Registered through the assembly attribute, so Xamarin.Forms DependencyService builds it with
    /// the parameterless constructor.
    /// </summary>
    public class LocalNotificationService : ObveRia.Services.LocalNotificationService.ILocalNotificationService
    {
        /// <summary>
        /// Extra keys put on both the AlarmHandler broadcast and the MainActivity intent.
        /// </summary>
        public const string TitleKey = "title";
        public const string MessageKey = "message";

        /// <summary>
        /// Assigned only by the first Initialize call that finds it null; later instances never
        /// replace it.
        /// </summary>
        public static LocalNotificationService Instance { get; private set; }

        /// <summary>
        /// Notification id passed to Notify, raised after each Show, so posted notifications get 0,
        /// 1, 2… rather than the alarm id.
        /// </summary>
        private int messageId = 0;
        /// <summary>
        /// Period in milliseconds used to push a passed time forward: SendNotification sets
        /// 86,400,000 for daily alarms and 604,800,000 for weekly ones before using it.
        /// </summary>
        private long repeatday = 0;
        private int pendingIntentId = 0;
        private Android.App.NotificationManager manager;
        /// <summary>
        /// Show overwrites this before every build, so notifications never use this starting value.
        /// </summary>
        private string channelId = "LocalNoti";

        /// <summary>
        /// Every pending intent RepeatNotification scheduled; scheduling the same request code
        /// again adds another entry for the same alarm.
        /// </summary>
        List<Android.App.PendingIntent> intentArray = new List<Android.App.PendingIntent>();

        /// <summary>
        /// Null until SaveAlarmIntentGlobal runs; after that it refers to the same list object as
        /// intentArray, so later additions and Clear calls show through it.
        /// </summary>
        private List<Android.App.PendingIntent> savedIntents;

        public event EventHandler NotificationReceived;

        /// <summary>
        /// create service and initialize it
        /// </summary>
        public LocalNotificationService()
        {
            // Runs on every construction, but only the first instance takes Instance and the
            // notification manager.
            Initialize();
        }

        /// <summary>
        /// initialize notification manager
        /// </summary>
        public void Initialize()
        {

            // A second instance skips this block and keeps a null manager; Cancel checks for that
            // with a null-conditional call.
            if (Instance == null)
            {
                Instance = this;
                manager = AndroidApp.Context.GetSystemService(AndroidCntxt.Context.NotificationService) as Android.App.NotificationManager;
            }
        }

        /// <summary>
        /// check mute from CheckIn/CheckOut
        /// </summary>
        /// <param name="muteType">mute type</param>
        /// <param name="alarmType">alarm type</param>
        /// <param name="Date">date</param>
        public DateTime muteCheckInOut(int muteType, int alarmType, DateTime Date)
        {
            // Starts from the given date and only ever moves it forward, by one or seven days.
            DateTime setDate = Date;
            if (muteType == 1)
            {
                // A missing or empty preference leaves the date unchanged; a value DateTime.Parse
                // cannot read throws to the caller.
                var lastValue = Preferences.Get("LastCheckInDate", "");
                if (!string.IsNullOrEmpty(lastValue))
                {
                    // Compares calendar dates only. With a Tuesday 09:00 date and a saved check-in
                    // on that Tuesday, a type-0 alarm moves to Wednesday 09:00.
                    if (DateTime.Parse(lastValue).Date == setDate.Date)
                    {
                        // Only type 0 (shift by a day) and type 3 (shift by a week) move the date;
                        // any other alarm type returns it as given.
                        if (alarmType == 0)
                        {
                            setDate = Date.AddDays(1);
                        }
                        else if (alarmType == 3)
                        {
                            setDate = Date.AddDays(7);
                        }

                    }
                }
            }
            else if (muteType == 2)
            {
                // Same rule as the check-in branch, keyed on the last check-out date.
                var lastValue = Preferences.Get("LastCheckOutDate", "");
                if (!string.IsNullOrEmpty(lastValue))
                {
                    if (DateTime.Parse(lastValue).Date == setDate.Date)
                    {
                        if (alarmType == 0)
                        {
                            setDate = Date.AddDays(1);
                        }
                        else if (alarmType == 3)
                        {
                            setDate = Date.AddDays(7);
                        }
                    }
                }
            }

            return setDate;

        }

        /// <summary>
        /// Noti for android
        /// </summary>
        /// <param name="alarm">alarm detail</param>
        /// <param name="notiID">notification id</param>
        public void SendNotification(AlarmModel alarm, int notiID)
        {
            try
            {
                // An alarm that is off schedules nothing and cancels nothing already set.
                if (alarm.ison)
                {
                    // Convert throws on an unreadable notifytime, and the outer catch swallows
                    // that, so nothing is scheduled.
                    var notifytime = Convert.ToDateTime(alarm.notifytime);

                    string notiTitle = "ObveRia Cloud Reminder"; //Release Name
                    // The login name is read now and baked into the alarm extras, so a later name
                    // change does not reach alarms already set.
                    string notiMsg = "Hello " + ObveRia.App.strLoginUsername + ", Don't Forget to do check in/out before your shift assigned time.";

                    DateTime systemDate = DateTime.Now;
                    // Current time cut to the minute. At 08:30:45 with an 08:30 alarm, systemDate
                    // is 08:30:00, which is not later, so the alarm stays on today's date.
                    TimeSpan systemTime = new TimeSpan((Convert.ToInt32(DateTime.Now.Hour)), Convert.ToInt32(DateTime.Now.Minute), 0);
                    systemDate = systemDate.Date + systemTime;

                    // Type 0 is daily; every other alarm type takes the weekly branch.
                    if (alarm.alarmtype == 0)
                    {
                        repeatday = (24 * 60 * 60 * 1000);

                        DateTime setValue = DateTime.Now;
                        var alarmValue = Convert.ToDateTime(alarm.notifytime);
                        TimeSpan alarmTime = new TimeSpan((Convert.ToInt32(alarmValue.Hour)), Convert.ToInt32(alarmValue.Minute), 0);
                        setValue = setValue.Date + alarmTime;
                        // Example: now 10:15 with an alarm at 09:00 gives today 09:00, which is
                        // earlier, so the trigger becomes tomorrow 09:00.
                        setValue = systemDate > setValue ? setValue.AddMilliseconds(repeatday) : setValue;

                        // Mute values 1 and 2 pick the check-in or check-out date; any other value
                        // skips the check.
                        if (alarm.ismute == 1 || alarm.ismute == 2)
                        {
                            setValue = muteCheckInOut(alarm.ismute, alarm.alarmtype, setValue);
                        }


                        // Weekday code 1 makes the request code notiID+1, the same code a Monday
                        // alarm for this notiID uses.
                        RepeatNotification(setValue, notiTitle, notiMsg, alarm, notiID, 1);
                    }
                    else
                    {
                        // The seven blocks below differ only in the day and in the code 1 to 7
                        // (Monday to Sunday) added to notiID. Each ticked day gets its own alarm.
                        repeatday = (7 * 24 * 60 * 60 * 1000);

                        if (alarm.Monday)
                        {
                            var alarmValue2 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime2 = new TimeSpan((Convert.ToInt32(alarmValue2.Hour)), Convert.ToInt32(alarmValue2.Minute), 0);
                            DateTime setValue2 = DateTime.Now.Date + alarmTime2;

                            // Days until the next Monday, or 7 when today is Monday and the alarm
                            // time has passed; the time of day is then replaced by the alarm time.
                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Monday, setValue2));
                            notifyday = notifyday.Date + alarmTime2;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                // In this branch only alarm type 3 is pushed a week by a same-day
                                // check-in or check-out; other weekly types keep the date.
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }


                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 1);
                        }
                        if (alarm.Tueday)
                        {
                            var alarmValue3 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime3 = new TimeSpan((Convert.ToInt32(alarmValue3.Hour)), Convert.ToInt32(alarmValue3.Minute), 0);
                            DateTime setValue3 = DateTime.Now.Date + alarmTime3;

                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Tuesday, setValue3));
                            notifyday = notifyday.Date + alarmTime3;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }


                            // Tuesday uses code 2, so its request code is notiID+2.
                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 2);
                        }
                        if (alarm.Wednesday)
                        {
                            var alarmValue4 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime4 = new TimeSpan((Convert.ToInt32(alarmValue4.Hour)), Convert.ToInt32(alarmValue4.Minute), 0);
                            DateTime setValue4 = DateTime.Now.Date + alarmTime4;

                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Wednesday, setValue4));
                            notifyday = notifyday.Date + alarmTime4;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }


                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 3);
                        }
                        if (alarm.Thursday)
                        {
                            var alarmValue5 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime5 = new TimeSpan((Convert.ToInt32(alarmValue5.Hour)), Convert.ToInt32(alarmValue5.Minute), 0);
                            DateTime setValue5 = DateTime.Now.Date + alarmTime5;

                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Thursday, setValue5));
                            notifyday = notifyday.Date + alarmTime5;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }


                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 4);
                        }
                        if (alarm.Friday)
                        {
                            var alarmValue6 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime6 = new TimeSpan((Convert.ToInt32(alarmValue6.Hour)), Convert.ToInt32(alarmValue6.Minute), 0);
                            DateTime setValue6 = DateTime.Now.Date + alarmTime6;

                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Friday, setValue6));
                            notifyday = notifyday.Date + alarmTime6;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }

                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 5);
                        }
                        if (alarm.Saturday)
                        {
                            var alarmValue7 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime7 = new TimeSpan((Convert.ToInt32(alarmValue7.Hour)), Convert.ToInt32(alarmValue7.Minute), 0);
                            DateTime setValue7 = DateTime.Now.Date + alarmTime7;

                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Saturday, setValue7));
                            notifyday = notifyday.Date + alarmTime7;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }


                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 6);

                        }
                        if (alarm.Sunday)
                        {
                            var alarmValue8 = Convert.ToDateTime(alarm.notifytime);
                            TimeSpan alarmTime8 = new TimeSpan((Convert.ToInt32(alarmValue8.Hour)), Convert.ToInt32(alarmValue8.Minute), 0);
                            DateTime setValue8 = DateTime.Now.Date + alarmTime8;

                            DateTime notifyday = DateTime.Now.AddDays(CalculateOffset(DayOfWeek.Sunday, setValue8));
                            notifyday = notifyday.Date + alarmTime8;
                            notifyday = systemDate > notifyday ? notifyday.AddMilliseconds(repeatday) : notifyday;
                            if (alarm.ismute == 1 || alarm.ismute == 2)
                            {
                                notifyday = muteCheckInOut(alarm.ismute, alarm.alarmtype, notifyday);
                            }


                            // Sunday uses the largest code, 7. Request codes for one notiID
                            // therefore span notiID+1 to notiID+7, and ids fewer than 8 apart can
                            // share a code.
                            RepeatNotification(notifyday, notiTitle, notiMsg, alarm, notiID, 7);
                        }
                    }

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns how many days ahead the desired weekday falls, from 0 to 7.
        /// </summary>
        private int CalculateOffset(DayOfWeek desired, DateTime notiTime)
        {
            DateTime time = DateTime.Now;
            // Compares against the exact current time, seconds included, so an alarm in the
            // current minute counts as already passed.
            int TimeValue = DateTime.Compare(notiTime, time);

            int currentDay = (int)DateTime.Now.DayOfWeek;
            int desiredDay = (int)desired;
            // DayOfWeek counts Sunday as 0. On a Wednesday (3) wanting Monday (1): (7−3+1)%7 = 5.
            int offset = (7 - currentDay + desiredDay) % 7;

            if (offset != 0)
                return offset; // the desired day is not today
            else
            {
                // Same day: a time at or before now returns 7, the next week's day; a later time
                // returns 0, today.
                if (TimeValue <= 0)
                {
                    return 7; // the desired day is today but the time has passed
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Repeat Notification by per day
        /// </summary>
        public void RepeatNotification(DateTime date, string title, string message, AlarmModel alarm, int notiID, int weekday = 0)
        {
            // Sets one exact alarm for the given local time. Reusing a request code replaces the
            // earlier alarm instead of adding a second one.
            try
            {
                DateTime setTime = date;
                DateTimeOffset dateTimeOffset = DateTimeOffset.Parse(setTime.ToString());
                dateTimeOffset.ToUnixTimeMilliseconds();

                // Alarm trigger in UTC milliseconds since the Unix epoch, as RtcWakeup expects.
                var first = GetNotifyTime(date);

                // Request code for both the pending intent and the AlarmID extra; StopRepeating
                // needs this summed value, not the bare notiID.
                int alarmid = notiID + weekday;

                AndroidCntxt.Intent intent = new AndroidCntxt.Intent(AndroidApp.Context, typeof(AlarmHandler));
                intent.PutExtra(TitleKey, title);
                intent.PutExtra(MessageKey, message);
                intent.PutExtra("AlarmID", alarmid);
                intent.PutExtra("CustomSound", alarm.useCustomSound ? 1 : 0);
                intent.PutExtra("AlarmType", alarm.alarmtype);
                // The trigger time goes along as text in the current culture's default format.
                intent.PutExtra("AlarmTime", date.ToString());

                // UpdateCurrent with an equal intent and request code reuses the existing pending
                // intent and refreshes its extras, so the AlarmManager call below overwrites that
                // alarm.
                Android.App.PendingIntent pendingIntent = Android.App.PendingIntent.GetBroadcast(AndroidApp.Context, alarmid, intent, Android.App.PendingIntentFlags.UpdateCurrent);

                AndroidCntxt.Context context = AndroidApp.Context;
                Android.App.AlarmManager alarmManager = context.GetSystemService(AndroidCntxt.Context.AlarmService) as Android.App.AlarmManager;

                // API 23 and up use the idle-allowed variant so the alarm can still fire while the
                // device is in Doze.
                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    alarmManager.SetExactAndAllowWhileIdle(Android.App.AlarmType.RtcWakeup, first, pendingIntent);
                }
                else
                {
                    alarmManager.SetExact(Android.App.AlarmType.RtcWakeup, first, pendingIntent);
                }

                //kept so that DeleteNotification can cancel it
                intentArray.Add(pendingIntent);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Keeps the in-memory list for DeleteNotification and drops any saved "Intent" entry. It is
        /// async void, so callers cannot await it or catch its exceptions.
        /// </summary>
        public async void SaveAlarmIntentGlobal()
        {
            // Drops any stored "Intent" entry so ReadAlarmIntentGlobal falls back to it only when
            // savedIntents is null.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("Intent"))
            {
                Xamarin.Forms.Application.Current.Properties.Remove("Intent");
            }

            // Pending intents cannot be serialized by the properties store, so the list is kept in memory only.
            savedIntents = intentArray;
            try
            {
                // Persists the removal; a failed save is ignored, and savedIntents is already set
                // by then.
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns the in-memory list first, then any stored "Intent" entry, else null. Callers get
        /// object and must cast it themselves.
        /// </summary>
        public object ReadAlarmIntentGlobal()
        {
            try
            {
                if (savedIntents != null)
                {
                    return savedIntents;
                }
                if (Xamarin.Forms.Application.Current.Properties.ContainsKey("Intent"))
                {
                    return Xamarin.Forms.Application.Current.Properties["Intent"];
                }
            }
            catch
            {

            }
            return null;
        }

        /// <summary>
        /// Converts a local time to Unix milliseconds. Example: 1970-01-01 00:00:01 UTC gives 1000.
        /// </summary>
        private long GetNotifyTime(DateTime notifyTime)
        {
            // A local time that does not exist, such as one inside a daylight-saving gap, makes
            // ConvertTimeToUtc throw; RepeatNotification's catch then drops that alarm.
            DateTime utcTime = TimeZoneInfo.ConvertTimeToUtc(notifyTime);
            // Seconds from 0001-01-01 to 1970-01-01, which is 62,135,596,800; subtracting it
            // rebases ticks onto the Unix epoch.
            double epochDiff = (new DateTime(1970, 1, 1) - DateTime.MinValue).TotalSeconds;
            long utcAlarmTimeInMillis = utcTime.AddSeconds(-epochDiff).Ticks / TimeSpan.TicksPerMillisecond;

            return utcAlarmTimeInMillis;
        }

        /// <summary>
        /// receive notification
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="message">message</param>
        public void ReceiveNotification(string title, string message)
        {
            // AlarmModel serves as the EventArgs; only Title and Message are filled.
            var args = new AlarmModel
            {
                Title = title,
                Message = message
            };
            // Handlers receive a null sender; with no subscribers nothing happens.
            NotificationReceived?.Invoke(null, args);
        }

        /// <summary>
        /// show notification
        /// </summary>
        /// <param name="title">title</param>
        /// <param name="message">message</param>
        /// <param name="alarmID">alarm id</param>
        /// <param name="CustomSound">1 to play the custom sound</param>
        /// <param name="alarmType">alarm type</param>
        public void Show(string title, string message, int alarmID, int CustomSound, int alarmType)
        {
            try
            {
                // Carries the same extras as the scheduled broadcast, so MainActivity can tell
                // which alarm was tapped.
                AndroidCntxt.Intent intent = new AndroidCntxt.Intent(AndroidApp.Context, typeof(MainActivity));
                intent.PutExtra(TitleKey, title);
                intent.PutExtra(MessageKey, message);
                intent.PutExtra("AlarmID", alarmID);
                intent.PutExtra("CustomSound", CustomSound);
                intent.PutExtra("AlarmType", alarmType);

                // UpdateCurrent with request code alarmID means two notifications for the same
                // alarm id share one tap intent holding the latest extras.
                Android.App.PendingIntent pendingIntent = Android.App.PendingIntent.GetActivity(AndroidApp.Context, alarmID, intent, Android.App.PendingIntentFlags.UpdateCurrent);

                // The name has no extension, so this returns it unchanged; the URI points at that
                // raw resource in the app package.
                var substr = System.IO.Path.GetFileNameWithoutExtension("localnoti_sound");
                var filepath = ("android.resource://com.lanbevik.obveriabeta/raw/" + substr);

                Android.Net.Uri uri = Android.Net.Uri.Parse(filepath);

                // The channels are not created here; on Android 8 and later they must already be
                // registered, and the channel's sound takes priority over SetSound.
                channelId = CustomSound == 1 ? "custom_alarm" : "alarm";
                NotificationCompat.Builder builder = new NotificationCompat.Builder(AndroidApp.Context, channelId)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetLargeIcon(BitmapFactory.DecodeResource(AndroidApp.Context.Resources, Resource.Drawable.icon_512round))
                .SetSmallIcon(Resource.Drawable.icon_512round)
                .SetPriority(4);

                // The custom sound URI is set only when CustomSound is exactly 1; other values
                // keep the channel default.
                if (CustomSound == 1)
                {
                    builder.SetSound(uri);
                }

                Android.App.Notification notification = builder.Build();



                // Uses the running counter as the id, so each call adds a new notification instead
                // of replacing one.
                manager.Notify(messageId++, notification);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Removes the notification shown under notiID and stops the alarm scheduled under it.
        /// </summary>
        public void Cancel(int notiID)
        {
            try
            {
                // manager is null on an instance that was not the first, so only the alarm is
                // stopped there.
                manager?.Cancel(notiID);
                StopRepeating(notiID);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Cancels the alarm whose request code is notiID, so it neither fires nor is scheduled
        /// again by AlarmHandler. An id with no alarm cancels nothing.
        /// </summary>
        public void StopRepeating(int notiID)
        {
            try
            {
                // No extras are needed: pending intents match on the target component and request
                // code, not on extras.
                AndroidCntxt.Intent intent = new AndroidCntxt.Intent(AndroidApp.Context, typeof(AlarmHandler));
                // If no alarm used this request code, this creates a fresh pending intent, and
                // cancelling it has no effect.
                Android.App.PendingIntent pendingIntent = Android.App.PendingIntent.GetBroadcast(AndroidApp.Context, notiID, intent, Android.App.PendingIntentFlags.UpdateCurrent);
                Android.App.AlarmManager alarmManager = AndroidApp.Context.GetSystemService(AndroidCntxt.Context.AlarmService) as Android.App.AlarmManager;
                alarmManager?.Cancel(pendingIntent);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Delete Notification Setting
        /// </summary>
        public void DeleteNotification()
        {
            try
            {
                // Cancels in bulk only through ReadAlarmIntentGlobal, so it has nothing to cancel
                // before SaveAlarmIntentGlobal or a stored "Intent" entry exists.
                AndroidCntxt.Context context = AndroidApp.Context;
                Android.App.AlarmManager alarmManager = context.GetSystemService(AndroidCntxt.Context.AlarmService) as Android.App.AlarmManager;

                // Typed dynamic so the foreach can walk whatever object comes back; an item that
                // is not a PendingIntent throws and ends the loop in the catch.
                dynamic CalenderTime = ReadAlarmIntentGlobal();
                if (CalenderTime != null)
                {
                    foreach (Android.App.PendingIntent time in CalenderTime)
                        if (alarmManager != null)
                        {
                            alarmManager.Cancel(time);
                        }
                    // Runs only when a list was found; because savedIntents refers to the same
                    // list, clearing intentArray empties it too.
                    intentArray.Clear();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
