namespace DraveTo.Droid.Services
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Media;
    using Android.OS;
    using DraveTo.Core.ViewModels;
    using DraveTo.NativeServices;
    using Plugin.Permissions;
    using Plugin.Permissions.Abstractions;

    /// <summary>
    ///     The droid audio service.
    /// </summary>
    public class DroidAudioService : IAudioService
    {
        /// <summary>
        ///     Raised when a new audio file name and path have been created.
        /// </summary>
        public static event Action<string, string> OnFileCreated;

        /// <summary>
        ///     The on bind.
        /// </summary>
        /// <param name="intent">
        ///     The intent.
        /// </param>
        /// <returns>
        ///     The <see cref="IBinder" />.
        /// </returns>
        public IBinder onBind(Intent intent) => null;

        /// <summary>
        ///     The is recoridng.
        /// </summary>
        private bool IsRecoridng { get; set; }

        /// <summary>
        ///     The start recording.
        /// </summary>
        public async Task<AudioValue> startRecording()
        {
            AudioValue ret = new AudioValue();
            try
            {
                // The static event copies the name and path raised in SetFilePath into this
                // instance; a subscription is added on every call.
                OnFileCreated += DroidAudioService_OnFileCreated;
                // If storage permission is refused, mFilePath keeps its previous value, null on
                // first use, and the recorder setup below throws into the empty catch.
                await this.setFileNameAndPath();
                this.mRecorder = new MediaRecorder();
                // MediaRecorder needs this order: source, output format, output file and encoder,
                // then Prepare before Start; calling them out of order throws.
                this.mRecorder.Reset();
                this.mRecorder.SetAudioSource(AudioSource.Mic);
                this.mRecorder.SetOutputFormat(OutputFormat.Mpeg4);
                this.mRecorder.SetOutputFile(this.mFilePath);
                this.mRecorder.SetAudioEncoder(AudioEncoder.Aac);
                this.mRecorder.SetAudioChannels(1);
                // 44.1 kHz mono AAC at 192000 bit/s is 24000 bytes of audio per second.
                this.mRecorder.SetAudioSamplingRate(44100);
                this.mRecorder.SetAudioEncodingBitRate(192000);
                this.mRecorder.Prepare();
                this.mRecorder.Start();
                // Set only after Start succeeds, so stopRecording calls Stop only on a running
                // recorder.
                this.IsRecoridng = true;
                ret.AudioData = File.ReadAllBytes(this.mFilePath);
                ret.FilePath = this.mFilePath;
            }
            catch (Exception)
            {
            }

            // Any failure is swallowed; the caller then gets an AudioValue with unset fields.
            return ret;
        }

        private void DroidAudioService_OnFileCreated(string fileName, string filePath)
        {
            this.mFileName = fileName;
            this.mFilePath = filePath;
        }

        /// <summary>
        ///     The set file name and path.
        /// </summary>
        public async Task setFileNameAndPath()
        {
            // Permission is requested only when not already granted; if it is refused, name and
            // path are left unchanged.
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (status == PermissionStatus.Granted)
            {
                this.SetFilePath();
            }
            else
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                var status1 = results[Permission.Storage];
                if (status1 == PermissionStatus.Granted)
                {
                    this.SetFilePath();
                }
            }
        }

        /// <summary>
        /// The set file path.
        /// </summary>
        public void SetFilePath()
        {
            bool exists;
            do
            {
                // Ticks count 100 ns units, so each attempt gets a new name; the loop repeats
                // while a plain file of that name exists.
                string ticks = DateTime.Now.Ticks.ToString();

                this.mFileName = "Audiofile_" + ticks + ".3gp";
                // The name is passed as the public directory type, so the path is a public
                // external storage folder of that name.
                this.mFilePath = Android.OS.Environment.GetExternalStoragePublicDirectory(this.mFileName).AbsolutePath;
                Java.IO.File file = new Java.IO.File(this.mFilePath);

                if (OnFileCreated != null)
                {
                    // Raised on every attempt, so subscribers end with the last name, the one that
                    // does not exist yet.
                    OnFileCreated(this.mFileName, this.mFilePath);
                }

                exists = file.Exists() && !file.IsDirectory;
            }
            while (exists);
        }

        /// <summary>
        ///     The stop recording.
        /// </summary>
        public void stopRecording()
        {
            // MediaRecorder.Stop throws when the recorder never started, hence the flag.
            if (this.IsRecoridng)
            {
                this.mRecorder.Stop();
            }

            this.mElapsedMillis = (DateTime.Now.Ticks - this.mStartingTimeMillis);
            // Precondition: a recorder from startRecording; after this mRecorder is null, so
            // calling again before a new start throws.
            this.mRecorder.Reset();
            this.mRecorder.Release();
            this.IsRecoridng = false;
            this.mRecorder = null;
        }

        /// <summary>
        ///     The save and play audio.
        /// </summary>
        /// <param name="audio">
        ///     The audio.
        /// </param>
        /// <returns>
        ///     The <see cref="AudioValue" />.
        /// </returns>
        public AudioValue SaveAndPlayAudio(byte[] audio)
        {
            AudioValue ret = new AudioValue();
            try
            {
                this.setFileNameAndPath();
                File.WriteAllBytes(this.mFilePath, audio);

                this.mplayer = new MediaPlayer();
                this.mplayer.Reset();
                this.mplayer.SetDataSource(this.mFilePath);

                this.mplayer.Prepare();
                this.mplayer.Start();

                // Both values are in milliseconds; the position is read right after Start, so it
                // is near zero.
                ret.TotalDuration = this.mplayer.Duration;
                ret.CurrentPosition = this.mplayer.CurrentPosition;
                ret.FilePath = this.mFilePath;
                ret.FileName = this.mFileName;
                ret.AudioData = audio;
            }
            catch (Exception)
            {
            }

            return ret;
        }

        /// <summary>
        ///     The stop playing audio.
        /// </summary>
        public void StopPlayingAudio()
        {
            // Does nothing when no audio has been played.
            if (this.mplayer != null)
            {
                this.mplayer.Stop();
            }
        }

        /// <summary>
        ///     The file name.
        /// </summary>
        private string mFileName = null;

        /// <summary>
        ///     The file path.
        /// </summary>
        private string mFilePath = null;

        /// <summary>
        ///     The recorder.
        /// </summary>
        private MediaRecorder mRecorder = null;

        /// <summary>
        ///     The player.
        /// </summary>
        private MediaPlayer mplayer = null;

        /// <summary>
        ///     The starting time.
        /// </summary>
        private long mStartingTimeMillis = 0L;

        /// <summary>
        ///     The elapsed time.
        /// </summary>
        private long mElapsedMillis = 0L;

        /// <summary>
        ///     The elapsed seconds.
        /// </summary>
        private int mElapsedSeconds = 0;
    }
}
