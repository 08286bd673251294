// Stand-in for Plugin.Permissions 3.x (Plugin.Permissions + .Abstractions): the phone keeps one status per permission,
// Unknown until the app requests it, then what the user answers (Granted unless StandInPlugins says the user denies it).
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Location, Microphone, Storage }

    public enum PermissionStatus { Denied, Granted, Unknown }

    public interface IPermissions
    {
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        internal readonly Dictionary<Permission, PermissionStatus> Statuses = new Dictionary<Permission, PermissionStatus>();
        internal readonly HashSet<Permission> UserDenies = new HashSet<Permission>();

        /// <summary>
        /// A permission never requested reads Unknown here, while on Android the plugin reports
        /// Denied for any declared permission that is not granted.
        /// </summary>
        PermissionStatus StatusOf(Permission permission)
        {
            lock (Statuses)
                return Statuses.TryGetValue(permission, out var s) ? s : PermissionStatus.Unknown;
        }

        // Android shows the rationale once the user has denied the permission.
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
            => Task.FromResult(StatusOf(permission) == PermissionStatus.Denied);

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(StatusOf(permission));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (Statuses)
                foreach (var p in permissions)
                    results[p] = Statuses[p] = UserDenies.Contains(p) ? PermissionStatus.Denied : PermissionStatus.Granted;
            return Task.FromResult(results);
        }
    }
}
