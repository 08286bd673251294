/*
 * Android service for the Firebase instance-ID event that stores a refreshed push token in
 * Settings. A new token is saved with its UTC update time, and IS_TOKEN_UPDATEDTOSERVER is cleared
 * so that other code knows the server copy is stale. Register starts the service explicitly.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using Firebase.Messaging;
using DraveTo;
using DraveTo.Core.Utility;
using System;

namespace TryFirebaseXamarin.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseInstanceIdServiceImpl : FirebaseInstanceIdService
    {
        public static void Register(Context context)
        {
            context.StartService(new Intent(context, typeof(FirebaseInstanceIdServiceImpl)));
        }
        public override void OnTokenRefresh()
        {
            try
            {
                string token = FirebaseInstanceId.Instance.Token;
                UpdateNotificationToken(token);
            }
            catch (Exception ex)
            {
            }
        }
        public void UpdateNotificationToken(string NotificationToken)
        {
            // Empty tokens are ignored, and a token equal to the stored one leaves the timestamp
            // and flag as they are.
            if (string.IsNullOrEmpty(NotificationToken)) return;
            if (Settings.Current.GCM_TOKEN != NotificationToken)
            {
                Settings.Current.GCM_TOKEN = NotificationToken;
                Settings.Current.GCM_TOKEN_UPDATED_ON = DateTime.UtcNow;
                Settings.Current.IS_TOKEN_UPDATEDTOSERVER = false;
            }
        }
    }
}
