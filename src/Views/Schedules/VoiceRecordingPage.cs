/*
 * Records a voice note for one schedule and saves it. The page keeps its schedule number on the
 * view model and builds a layout with a round timer, play, record and save icons, and a busy
 * overlay. Each appearance loads any stored recording. The record icon checks microphone
 * permission and then calls RecordAudio, which switches between starting the native audio service
 * together with a one-second timer and stopping both. Save reads the recorded file into the view
 * model's bytes. The timer and TimerStop share _CancellationTokenSource: stopping cancels the
 * current source and swaps in a fresh one for the next start.
 */
using System;
using DraveTo.Core;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using System.Threading;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using System.IO;
using DraveTo.Core.Infras;
using DraveTo.NativeServices;
using DraveTo.Forms.Helpers;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Views;

namespace DraveTo.Views.Schedules
{
    public class VoiceRecordingPage : BasePage<VoiceRecordingViewModel>
    {
        string Text { get; set; }
        /// <summary>
        /// This is the token source the next TimerStart captures. TimerStop replaces it, so each
        /// recording session gets its own token.
        /// </summary>
        CancellationTokenSource _CancellationTokenSource = null;
        public VoiceRecordingPage(int scheduleId)
        {
            try
            {
                // It is created before Initialize so the first TimerStart always finds a source.
                _CancellationTokenSource = new CancellationTokenSource();

                this.Title = "Voice Recording ";
                this.ToolbarItems.Clear();
                // Set before Initialize. PlayAudio_Tapped passes it to AudioPlayerPage.
                ViewModel.SCHEDULE_NO = scheduleId;
                
                Initialize();
               
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocAckPage", "Constructor", ex);
            }
        }
        /// <summary>
        /// The guards run in order: internet, then session, then the IsProcessing and IsBusy flags.
        /// The flags stop a second load from starting if the page reappears while one is still
        /// running.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (await CheckInternet() == false) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsProcessing) return;
                if (ViewModel.IsBusy) return;

                ViewModel.IsProcessing = true;
                ViewModel.IsBusy = true;
                
