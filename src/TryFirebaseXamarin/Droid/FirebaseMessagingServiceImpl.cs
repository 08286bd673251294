/*
 * Android service that receives Firebase data messages and shows each one as a system notification
 * that opens MainActivity. OnMessageReceived reads fields from the data payload and passes them to
 * CreateNotification. CreateNotification first updates the session state in Settings, depending on
 * whether the receiver and agency match the signed-in CAREGIVER_ID and COMPANY_ID, then vibrates
 * and posts the notification. On Android O and later the notification goes through a
 * high-importance channel.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Firebase.Messaging;
using System;
using Android.Graphics;
using DraveTo.Core.Utility;
using DraveTo.Droid;

namespace TryFirebaseXamarin.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessagingServiceImpl : FirebaseMessagingService
    {
        public const string URGENT_CHANNEL = "com.xamarin.myapp.urgent";

        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            try
            {
                if (remoteMessage == null) return;

                // Only data payloads are handled; messages with an empty Data map are skipped.
                // Each key is read with the indexer, so a missing key throws KeyNotFoundException,
                // which propagates out of the handler.
                if (remoteMessage.Data.Count > 0)
                {
                    string msg = remoteMessage.Data["body"];
                    string title = remoteMessage.Data["NCTitle"];
                    int badge = Convert.ToInt32(remoteMessage.Data["badge"]);
                    string key = remoteMessage.Data["key"];
                    string ReceiverId = remoteMessage.Data["ReceiverId"];
                    string AgencyId = remoteMessage.Data["AgencyId"];
                    CreateNotification(msg, title, key, ReceiverId, AgencyId);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void CreateNotification(string message, string title, string msgsenderid, string msgReceiverId, string msgCompanyID)
        {
            try
            {
                // The ids arrive as strings; Convert.ToInt32 turns null into 0 and throws on
                // non-numeric text.
                if ((Settings.Current.CAREGIVER_ID == Convert.ToInt32(msgReceiverId)) && (Settings.Current.COMPANY_ID == Convert.ToInt32(msgCompanyID)))
                {
                    // On a match, the flag is set only while Sessiontimeout returns false.
                    if (!Settings.Current.Sessiontimeout()) // No need to go session is active
                        Settings.Current.IS_NOTIFICATION_MESSAGE = true;
                }
                else
                {
                    // On a mismatch, the current session is ended and the message's receiver and
                    // company are kept in the NOTI_ fields.
                    Settings.Current.IS_NOTIFICATION_MESSAGE = false;
                    Settings.Current.KillUserSession();
                    Settings.Current.NOTI_CAREGIVER_ID = Convert.ToInt32(msgReceiverId);
                    Settings.Current.NOTI_COMPANY_ID = Convert.ToInt32(msgCompanyID);
                }

                Intent intent = new Intent(this, typeof(MainActivity));
                // ClearTop with SingleTop brings an existing MainActivity to the front and hands
                // it the intent through OnNewIntent, rather than stacking a new instance.
                intent.AddFlags(ActivityFlags.ClearTop);
                intent.AddFlags(ActivityFlags.SingleTop);

                // OneShot lets the PendingIntent be sent only once; request code 0 is shared by
                // every notification.
                PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent , PendingIntentFlags.OneShot);

                var sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                var notifStyle = new NotificationCompat.BigTextStyle();
                notifStyle.BigText(message);

                Vibrator v = (Vibrator)this.GetSystemService(Context.VibratorService);
                v.Vibrate(500);

                NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);

                NotificationCompat.Builder notificationBuilder;

                // Channels are required from Android O on. Creating a channel whose id already
                // exists does not duplicate it, so calling this on every message is harmless.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    string channelName = GetString(Resource.String.channelurgentname);
                    var channel = new NotificationChannel(URGENT_CHANNEL, channelName, NotificationImportance.High);

                    notificationManager.CreateNotificationChannel(channel);
                    notificationBuilder = new NotificationCompat.Builder(this)
                                .SetSmallIcon(Resource.Drawable.appicon)
                                .SetContentTitle(title)
                                .SetPriority(1)
                                .SetContentText(message)
                                .SetAutoCancel(true)
                                .SetContentIntent(pendingIntent)
                                .SetSound(sound)
                                .SetStyle(notifStyle)
                                .SetChannelId(URGENT_CHANNEL);
                }
                else
                {
                    notificationBuilder = new NotificationCompat.Builder(this)
                                .SetSmallIcon(Resource.Drawable.appicon)
                                .SetContentTitle(title)
                                .SetPriority(1)
                                .SetContentText(message)
                                .SetAutoCancel(true)
                                .SetContentIntent(pendingIntent)
                                .SetSound(sound)
                                .SetStyle(notifStyle);
                }
                // The key field, parsed as an integer, is the notification id. Messages with the
                // same key replace each other's notification, and a non-numeric key throws before
                // anything is posted.
                notificationManager.Notify(Convert.ToInt32(msgsenderid), notificationBuilder.Build());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
