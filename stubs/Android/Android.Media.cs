// Stand-in for Mono.Android: Android.Media (MediaRecorder, MediaPlayer, RingtoneManager).
// A "recording" is a plain file: a short header, then one byte for every 10 ms recorded.
using System;
using System.IO;
using System.Text;

namespace Android.Media
{
    public enum AudioSource { Default = 0, Mic = 1 }
    public enum OutputFormat { Default = 0, ThreeGpp = 1, Mpeg4 = 2 }
    public enum AudioEncoder { Default = 0, AmrNb = 1, Aac = 3 }
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    static class Recording
    {
        public const int MillisecondsPerByte = 10;
        public static readonly byte[] Header = Encoding.ASCII.GetBytes("STANDIN-AUDIO\n");
    }

    public class MediaRecorder
    {
        enum State { Initial, Configured, Prepared, Recording, Released }
        State state;
        string path;
        DateTime startedAt;

        public void Reset() { state = State.Initial; path = null; }
        public void SetAudioSource(AudioSource source) => state = State.Configured;
        public void SetOutputFormat(OutputFormat format) { }
        public void SetOutputFile(string path) => this.path = path;
        public void SetAudioEncoder(AudioEncoder encoder) { }
        public void SetAudioChannels(int numChannels) { }
        public void SetAudioSamplingRate(int samplingRate) { }
        public void SetAudioEncodingBitRate(int bitRate) { }

        public void Prepare()
        {
            if (state != State.Configured || path == null) throw new InvalidOperationException("MediaRecorder: prepare called in an invalid state");
            File.WriteAllBytes(path, Recording.Header);
            state = State.Prepared;
        }

        public void Start()
        {
            if (state != State.Prepared) throw new InvalidOperationException("MediaRecorder: start called in an invalid state");
            startedAt = DateTime.UtcNow;
            state = State.Recording;
        }

        public void Stop()
        {
            if (state != State.Recording) throw new InvalidOperationException("MediaRecorder: stop called in an invalid state");
            int bytes = (int)((DateTime.UtcNow - startedAt).TotalMilliseconds / Recording.MillisecondsPerByte);
            using (var f = new FileStream(path, FileMode.Append)) f.Write(new byte[bytes], 0, bytes);
            state = State.Initial;
        }

        public void Release() => state = State.Released;
    }

    public class MediaPlayer
    {
        string path;
        int duration;
        DateTime startedAt;
        int positionAtStart;
        bool playing;

        public void Reset() { path = null; duration = 0; playing = false; positionAtStart = 0; }
        public void SetDataSource(string path) => this.path = path;

        public void Prepare()
        {
            if (path == null) throw new InvalidOperationException("MediaPlayer: prepare called with no data source");
            long length = new FileInfo(path).Length;
            var head = new byte[Recording.Header.Length];
            using (var f = File.OpenRead(path)) f.ReadAtLeast(head, head.Length, false);
            // A file without the header is still accepted, with each of its bytes counted as 10 ms
            // (a 500-byte file gives 5000), where Android fails to prepare data it cannot parse.
            if (length >= head.Length && head.AsSpan().SequenceEqual(Recording.Header)) length -= head.Length;
            duration = (int)(length * Recording.MillisecondsPerByte);
        }

        /// <summary>
        /// Neither needs a prepared player, and after Stop a later Start resumes from the stopped
        /// position; Android needs Prepare again after Stop.
        /// </summary>
        public void Start() { startedAt = DateTime.UtcNow; playing = true; }
        public void Stop() { positionAtStart = CurrentPosition; playing = false; }
        public int Duration => duration;
        public int CurrentPosition => playing ? Math.Min(duration, positionAtStart + (int)(DateTime.UtcNow - startedAt).TotalMilliseconds) : positionAtStart;
    }

    public static class RingtoneManager
    {
        public static Net.Uri GetDefaultUri(RingtoneType type) =>
            Net.Uri.Parse("content://settings/system/" + (type == RingtoneType.Notification ? "notification_sound" : type == RingtoneType.Alarm ? "alarm_alert" : "ringtone"));
    }
}
