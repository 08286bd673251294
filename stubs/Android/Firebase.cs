// Stand-in for Xamarin.Firebase.Iid and Xamarin.Firebase.Messaging: the services a push or a new token reaches.
using System.Collections.Generic;
using Android.App;

namespace Firebase.Iid
{
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        /// <summary>
        /// Token stays null until the host sets it, whereas the real property asks Firebase for
        /// one.
        /// </summary>
        public string Token { get; internal set; }
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage
    {
        public RemoteMessage(IDictionary<string, string> data) { Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>()); }
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }
}