               // Runs on every appearance, including when the user returns from AudioPlayerPage.
               await ViewModel.GetRecordedAudioAsync();
              
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;
                
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocAckPage", "OnAppearing", ex);
            }
        }
        public void Initialize()
        {
            try
            {
                var lblTimer = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left);
                lblTimer.LineBreakMode = LineBreakMode.WordWrap;
                lblTimer.TextColor = Color.White;
                // One-way from TimerText, which TimerStart rewrites each second on the main
                // thread.
                lblTimer.SetBinding<VoiceRecordingViewModel>(Label.TextProperty, vm => vm.TimerText, BindingMode.OneWay);
                lblTimer.VerticalOptions =LayoutOptions.CenterAndExpand;
                lblTimer.HorizontalOptions = LayoutOptions.CenterAndExpand;

                // The 70×70 size with a corner radius of half that (35) turns the frame into a
                // circle holding the timer text.
                var frmTimer = new Frame
                {
                    HeightRequest = 70,
                    WidthRequest= 70,
                    Margin=0,
                    Padding=0,
                    CornerRadius=35,
                    BackgroundColor= BrareMexColor.ButtonEnabled.ToFormsColor(),
                    HorizontalOptions= LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Content = lblTimer
                };


                var imgPlay = new CalrarelImage("ic_play");
                // IsVoiceRecorded drives both the enabled state and, through the converter, which
                // play image is shown.
                imgPlay.SetBinding<VoiceRecordingViewModel>(IsEnabledProperty, vm => vm.IsVoiceRecorded, BindingMode.OneWay);
                imgPlay.SetBinding<VoiceRecordingViewModel>(Image.SourceProperty, vm => vm.IsVoiceRecorded, BindingMode.OneWay, new AudioPlayImageConverter());
                imgPlay.Aspect = Aspect.AspectFit;
                var playTap = new TapGestureRecognizer();
                imgPlay.GestureRecognizers.Add(playTap);
                playTap.Tapped += PlayAudio_Tapped;

                var imgRecord = new CalrarelImage("ic_mic");
                // The converter picks the image from IsRecoridngStarted, so the icon changes each
                // time RecordAudio toggles the flag.
                imgRecord.SetBinding<VoiceRecordingViewModel>(Image.SourceProperty, vm => vm.IsRecoridngStarted, BindingMode.OneWay, new AudioMicPauseImageConverter());
                imgRecord.Aspect = Aspect.AspectFit;
                var recordTap = new TapGestureRecognizer();
                imgRecord.GestureRecognizers.Add(recordTap);
                recordTap.Tapped += RecordAudio_Tapped;

                var imgSave = new CalrarelImage("ic_save");
                // IsSaveEnabled drives both the save image and whether it is enabled. RecordAudio
                // sets it to true only after a stop.
                imgSave.SetBinding<VoiceRecordingViewModel>(Image.SourceProperty, vm => vm.IsSaveEnabled, BindingMode.OneWay, new AudioSaveImageConverter());
                imgSave.SetBinding<VoiceRecordingViewModel>(Image.IsEnabledProperty, vm => vm.IsSaveEnabled, BindingMode.OneWay);
                imgSave.Aspect = Aspect.AspectFit;
                var saveTap = new TapGestureRecognizer();
                imgSave.GestureRecognizers.Add(saveTap);
                saveTap.Tapped += SaveAudio_Tapped;

                var busyIndicator = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor()
                };
                // The indicator and the loading label below show and run only while IsBusy is
                // true.
                busyIndicator.SetBinding<VoiceRecordingViewModel>(IsVisibleProperty, vm => vm.IsBusy);
                busyIndicator.SetBinding<VoiceRecordingViewModel>(ActivityIndicator.IsRunningProperty, vm => vm.IsBusy);
                busyIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                busyIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
                busyIndicator.BackgroundColor = Color.Default;

                var lblLoading = new CalrarelLabel(NamedSize.Small, "", false, false, false, Align.Left);
                lblLoading.SetBinding<VoiceRecordingViewModel>(IsVisibleProperty, vm => vm.IsBusy);
                lblLoading.SetBinding<VoiceRecordingViewModel>(Label.TextProperty, vm => vm.LoadingMessage, BindingMode.OneWay);
                lblLoading.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();


                var actionStack = new CalrarelHorizontalStackContent(imgPlay, imgRecord, imgSave)
                {
                    BackgroundColor = Color.White,
                    Spacing = 50,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                var voiceRecordingLayout = new CalrarelVerticalStackContent(frmTimer, actionStack)
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                // The AbsoluteLayout overlays its children. The main layout uses proportional
                // bounds of 0,0,1,1 to fill the page. The indicator sits at the centre (0.5, 0.5)
                // and the label at 60% of the height just below it, both sized to their content
                // (-1). Children added later draw on top, so the overlay covers the controls.
                var layoutRoot = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                AbsoluteLayout.SetLayoutFlags(voiceRecordingLayout, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(voiceRecordingLayout, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0.5, 0.5, -1, -1));

                AbsoluteLayout.SetLayoutFlags(lblLoading, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(lblLoading, new Rectangle(0.5, 0.6, -1, -1));

               
                layoutRoot.Children.Add(voiceRecordingLayout);
                layoutRoot.Children.Add(busyIndicator);
                layoutRoot.Children.Add(lblLoading);
                layoutRoot.BackgroundColor = Color.Transparent;

                Content = layoutRoot;

            }
            catch(Exception ex)
            {
                ProcessExceptionMessage("PocViewPage", "Initialize", ex);
            }
        }

        private async void SaveAudio_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The session is checked before connectivity here, the reverse of OnAppearing.
                // Both must pass before the busy flags are checked.
                if (await SignOutIfSessionExpired()) return;
                if (await CheckInternet() == false) return;

                if (ViewModel.IsBusy) return;
                if (ViewModel.IsLoading) return;

                ViewModel.IsBusy = true;

                // LocalAudioPath is set only when startRecording returned a recording. When it is
                // null, AudioBytes keeps whatever value it held before SaveRecordedAudio runs.
                if (ViewModel.LocalAudioPath != null)
                {
                    var data =File.ReadAllBytes(ViewModel.LocalAudioPath);
                    ViewModel.AudioBytes = data;
                }
                await ViewModel.SaveRecordedAudio();
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("ClientImagesViewPage", "btnSave_Clicked", ex);
            }
        }
        /// <summary>
        /// Permission is checked only when starting a recording. A tap while recording goes
        /// straight to RecordAudio to stop it.
        /// </summary>
        private async void RecordAudio_Tapped(object sender, EventArgs e)
        {

            try
            {

                if (!ViewModel.IsRecoridngStarted)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);
                    if (status == PermissionStatus.Granted)
                    {
                        this.RecordAudio();
                    }
                    else
                    {
                        // The rationale alert is shown only when the permission plugin reports one
                        // is needed. The request follows in either case.
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Microphone))
                        {
                            await DisplayAlert("Need Microphone", "App needs to use microphone to record audio", "OK");
                        }

                        var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Microphone);
                        // The request returns statuses keyed by permission. If microphone access
                        // is not granted, the tap does nothing more.
                        var permission = results[Permission.Microphone];
                        if (permission == PermissionStatus.Granted)
                        {
                            this.RecordAudio();
                        }
                    }
                }
                else
                {
                    this.RecordAudio();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged here, and the user sees no message.
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// Toggles on IsRecoridngStarted: the first call starts recording and the timer, and the
        /// next call stops both.
        /// </summary>
        public async void RecordAudio()
        {
            try
            {
                if (!ViewModel.IsRecoridngStarted)
                {
                    var recording = await DependencyService.Get<IAudioService>().startRecording();
                    // The flag and the timer are set even when startRecording returns null. In
                    // that case LocalAudioPath keeps its earlier value.
                    ViewModel.IsRecoridngStarted = true;
                    if (recording != null)
                    {
                        ViewModel.LocalAudioPath = recording.FilePath;
                        
                    }
                    TimerStart();
                }
                else
                {
                    DependencyService.Get<IAudioService>().stopRecording();
                    ViewModel.IsRecoridngStarted = false;
                    TimerStop();
                    // Save becomes available only after a recording has been stopped.
                    ViewModel.IsSaveEnabled = true;
                }
                
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }
        private async void PlayAudio_Tapped(object sender, EventArgs e)
        {
            try
            {
               // Opens the player for the same schedule number. Coming back runs OnAppearing
               // again, which reloads the recorded audio.
               await PushAsync(new AudioPlayerPage(ViewModel.SCHEDULE_NO), false);
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }
        /// <summary>
        /// TotalSec is a local captured by the callback, so each start counts from zero. The first
        /// update lands after one second. The callback holds its own reference to the token source
        /// current at start time, so it still sees that source's cancellation after TimerStop has
        /// swapped the field.
        /// </summary>
        private void TimerStart()
        {
            var delta = 1;
            int TotalSec = 0;

            var CTS = _CancellationTokenSource;
            Device.StartTimer(new TimeSpan(0, 0, delta), () =>
            {
                // Returning false ends the Device timer. The cancelled check runs before the
                // increment, so a stopped timer never adds another second.
                if (CTS.IsCancellationRequested) return false;

                Device.BeginInvokeOnMainThread(() =>
                {
                    TotalSec = TotalSec + 1;
                    var timeSpan = TimeSpan.FromSeconds(TotalSec);
                    // The text shows only the Minutes and Seconds parts. For example, 75 seconds
                    // gives "01:15", and 3,725 seconds gives "02:05" because hours are not shown.
                    this.ViewModel.TimerText = $"{timeSpan.Minutes:00}:{timeSpan.Seconds:00}";
                });

                return true;
            });
        }
        private void TimerStop()
        {
            // Swaps in a fresh source and returns the old one in a single atomic step. Cancelling
            // the old source stops the running timer at its next tick, while the next TimerStart
            // captures the new one.
            var cts = Interlocked.Exchange(ref _CancellationTokenSource, new CancellationTokenSource());
            cts.Cancel();
        }
    }
}
