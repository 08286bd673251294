// Stand-in for Plugin.Media (Plugin.Media + .Abstractions): the camera "takes" a small PNG picture (64x48, sky over grass)
// and stores it under the app's folder (Environment.SpecialFolder.Personal)/<Directory>/<Name>, as the plugin stores its photos.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Media.Abstractions
{
    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public sealed class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }
        public string Path { get; private set; }
        public Stream GetStream()
        {
            if (Path == null) throw new ObjectDisposedException(nameof(MediaFile));
            return File.OpenRead(Path);
        }
        public void Dispose() { Path = null; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation : IMedia
    {
        const string Photo = "iVBORw0KGgoAAAANSUhEUgAAAEAAAAAwCAIAAAAuKetIAAAASklEQVR42u3PgQwAMAwEwNIVYkIzGE6FJlGOTy45gas7P1oJCAgICAgICAgICAgICAgICAgICAgEBs7raAICAgICAgICAgICArEWWbTcPEXo2AwAAAAASUVORK5CYII=";

        public Task<bool> Initialize() => Task.FromResult(true);
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;

        /// <summary>
        /// The camera is never cancelled here, so a MediaFile is always returned, while the plugin
        /// returns null when the user backs out of the camera.
        /// </summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera, Permission.Storage); // the plugin asks for both itself
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), options.Directory ?? "");
            Directory.CreateDirectory(folder);
            // The default name ends in .png because PNG bytes are written, while the plugin's own
            // photos are JPEG files.
            var name = string.IsNullOrEmpty(options.Name) ? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png" : options.Name;
            var path = Path.Combine(folder, name);
            for (int i = 1; File.Exists(path); i++)   // the plugin never overwrites: name_1.ext, name_2.ext...
                path = Path.Combine(folder, Path.GetFileNameWithoutExtension(name) + "_" + i + Path.GetExtension(name));
            File.WriteAllBytes(path, Convert.FromBase64String(Photo));
            return new MediaFile(path);
        }
    }
}
