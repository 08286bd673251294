/*
 * Declares audio recording and playback. Recording start is asynchronous and returns an
 * AudioValue, while saving and playing a byte array returns one synchronously.
 */
using DraveTo.Core.ViewModels;

namespace DraveTo.NativeServices
{
    public interface IAudioService
    {
        System.Threading.Tasks.Task<AudioValue> startRecording();
        void stopRecording();
        AudioValue SaveAndPlayAudio(byte[] audio);
        void StopPlayingAudio();
    }
}
