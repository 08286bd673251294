// Stand-in for Xamarin.Android.Support.Compat: Android.Support.V4.App.NotificationCompat.
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
    public static class NotificationCompat
    {
        public abstract class Style { }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }
            public BigTextStyle BigText(string cs) { Text = cs; return this; }
        }

        public class Builder
        {
            readonly Notification n = new Notification();
            BigTextStyle style;

            public Builder(Context context) { }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            public Builder SetPriority(int pri) { n.Priority = pri; return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetSound(Net.Uri sound) { n.Sound = sound; return this; }
            /// <summary>
            /// A style other than BigTextStyle is dropped here, while the support library applies
            /// it.
            /// </summary>
            public Builder SetStyle(Style style) { this.style = style as BigTextStyle; return this; }
            public Builder SetChannelId(string channelId) { n.ChannelId = channelId; return this; }

            /// <summary>
            /// Each call returns the same Notification object, which later setter calls still
            /// change, while the support library builds a new one.
            /// </summary>
            public Notification Build()
            {
                n.BigText = style?.Text;
                return n;
            }
        }
    }
}
