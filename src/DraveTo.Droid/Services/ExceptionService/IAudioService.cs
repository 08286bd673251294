using DraveTo.Core.ViewModels;

namespace DraveTo.NativeServices
{
    public interface IAudioService
    {
        AudioValue startRecording();
        void stopRecording();
        AudioValue SaveAndPlayAudio(byte[] audio);
        void StopPlayingAudio();
    }
}
