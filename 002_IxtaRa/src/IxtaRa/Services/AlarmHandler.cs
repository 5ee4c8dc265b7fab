/*
 * Shows a scheduled notification when an alarm broadcast arrives and re-arms repeating alarms.
 * Each broadcast is handled under a partial wake lock. The alarm's title, message, ID, sound, type
 * and time are read from the intent extras, and the notification is shown only when the current
 * minute matches the stored time. A copy of the intent is then built with the advanced time, which
 * is converted to Unix milliseconds. That copy is either scheduled with the alarm manager under
 * the alarm's ID or cancelled.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using ObveRia.Services;

namespace IxtaRa.Services
{
    [BroadcastReceiver(Enabled = true)]
    public class AlarmHandler : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // Declared outside the try so the catch can still release the lock if a later step
            // throws.
            PowerManager.WakeLock wakeLock = null;
            try
            {
                PowerManager pm = (PowerManager)context.GetSystemService(Context.PowerService);
                wakeLock = pm.NewWakeLock(WakeLockFlags.Partial, "BackgroundReceiver");
                wakeLock.Acquire();

                if (intent?.Extras != null)
                {
                    string title = intent.GetStringExtra("title");
                    string message = intent.GetStringExtra("message");
                    int alarmID = intent.GetIntExtra("AlarmID", 0);
                    int customSound = intent.GetIntExtra("CustomSound", 0);
                    int alarmType = intent.GetIntExtra("AlarmType", 0);
                    // The time travels as a string parsed with the current culture, matching the
                    // ToString call that writes it when rescheduling.
                    DateTime alarmTime = Convert.ToDateTime(intent.GetStringExtra("AlarmTime"));

                    var now = DateTime.Now;

                    // Matching only down to the minute means a broadcast delivered in a later
                    // minute shows nothing and schedules no next occurrence.
                    if (now.Date == alarmTime.Date && now.Hour == alarmTime.Hour && now.Minute == alarmTime.Minute)
                    {
                        // Falls back to a new service when no shared instance exists.
                        var localNotificationService = LocalNotificationService.Instance ?? new LocalNotificationService();
                        localNotificationService.Show(title, message, alarmID, customSound, alarmType);

                        // Type 0 repeats daily and type 3 weekly; any other type is not
                        // rescheduled.
                        if (alarmType == 0)
                        {
                            alarmTime = alarmTime.AddDays(1);
                        }
                        else if (alarmType == 3)
                        {
                            alarmTime = alarmTime.AddDays(7);
                        }

                        var intent2 = new Intent(Application.Context, typeof(AlarmHandler));
                        intent2.PutExtra("title", title);
                        intent2.PutExtra("message", message);
                        intent2.PutExtra("AlarmID", alarmID);
                        intent2.PutExtra("CustomSound", customSound);
                        intent2.PutExtra("AlarmType", alarmType);
                        intent2.PutExtra("AlarmTime", alarmTime.ToString());

                        long notifyTime = GetNotifyTime(alarmTime);

                        // The alarm ID is the request code, so UpdateCurrent replaces the extras
                        // of any pending broadcast for the same alarm and leaves one entry per
                        // alarm.
                        var pendingIntent = PendingIntent.GetBroadcast(Application.Context, alarmID, intent2, PendingIntentFlags.UpdateCurrent);
                        var alarmManager = Application.Context.GetSystemService(Context.AlarmService) as AlarmManager;

                        if (alarmType != 0 && alarmType != 3)
                        {
                            // Non-repeating alarms cancel the matching pending intent instead of
                            // scheduling the unchanged time again.
                            alarmManager.Cancel(pendingIntent);
                        }
                        else if ((int)Build.VERSION.SdkInt >= 23)
                        {
                            // On API 23 and later the idle-allowed variant lets the alarm fire
                            // while the device is in Doze.
                            alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, notifyTime, pendingIntent);
                        }
                        else
                        {
                            alarmManager.SetExact(AlarmType.RtcWakeup, notifyTime, pendingIntent);
                        }
                    }
                }

                // If an exception is thrown before this line, the wake lock is released in the catch.
                wakeLock.Release();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (wakeLock != null && wakeLock.IsHeld)
                {
                    wakeLock.Release();
                }
            }
        }

        private long GetNotifyTime(DateTime notifyTime)
        {
            // A value of unspecified kind is treated as local time here.
            DateTime utcTime = TimeZoneInfo.ConvertTimeToUtc(notifyTime);
            // The gap from DateTime.MinValue to 1970-01-01 is 62,135,596,800 seconds.
            double epochDiff = (new DateTime(1970, 1, 1) - DateTime.MinValue).TotalSeconds;
            // Shifting by that gap turns ticks into Unix time, so 1970-01-01 00:00:01 UTC gives
            // 1000 milliseconds.
            long utcAlarmTimeInMillis = utcTime.AddSeconds(-epochDiff).Ticks / TimeSpan.TicksPerMillisecond;
            return utcAlarmTimeInMillis;
        }
    }
}
