// Stand-in for Mono.Android: Android.App (Activity, Application, Service, AlertDialog, notifications, manifest attributes).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Application : Context
    {
        public static Context Context => StandInHost.Application;
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    public class Service : Context
    {
    }

    public partial class AlertDialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetView(View view) { dialog.View = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(ButtonPositive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(ButtonNegative, text, handler);
            /// <summary>
            /// Create hands back the single dialog this builder has filled in, so calling it twice
            /// gives the same object; Android's builder makes a new dialog on every call.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons.RemoveAll(b => b.Which == which);
                dialog.buttons.Add(new DialogButton(which, text, handler));
                return this;
            }
        }

        readonly List<DialogButton> buttons = new List<DialogButton>();

        AlertDialog(Context context) { Context = context; }

        public Context Context { get; }
        public bool IsShowing { get; private set; }

        public void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            StandInHost.Dialogs.Add(this);
        }

        public void Dismiss()
        {
            IsShowing = false;
            StandInHost.Dialogs.Remove(this);
        }
    }

    public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

    public class PendingIntent
    {
        PendingIntent(Intent intent, int requestCode, PendingIntentFlags flags) { Intent = intent; RequestCode = requestCode; Flags = flags; }
        public Intent Intent { get; }
        public int RequestCode { get; }
        public PendingIntentFlags Flags { get; }
        /// <summary>
        /// The flags are only stored: NoCreate never gives null, and an equal earlier PendingIntent
        /// is not reused or updated as Android would do.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, requestCode, flags);
        public override string ToString() => "PendingIntent(activity " + Intent + ")";
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    public class Notification
    {
        public int SmallIcon { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public string BigText { get; internal set; }
        public int Priority { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public Net.Uri Sound { get; internal set; }
        public string ChannelId { get; internal set; }
        public override string ToString() =>
            "Notification { title=" + Title + " text=" + Text + (ChannelId == null ? "" : " channel=" + ChannelId) + (ContentIntent == null ? "" : " contentIntent=" + ContentIntent.Intent) + " }";
    }

    public class NotificationManager
    {
        internal readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        /// <summary>
        /// A later channel with the same id replaces the stored one outright; Android keeps an
        /// existing channel's importance and updates only its name.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;
        public void Notify(int id, Notification notification)
        {
            StandInHost.LastNotification = notification;
            StandInHost.Record(new HostEvent(HostEventKind.Notification) { Id = id, Notification = notification });
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}
