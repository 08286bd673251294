// Stand-in for Mono.Android: the host side of the stand-in phone (Android.StandInHost), used by stubs/Device and the tests,
// not by the app. It sits in namespace Android so that it does not clash with Xamarin.Forms.StandInHost.
//
// What the phone did since the last look:
//   StandInHost.Events              every toast, started activity or service (intent), posted notification and
//                                   vibration, in order (HostEvent: Kind, Text, Intent, Id, Notification, Milliseconds;
//                                   ToString() gives one printable line)
//   StandInHost.TakeEvents()        returns those events and clears the list
// Native dialogs (AlertDialog.Builder(...).Show()):
//   StandInHost.Dialogs             the open ones, last on top; each has Title, Message, View, EditTexts (the EditText
//                                   views inside its View, in order), Buttons (DialogButton: Which, Text) and
//                                   Press(buttonText) / Press(which), which raises the button's handler with
//                                   DialogClickEventArgs(which) and closes the dialog. Type with editText.Text = "...".
// Native views: view.PerformClick() (a tap: CheckBox/RadioButton toggle first), view.PerformLongClick(),
//   compoundButton.Checked = ..., radioGroup.Check(id), editText.Text = ...; StandInHost.SetSize(view, w, h) lays a view out.
// Signature pad: StandInHost.Draw(pad, points...) adds one stroke as a finger would.
// The app: StandInHost.Launch(activityType) creates the activity and calls its OnCreate(null);
//   StandInHost.FindMainLauncher(assembly) finds the [Activity(MainLauncher = true)] class. StandInHost.AppAssembly (set by
//   Launch or by hand, else found among the loaded assemblies) is where resource ids and services are looked up.
//   An explicit intent's Intent.ComponentType is the .NET class it names. StandInHost.OpenNotification() taps the last
//   posted notification (StandInHost.LastNotification): a new instance of the activity its content intent names.
// Firebase: StandInHost.RefreshFirebaseToken(token) sets FirebaseInstanceId.Instance.Token and calls OnTokenRefresh on
//   the app's service filtered on com.google.firebase.INSTANCE_ID_EVENT; StandInHost.DeliverPush(data) calls
//   OnMessageReceived(new RemoteMessage(data)) on the one filtered on com.google.firebase.MESSAGING_EVENT.
// Phone state: StandInHost.NetworkConnected (default true); StandInHost.InstalledPackages (other apps present, e.g.
//   "com.google.android.apps.maps").
// The app ships AndroidManifest.xml (package, android:versionName, android:versionCode) next to its assembly
// (StandInHost.ManifestPath), and its string resources as Resources/values/*.xml (<string name="...">) there too.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public enum HostEventKind { Toast, Activity, Service, Notification, Vibrate }

    public sealed class HostEvent
    {
        public HostEvent(HostEventKind kind) { Kind = kind; }
        public HostEventKind Kind { get; }
        public string Text { get; internal set; }
        public Intent Intent { get; internal set; }
        public int Id { get; internal set; }
        public Notification Notification { get; internal set; }
        public long Milliseconds { get; internal set; }

        public override string ToString()
        {
            switch (Kind)
            {
                case HostEventKind.Toast: return "toast: " + Text;
                case HostEventKind.Activity: return "start activity: " + Intent;
                case HostEventKind.Service: return "start service: " + Intent;
                case HostEventKind.Notification: return "notification #" + Id + ": " + Notification;
                default: return "vibrate " + Milliseconds + " ms";
            }
        }
    }

    public sealed class ManifestInfo
    {
        public string Package { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public static class StandInHost
    {
        static readonly object gate = new object();
        static readonly List<HostEvent> events = new List<HostEvent>();
        static ManifestInfo manifest;
        static Dictionary<string, Dictionary<string, string>> values;
        static Android.App.Application application;
        static readonly NotificationManager notificationManager = new NotificationManager();

        public static IReadOnlyList<HostEvent> Events { get { lock (gate) return events.ToList(); } }

        public static List<HostEvent> TakeEvents()
        {
            lock (gate) { var all = events.ToList(); events.Clear(); return all; }
        }

        internal static void Record(HostEvent e) { lock (gate) events.Add(e); }

        public static List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();

        public static bool NetworkConnected { get; set; } = true;
        public static HashSet<string> InstalledPackages { get; } = new HashSet<string>();

        static Assembly appAssembly;

        // The app: set by Launch, or by hand; else the loaded assembly that has the MainLauncher activity.
        public static Assembly AppAssembly
        {
            get => appAssembly ??= AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(n => n.Name == "Mono.Android"))
                .FirstOrDefault(a => FindMainLauncher(a) != null);
            set => appAssembly = value;
        }
        public static string ManifestPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");

        public static Type FindMainLauncher(Assembly app) =>
            app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        public static Activity Launch(Type activityType)
        {
            AppAssembly = activityType.Assembly;
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.PerformCreate(null);
            return activity;
        }

        // The user taps the last posted notification: Android sends its content intent, i.e. starts a new instance of the
        // activity it names (as when the app is not on screen) and, for AutoCancel, takes the notification away.
        public static Notification LastNotification { get; internal set; }

        public static Activity OpenNotification()
        {
            var n = LastNotification ?? throw new InvalidOperationException("No notification to open");
            if (n.AutoCancel) LastNotification = null;
            return Launch(n.ContentIntent.Intent.ComponentType);
        }

        public static void SetSize(View view, int width, int height) { view.Width = width; view.Height = height; }

        public static void Draw(SignaturePad.SignaturePadView pad, params PointF[] stroke) => pad.AddStroke(stroke);

        public static void RefreshFirebaseToken(string token)
        {
            Firebase.Iid.FirebaseInstanceId.Instance.Token = token;
            ((Firebase.Iid.FirebaseInstanceIdService)CreateService("com.google.firebase.INSTANCE_ID_EVENT")).OnTokenRefresh();
        }

        public static void DeliverPush(IDictionary<string, string> data) =>
            ((Firebase.Messaging.FirebaseMessagingService)CreateService("com.google.firebase.MESSAGING_EVENT")).OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));

        static Service CreateService(string action)
        {
            var type = (AppAssembly ?? throw new InvalidOperationException("No app assembly: launch the app or set AppAssembly")).GetTypes()
                .FirstOrDefault(t => typeof(Service).IsAssignableFrom(t) && t.GetCustomAttribute<ServiceAttribute>() != null
                    && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)))
                ?? throw new InvalidOperationException("The app has no service for " + action);
            return (Service)Activator.CreateInstance(type);
        }

        internal static Android.App.Application Application => application ??= new Android.App.Application();
        internal static Content.PM.PackageManager PackageManager { get; } = new Content.PM.PackageManager();
        internal static Content.Res.Resources Resources { get; } = new Content.Res.Resources();

        internal static object GetSystemService(string name)
        {
            switch (name)
            {
                case Context.WifiService: return new Net.Wifi.WifiManager();
                case Context.VibratorService: return new OS.Vibrator();
                case Context.NotificationService: return notificationManager;
                case Context.ConnectivityService: return new Net.ConnectivityManager();
                default: return null;
            }
        }

        internal static ManifestInfo Manifest
        {
            get
            {
                if (manifest != null) return manifest;
                if (!File.Exists(ManifestPath)) throw new FileNotFoundException("The app's AndroidManifest.xml is not beside it", ManifestPath);
                XNamespace android = "http://schemas.android.com/apk/res/android";
                var root = XDocument.Load(ManifestPath).Root;
                int.TryParse((string)root.Attribute(android + "versionCode"), out int code);
                return manifest = new ManifestInfo { Package = (string)root.Attribute("package"), VersionName = (string)root.Attribute(android + "versionName"), VersionCode = code };
            }
        }

        // The name of a resource id, from the app's Resource.<kind> class.
        internal static string ResourceName(string kind, int id)
        {
            var field = AppAssembly?.GetTypes()
                .Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id);
            return field?.Name;
        }

        // Values of one resource type ("string", "color") from Resources/values/*.xml beside the app.
        internal static Dictionary<string, string> ResourceValues(string type)
        {
            if (values == null)
            {
                values = new Dictionary<string, Dictionary<string, string>>();
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "values");
                foreach (var file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
                    foreach (var e in XDocument.Load(file).Root.Elements())
                    {
                        if (!values.TryGetValue(e.Name.LocalName, out var map)) values[e.Name.LocalName] = map = new Dictionary<string, string>();
                        map[(string)e.Attribute("name")] = e.Value;
                    }
            }
            return values.TryGetValue(type, out var found) ? found : new Dictionary<string, string>();
        }
    }

    public sealed class DialogButton
    {
        internal DialogButton(int which, string text, EventHandler<DialogClickEventArgs> handler) { Which = which; Text = text; Handler = handler; }
        public int Which { get; }
        public string Text { get; }
        internal EventHandler<DialogClickEventArgs> Handler { get; }
    }
}

