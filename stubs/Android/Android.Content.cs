// Stand-in for Mono.Android: Android.Content (Context, Intent), Android.Content.Res and Android.Content.PM.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Context
    {
        public const string WifiService = "wifi";
        public const string VibratorService = "vibrator";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";

        public string PackageName => StandInHost.Manifest.Package;
        public PM.PackageManager PackageManager => StandInHost.PackageManager;
        public Res.Resources Resources => StandInHost.Resources;

        public object GetSystemService(string name) => StandInHost.GetSystemService(name);
        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>
        /// Both only record the intent with the host: nothing is launched, and an intent no
        /// component answers does not throw ActivityNotFoundException as it does on Android.
        /// </summary>
        public void StartActivity(Intent intent) => StandInHost.Record(new HostEvent(HostEventKind.Activity) { Intent = intent });
        public void StartService(Intent intent) => StandInHost.Record(new HostEvent(HostEventKind.Service) { Intent = intent });
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000, NewTask = 0x10000000, ClearTop = 0x04000000, NewDocument = 0x00080000
    }

    public class ComponentName
    {
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
        public override string ToString() => PackageName + "/" + ClassName;
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext.PackageName, type.FullName);
            ComponentType = type;
        }

        public string Action { get; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ComponentName Component { get; private set; }
        public ActivityFlags Flags { get; private set; }
        // The .NET class an explicit intent names (host use).
        public Type ComponentType { get; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetClassName(string packageName, string className) { Component = new ComponentName(packageName, className); return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Flags != 0) parts.Add("flg=0x" + ((int)Flags).ToString("x"));
            if (Component != null) parts.Add("cmp=" + Component);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList
    {
        public ColorStateList(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
    }

    public class Resources
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        /// <summary>
        /// Any id is accepted and merely wrapped, with no resource looked up, so an unknown id does
        /// not throw NotFoundException as Android does.
        /// </summary>
        public ColorStateList GetColorStateList(int id) => new ColorStateList(id);

        // The value of a string resource: its name comes from the app's Resource class, its text from
        // Resources/values/*.xml beside the app (<string name="...">text</string>).
        public string GetString(int id)
        {
            string name = StandInHost.ResourceName("String", id);
            if (name != null && StandInHost.ResourceValues("string").TryGetValue(name, out var text)) return text;
            throw new NotFoundException("String resource ID #0x" + id.ToString("x") + (name == null ? "" : " (" + name + ")"));
        }
    }
}

namespace Android.Content.PM
{
    public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400, UiMode = 0x200, ScreenLayout = 0x100, SmallestScreenSize = 0x800, Keyboard = 0x10, KeyboardHidden = 0x20, Locale = 0x4 }
    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class ApplicationInfo
    {
        public string PackageName { get; internal set; }
    }

    public class PackageManager
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var m = StandInHost.Manifest;
            if (packageName == m.Package) return new PackageInfo { PackageName = m.Package, VersionName = m.VersionName, VersionCode = m.VersionCode };
            // Another installed package gets only its name: VersionName stays null and VersionCode
            // 0, where Android reports that package's real version.
            if (StandInHost.InstalledPackages.Contains(packageName)) return new PackageInfo { PackageName = packageName };
            throw new NameNotFoundException(packageName);
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == StandInHost.Manifest.Package || StandInHost.InstalledPackages.Contains(packageName))
                return new ApplicationInfo { PackageName = packageName };
            throw new NameNotFoundException(packageName);
        }
    }
}
