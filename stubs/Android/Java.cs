// Stand-in for Mono.Android: Java.IO.File over the real file system.
namespace Java.IO
{
    public class File
    {
        public File(string pathname) { Path = pathname; }
        public string Path { get; }
        /// <summary>
        /// Normalizes "." and ".." segments, which Java's getAbsolutePath leaves in place.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

        public bool SetReadable(bool readable)
        {
            if (!Exists() || System.OperatingSystem.IsWindows()) return false;
            var mode = System.IO.File.GetUnixFileMode(Path);
            const System.IO.UnixFileMode owner = System.IO.UnixFileMode.UserRead;
            System.IO.File.SetUnixFileMode(Path, readable ? mode | owner : mode & ~owner);
            return true;
        }

        public override string ToString() => Path;
    }
}
