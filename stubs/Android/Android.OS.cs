// Stand-in for Mono.Android: Android.OS (Build, Environment, Bundle, Vibrator) and Android.Net (Uri, connectivity, Wi-Fi).
using System;

namespace Android.OS
{
    public class Bundle
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static readonly string Manufacturer = "StandIn";
        public static readonly string Model = "StandIn Phone";
        public static readonly string Device = "standin";
        public static readonly string Display = "standin-" + VERSION.Release;

        public static class VERSION
        {
            /// <summary>
            /// Fixed at API level 28, so every SdkInt check in the app takes the Android 9 path.
            /// </summary>
            public static readonly BuildVersionCodes SdkInt = BuildVersionCodes.P;
            public static readonly string Sdk = ((int)SdkInt).ToString();
            public static readonly string Release = "9";
        }
    }

    // External storage is the folder $HOME/sdcard, created when first asked for.
    public static class Environment
    {
        public const string MediaMounted = "mounted";
        /// <summary>
        /// Always mounted; a device can also report removed, unmounted and other states.
        /// </summary>
        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                string root = System.IO.Path.Combine(home, "sdcard");
                System.IO.Directory.CreateDirectory(root);
                return new Java.IO.File(root);
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) =>
            new Java.IO.File(System.IO.Path.Combine(ExternalStorageDirectory.Path, type));
    }

    public class Vibrator
    {
        public void Vibrate(long milliseconds) => StandInHost.Record(new HostEvent(HostEventKind.Vibrate) { Milliseconds = milliseconds });
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }

    public class NetworkInfo
    {
        public bool IsAvailable => StandInHost.NetworkConnected;
        public bool IsConnected => StandInHost.NetworkConnected;
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => StandInHost.NetworkConnected ? new NetworkInfo() : null;
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo
    {
        // What Android 6 and later report to apps instead of the real address.
        public string MacAddress => "02:00:00:00:00:00";
    }

    public class WifiManager
    {
        public WifiInfo ConnectionInfo => new WifiInfo();
    }
}
