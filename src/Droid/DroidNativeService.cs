/*
 * Android implementation of INativeService that reads device, network and version details from
 * system services and build properties, and launches other apps or system screens through intents
 * (maps, store, settings, a PDF viewer). The methods share no fields; the only link between calls
 * is HasGoogleMap choosing the target in OpenMapLocation. GetAppVersion writes its result into
 * Settings.Current instead of returning it. Methods wrapped in try blocks rethrow failures, except
 * that HasGoogleMap turns a missing package into false and the PDF launch turns a missing viewer
 * into a toast.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Widget;
using Android.Net;
using Android.Content.PM;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System.IO;
using DraveTo.Core.Models.DataModels;
using Android.Content;
using DraveTo.Core.Models.JSON;
using Plugin.CurrentActivity;
using Android.Graphics;

namespace DraveTo.Droid
{
    public class DroidNativeService : INativeService
    {
        /// <summary>
        /// Fills a JDeviceInfo from Wi-Fi and build properties; a null manufacturer or model
        /// becomes an empty string, and a missing Wi-Fi service leaves MACaddress unset.
        /// </summary>
        public JDeviceInfo GetDeviceInfo()
        {
            JDeviceInfo deviceInfo = new JDeviceInfo();
            try
            {

                deviceInfo.DeviceUniqueId = "000000000000000";

                Android.Net.Wifi.WifiManager manager = (Android.Net.Wifi.WifiManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.WifiService);
                if (manager != null)
                {
                    if (!String.IsNullOrEmpty(manager.ConnectionInfo.MacAddress))
                        deviceInfo.MACaddress = manager.ConnectionInfo.MacAddress;
                    else
                        deviceInfo.MACaddress = "";
                }

                if (Android.OS.Build.Manufacturer != null)
                    deviceInfo.Provider = Android.OS.Build.Manufacturer;
                else
                    deviceInfo.Provider = "";

                if (Android.OS.Build.Model != null)
                    deviceInfo.Model = Android.OS.Build.Model;
                else
                    deviceInfo.Model = "";

                // name with SDK version
                deviceInfo.OSversion = Android.OS.Build.VERSION.Release + ", SDK=" + Android.OS.Build.VERSION.Sdk;

                // Type joins Build.Device and Build.Display with ", Display=" between them.
                deviceInfo.Type = Android.OS.Build.Device + ", Display=" + Android.OS.Build.Display;
                // The app version is VersionName from this package's PackageInfo; flags 0 request
                // no extra data.
                deviceInfo.AppVersion = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
                // Context holds the same platform number that GetPlatformContext returns.
                deviceInfo.Context = (int)DevicePlatformClass.android;
                
            }
            catch (Exception ex)
            {

                throw ex;
            }
            return deviceInfo;

        }



        /// <summary>
        /// True only when an active network exists and reports itself both available and connected;
        /// no active network yields false.
        /// </summary>
        public bool IsNetworkAvailable()
        {
            bool IsNetwork = false;
            try
            {
                ConnectivityManager connectivity = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.App.Application.ConnectivityService);
                if (connectivity.ActiveNetworkInfo != null && connectivity.ActiveNetworkInfo.IsAvailable && connectivity.ActiveNetworkInfo.IsConnected)
                {
                    IsNetwork = true;
                }

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return IsNetwork;
        }


        public LocationInfo GetLocation()
        {
            LocationInfo locationInfo = new LocationInfo();

            return locationInfo;
        }

        /// <summary>
        /// Returns only the release string, without the SDK suffix that GetDeviceInfo adds.
        /// </summary>
        public string GetOSversion()
        {
            return Android.OS.Build.VERSION.Release;
        }


        /// <summary>
        /// GetApplicationInfo throws NameNotFoundException when the Google Maps package is not
        /// installed, which maps to false; any other exception propagates.
        /// </summary>
        public bool HasGoogleMap()
        {
            try
            {
                
                var _packageManager = global::Xamarin.Forms.Forms.Context.PackageManager;
                _packageManager.GetApplicationInfo("com.google.android.apps.maps", PackageInfoFlags.MatchDefaultOnly);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a maps web query for Location in a view intent; when the maps app is installed the
        /// intent targets its activity directly, otherwise Android picks a handler. Returns true
        /// whenever StartActivity does not throw.
        /// </summary>
        public bool OpenMapLocation(string Location, bool UseGoogleMap)
        {
            string mapPath = "http://maps.google.co.in/maps?q=" + Location;
            var geoUri = Android.Net.Uri.Parse(mapPath);

            var mapIntent = new Intent(Intent.ActionView,
                geoUri);
            
            if (HasGoogleMap())
                mapIntent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");

            global::Xamarin.Forms.Forms.Context.StartActivity(mapIntent);
            return true;
        }


        public int GetPlatformContext()
        {
            return (int)DevicePlatformClass.android;
        }

        public void ReDirectToSettings()
        {
            try
            {
                Intent locationSettings = new Intent("android.settings.LOCATION_SOURCE_SETTINGS");
                // NewTask is needed because the activity is started from the application context,
                // not from an Activity.
                locationSettings.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(locationSettings);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Base URL of the app's bundled assets folder, for resolving local HTML files.
        /// </summary>
        public string GetHtmlContent()
        {
            return "file:///android_asset/";
        }

        /// <summary>
        /// Stores VersionName in Settings.Current.CUR_APP_VERSION, so callers read that setting
        /// after this call.
        /// </summary>
        public void GetAppVersion()
        {
            Settings.Current.CUR_APP_VERSION = Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
        }

        /// <summary>
        /// Opens the store listing through a market: URI, started as a new task for the same reason
        /// as ReDirectToSettings.
        /// </summary>
        public void ReDirectToStore()
        {
            try
            {
                Intent toStore = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=com.example.homecare"));
                toStore.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(toStore);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves the PDF and opens it in an external viewer. For pocFileName "plan.pdf" it writes
        /// Personal/plan.pdf and a second copy at &lt;external storage&gt;/plan.pdf, marks that
        /// copy readable and hands its file Uri to the viewer with the application/pdf type.
        /// </summary>
        public void OpenPocSnapshot(string pocFileName, byte[] PocPdfByte)
        {
            try
            {
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string filename = System.IO.Path.Combine(path, pocFileName);

                File.WriteAllBytes(filename, PocPdfByte);
                byte[] data = File.ReadAllBytes(filename);

                var _ext = System.IO.Path.GetExtension(filename); 
                var filePath = Android.OS.Environment.ExternalStorageDirectory.Path + "/" + System.IO.Path.GetFileNameWithoutExtension(pocFileName) + _ext;


                File.WriteAllBytes(filePath, PocPdfByte);

                var file = new Java.IO.File(filePath);
                file.SetReadable(true);
                var _uri = Android.Net.Uri.FromFile(file);


                Intent target = new Intent(Intent.ActionView);
                target.SetDataAndType(_uri, "application/pdf");
                // NewDocument gives the viewer its own entry in the recent tasks list.
                target.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);

                try
                {
                    global::Xamarin.Forms.Forms.Context.StartActivity(target);
                }
                catch (Exception ex)
                {
                    // Any failure to start the viewer, such as no app handling PDFs, becomes a
                    // short toast and is not rethrown; the written files stay in place.
                    Toast.MakeText(global::Xamarin.Forms.Forms.Context, "There's no app to open pdf files", ToastLength.Short).Show();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Scales to exactly width by height pixels with fractions truncated (120.7 becomes 120),
        /// keeps no aspect ratio, does no filtering, and re-encodes as JPEG at quality 100.
        /// imageData must decode as a bitmap, since a null decode result makes the scaling call
        /// throw.
        /// </summary>
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            // Load the bitmap
            Bitmap originalImage = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length); // Load the image
            Bitmap resizedImage = Bitmap.CreateScaledBitmap(originalImage, (int)width, (int)height, false);

            // Save the image
            using (MemoryStream ms = new MemoryStream())
            {
                resizedImage.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Opens the system's application settings list as a new task from the application context.
        /// </summary>
        public void ReDirectToappSettings()
        {

            try
            {
                Intent settingsIntent = new Intent("android.settings.APPLICATION_SETTINGS");
                settingsIntent.AddFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(settingsIntent);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
