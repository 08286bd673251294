/*
 * Loads the voice recording for one schedule when the page is shown and plays it when the user
 * taps an image. The constructor stores the schedule number on the view model. OnAppearing checks
 * connectivity and the session, fetches the recording, and then builds the layout. A tap checks
 * storage permission, asking for it if needed, then passes the audio to the platform audio
 * service. The returned data, path and name are copied onto the view model before
 * SaveRecordedAudio is awaited. Each step catches its exceptions and reports them through
 * ProcessExceptionMessage instead of rethrowing.
 */
using DraveTo.Core.Models.JSON;
using DraveTo.Core.ViewModels;
using DraveTo.NativeServices;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Views;
using System;
using Xamarin.Forms;
using DraveTo.Core.Infras;

namespace DraveTo.Views.Schedules
{
    public class AudioPlayerPage : BasePage<VoiceRecordingViewModel>
    {
        /// <summary>
        /// Assigned only in OnAppearing, before Initialize creates the tappable image, so a tap
        /// always reads the result of a completed fetch.
        /// </summary>
        JVoiceRecordingResponse voicerecording;
        public AudioPlayerPage(int scheduleId)
        {
            try
            {
                Title = "Audio Player ";
                ToolbarItems.Clear();
                // Set on the view model before the page appears, so it is in place when
                // OnAppearing requests the recording.
                ViewModel.SCHEDULE_NO = scheduleId;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("AudioPlayerPage", "Constructor", ex);
            }
        }
        protected override async void OnAppearing()
        {
            try
            {
                // When offline or the session has expired, the method returns before Initialize,
                // so no content is built on that appearance.
                if (!(await CheckInternet()))
                    return;
                if (await SignOutIfSessionExpired())
                    return;

                // Runs on every appearance, so the recording is fetched again and the whole layout
                // is replaced each time.
                voicerecording = await ViewModel.GetRecordedAudioAsync();
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("AudioPlayerPage", "OnAppearing", ex);
            }

        }
        public void Initialize()
        {
            try
            {
                var commandImage = new CalrarelImage("ic_music")
                {
                    Aspect = Aspect.AspectFit
                };

                var imagetap = new TapGestureRecognizer();
                commandImage.GestureRecognizers.Add(imagetap);
                // Tapping the image inside the frame starts the permission check and playback
                // through PlayAudio.
                imagetap.Tapped += PlayAudio_Tapped;

                var lblAudioFileName = new CalrarelLabel(
                    NamedSize.Small,
                    "",
                    isBold: false,
                    align: Align.Left)
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.White
                };

                // One-way binding to AudioFileName, which StartPlaying sets from the audio
                // service's result. The label starts with empty text.
                lblAudioFileName.SetBinding<VoiceRecordingViewModel>(Label.TextProperty, vm => vm.AudioFileName, BindingMode.OneWay);
                lblAudioFileName.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblAudioFileName.HorizontalOptions = LayoutOptions.CenterAndExpand;

                var frmPlay = new Frame
                {
                    HeightRequest = 90,
                    WidthRequest = 90,
                    Margin = 0,
                    Padding = 0,
                    CornerRadius = 35,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = commandImage
                };

                Content = new CalrarelVerticalStackContent(frmPlay, lblAudioFileName)
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
            }
            catch (Exception ex)
            {

                ProcessExceptionMessage("AudioPlayerPage", "Initialize", ex);
            }
        }

        private void PlayAudio_Tapped(object sender, EventArgs e)
        {
            PlayAudio();
        }

        public async void PlayAudio()
        {
            try
            {
            // When the fetched recording has no audio file, a tap does nothing.
            if (voicerecording.AudioFile != null)
            {
                var permissionStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);

                if (permissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    // If the user denies the request, nothing plays and no message is shown.
                    var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Storage);
                    var status = results[Plugin.Permissions.Abstractions.Permission.Storage];
                    if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        StartPlaying();
                    }
                }
                else
                {
                    StartPlaying();
                }
            }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("AudioPlayerPage", "PlayAudio", ex);
            }
        }

        public async void StartPlaying()
        {
            try
            {
            // The platform service receives the raw audio file and returns the audio data, a local
            // file path and a file name.
            var details = Xamarin.Forms.DependencyService.Get<IAudioService>().SaveAndPlayAudio(voicerecording.AudioFile);

            ViewModel.AudioBytes = details.AudioData;
            ViewModel.LocalAudioPath = details.FilePath;
            ViewModel.AudioFileName = details.FileName;
            // The three properties above must be set first, because this save call runs after them
            // on the same view model.
            await ViewModel.SaveRecordedAudio();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("AudioPlayerPage", "StartPlaying", ex);
            }
        }
    }
}
