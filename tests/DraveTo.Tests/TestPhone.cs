using System.Reflection;
using DraveTo.Core.Utility;
using DraveTo.Device;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraveTo.Tests
{
    /// <summary>
    /// A clean phone (fresh HOME, settings and stand-ins) running the app against the server started in-process on a free port.
    /// </summary>
    public sealed class TestPhone : IAsyncDisposable
    {
        public WebApplication Server { get; private set; }
        public Server.State State => Server.Services.GetRequiredService<Server.State>();
        public Phone Phone { get; private set; } = new Phone();

        public static async Task<TestPhone> StartAsync(bool launch = true)
        {
            var t = new TestPhone();
            // A new directory per phone, so files and settings of earlier tests are never seen.
            var home = Path.Combine(Path.GetTempPath(), "drave-phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            // The app keeps its files under HOME. Tests read recordings and PDFs from its sdcard
            // folder.
            Environment.SetEnvironmentVariable("HOME", home);
            ResetPhone();
            // Port 0 lets the OS pick a free port. The real address is only known once the server
            // has started.
            t.Server = DraveTo.Server.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await t.Server.StartAsync();
            // Must follow ResetPhone, which discards Settings, and StartAsync, which fixes the
            // port.
            Settings.Current.SERVICE_URL = t.Server.Urls.First() + "/api/";
            // With launch false, a test can prepare server state before the first start.
            if (launch) t.Phone.Start();
            return t;
        }

        // What a new process starts without: the Settings singleton (read again from HOME's file) and the stand-ins' state.
        static void ResetPhone()
        {
            // Looked up by name: if the field is renamed, GetField returns null and every test
            // fails here.
            typeof(Settings).GetField("current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Xamarin.Forms.StandInHost.Reset();
            Xamarin.Forms.StandInPlugins.Reset();
            // Drains events left by the previous phone so they are not seen by this one.
            Android.StandInHost.TakeEvents();
            Android.StandInHost.Dialogs.Clear();
        }

        /// <summary>Restarts the app as a new process on the same HOME and server would, and returns the first screen.</summary>
        public string Restart()
        {
            ResetPhone();
            Phone = new Phone();
            // Phone.Start may change this thread's synchronization context, so the test's own is
            // put back.
            var outer = SynchronizationContext.Current;
            try { Phone.Start(); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
            return Phone.Screen();
        }

        /// <summary>Runs the commands in order and returns the last screen.</summary>
        public string Do(params string[] commands)
        {
            string screen = null;
            var outer = SynchronizationContext.Current; // the test's own; meanwhile this thread plays the app's main thread,
            Xamarin.Forms.StandInHost.Install();       // so the app's async handlers run on the dispatcher the phone waits for
            try { foreach (var c in commands) screen = Phone.Do(c); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
            return screen;
        }

        /// <summary>Points the app at a closed port, as when the server can't be reached, or back at the server.</summary>
        public void Offline(bool off = true) => Settings.Current.SERVICE_URL = off ? "http://127.0.0.1:9/api/" : Server.Urls.First() + "/api/";

        /// <summary>Registers caregiver 1001 of agency 4021 from a first start and answers the update notice: Home is on screen.</summary>
        public string RegisterCaregiver(string id = "1001", string password = "care1001") =>
            Do("tap Register as Caregiver", "type 1 " + id, "type 2 " + password, "type 3 4021", "tap 4", "tap REGISTER CAREGIVER");

        /// <summary>
        /// Stops the in-process server. HOME stays pointed at this phone's directory until the next
        /// StartAsync.
        /// </summary>
        public async ValueTask DisposeAsync() => await Server.StopAsync();
    }
}