namespace Android.App
{
    public partial class AlertDialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public View View { get; private set; }
        public IReadOnlyList<DialogButton> Buttons => buttons.OrderBy(b => b.Which).ToList();

        public List<EditText> EditTexts
        {
            get
            {
                var found = new List<EditText>();
                void Walk(View v)
                {
                    if (v is EditText e) found.Add(e);
                    if (v is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) Walk(g.GetChildAt(i));
                }
                if (View != null) Walk(View);
                return found;
            }
        }

        public void Press(string buttonText) =>
            Press(buttons.FirstOrDefault(b => string.Equals(b.Text, buttonText, StringComparison.OrdinalIgnoreCase))?.Which
                  ?? throw new ArgumentException("The dialog has no button " + buttonText));

        public void Press(int which)
        {
            var button = buttons.FirstOrDefault(b => b.Which == which) ?? throw new ArgumentException("The dialog has no button " + which);
            Dismiss();
            button.Handler?.Invoke(this, new DialogClickEventArgs(which));
        }

        public override string ToString() =>
            "AlertDialog { title=" + Title + " message=" + Message + " fields=[" + string.Join(", ", EditTexts.Select(e => (e.Hint ?? "") + "=" + e.Text + (e.Enabled ? "" : " (disabled)")))
            + "] buttons=[" + string.Join(", ", Buttons.Select(b => b.Text)) + "] }";
    }
}
