// Stand-in for Plugin.Geolocator 3.x (Plugin.Geolocator + .Abstractions): the phone's position is what StandInPlugins sets.
// As on Android: a fix needs the Location permission (asked through Plugin.Permissions; refused -> Unauthorized), location
// turned off -> PositionUnavailable, no fix yet -> GetPositionAsync waits for one until its timeout/token (then canceled).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public enum GeolocationError { PositionUnavailable, Unauthorized }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error) : base("A geolocation error occured: " + error) { Error = error; }
        public GeolocationError Error { get; }
    }

    public class Position
    {
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(int timeout = Timeout.Infinite, CancellationToken? cancelToken = null, bool includeHeading = false);
        Task<bool> StartListeningAsync(int minTime, double minDistance, bool includeHeading = false);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current => GeolocatorImplementation.Current;
    }

    public class GeolocatorImplementation : IGeolocator
    {
        internal static readonly GeolocatorImplementation Current = new GeolocatorImplementation();

        readonly object _gate = new object();
        Position _fix;                        // set by StandInPlugins.SetPosition; null = no fix yet
        TaskCompletionSource<Position> _nextFix = new TaskCompletionSource<Position>(TaskCreationOptions.RunContinuationsAsynchronously);
        internal bool LocationOn = true;

        public double DesiredAccuracy { get; set; } = 100;
        public bool IsListening { get; private set; }
        public bool IsGeolocationEnabled => LocationOn;

        internal void SetFix(double latitude, double longitude, double accuracy)
        {
            TaskCompletionSource<Position> waiting;
            lock (_gate)
            {
                _fix = new Position { Latitude = latitude, Longitude = longitude, Accuracy = accuracy };
                waiting = _nextFix;
                _nextFix = new TaskCompletionSource<Position>(TaskCreationOptions.RunContinuationsAsynchronously);
            }
            waiting.TrySetResult(Stamped(_fix));
        }

        internal void ClearFix() { lock (_gate) _fix = null; }

        static Position Stamped(Position p) => new Position { Latitude = p.Latitude, Longitude = p.Longitude, Accuracy = p.Accuracy, Timestamp = DateTimeOffset.Now };

        static async Task CheckPermission()
        {
            var permissions = CrossPermissions.Current;
            if (await permissions.CheckPermissionStatusAsync(Permission.Location) == PermissionStatus.Granted) return;
            var answer = await permissions.RequestPermissionsAsync(Permission.Location);
            if (answer[Permission.Location] != PermissionStatus.Granted)
                throw new GeolocationException(GeolocationError.Unauthorized);
        }

        /// <summary>
        /// includeHeading is ignored, and the Position here has no heading or speed, unlike the
        /// plugin's Position, which carries them.
        /// </summary>
        public async Task<Position> GetPositionAsync(int timeout = Timeout.Infinite, CancellationToken? cancelToken = null, bool includeHeading = false)
        {
            await CheckPermission();
            if (!LocationOn) throw new GeolocationException(GeolocationError.PositionUnavailable);
            Task<Position> next;
            lock (_gate)
            {
                if (_fix != null) return Stamped(_fix);
                next = _nextFix.Task;
            }
            var token = cancelToken ?? CancellationToken.None;
            var done = await Task.WhenAny(next, Task.Delay(timeout, token).ContinueWith(_ => (Position)null, TaskScheduler.Default));
            if (done != next) throw new TaskCanceledException();
            return next.Result;
        }

        /// <summary>
        /// This only sets IsListening: the arguments are not checked or used and no position events
        /// are raised, while the plugin rejects a negative minTime or minDistance and reports each
        /// position change.
        /// </summary>
        public async Task<bool> StartListeningAsync(int minTime, double minDistance, bool includeHeading = false)
        {
            await CheckPermission();
            if (IsListening) throw new InvalidOperationException("Already listening");
            IsListening = true;
            return true;
        }

        public Task<bool> StopListeningAsync()
        {
            var was = IsListening;
            IsListening = false;
            return Task.FromResult(was);
        }
    }
}
