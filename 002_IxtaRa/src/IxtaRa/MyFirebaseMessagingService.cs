/*
 * Turns each incoming Firebase data message into a high-priority local notification.
 * OnMessageReceived hands the payload to SendNotification, which copies every key into an intent
 * for MainActivity. SendNotification then takes a fresh id from the shared MainActivity._NOTI_ID
 * counter. That one id serves as the pending-intent request code, the notification id and an
 * intent extra. The large icon is downloaded synchronously from the payload's icon_url and is left
 * null on any failure.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using Firebase.Messaging;
using Java.Util;
using Android.Database.Sqlite;

namespace IxtaRa
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseMsgService";

        public override void OnMessageReceived(RemoteMessage message)
        {
            SendNotification(message.Data);
        }

        void SendNotification(IDictionary<string, string> data)
        {
            Intent intent = new Intent(this, typeof(MainActivity));
            // With SingleTop, a MainActivity already on top of its task receives this intent
            // instead of a new instance being started.
            intent.AddFlags(ActivityFlags.SingleTop);
            foreach (string
                key in data.Keys)
            {
                intent.PutExtra(key, data[key]);
            }
            // Post-increment hands out the current value, then advances the shared counter, so a
            // counter at 5 gives this message 5 and the next one 6.
            int uniqueId = MainActivity._NOTI_ID++;
            intent.PutExtra("uniqueNotificationID", uniqueId);

            string icon_url = data["icon_url"];
            string title = data["title_message"];
            string messageBody = data["body_message"];

            // The request code is the message's own id, so each notification opens with its own
            // extras; none is made for a message dropped above.
            PendingIntent pendingIntent = PendingIntent.GetActivity(
                this,
                uniqueId,
                intent,
                PendingIntentFlags.OneShot);

            // The download finishes or fails before the notification is built, so a slow icon
            // server delays the notification itself.
            Bitmap bitmap = GetImageBitmapFromUrl(icon_url);

            // AutoCancel removes the notification once tapped, matching the OneShot pending
            // intent, which can be sent once.
            NotificationCompat.Builder notificationBuilder = new NotificationCompat.Builder(
                this,
                MainActivity.CHANNEL_ID)
                .SetSmallIcon(Resource.Mipmap.logoNotification)
                .SetLargeIcon(bitmap)
                .SetContentTitle(title)
                .SetContentText(messageBody)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(messageBody))
                .SetDefaults((int)NotificationDefaults.All)
                .SetPriority(NotificationCompat.PriorityHigh)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);

            NotificationManagerCompat notificationManager =
                NotificationManagerCompat.From(this);

            // A distinct id per message keeps earlier notifications visible instead of replacing
            // them.
            notificationManager.Notify(uniqueId, notificationBuilder.Build());
        }

        Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            try
            {
                using (var webClient = new WebClient())
                {
                    var imageBytes = webClient.DownloadData(url);

                    // An empty or null download leaves the bitmap null rather than attempting to
                    // decode it.
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
            }
            catch (Exception exception)
            {
                // The failure is only written to the console; the caller still gets null and
                // builds the notification without a large icon.
                System.Console.WriteLine(exception.Message);
            }
            return imageBitmap;
        }

    }
}
