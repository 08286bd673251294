/*
 * Loads the audio already recorded for one schedule, identified by SCHEDULE_NO, and uploads a new
 * recording, exposing bindable flags for the recording screen. GetRecordedAudioAsync fills
 * AudioBytes and IsVoiceRecorded from the schedule service. SaveRecordedAudio sends AudioBytes as
 * Base64 with LocalAudioPath. On success it passes the path to SaveAudioFilePath and sets a
 * refresh flag in Settings. AudioValue is a plain holder for a file's path, bytes, name and two
 * timing values.
 */
using System;
using DraveTo.Core.Services;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using System.Runtime.CompilerServices;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class VoiceRecordingViewModel:BaseViewModel
    {
        #region Private Variables
        private readonly IScheduleService _scheduleservice = null;
        private readonly IDraveToService _DraveToService = null;
        private string _TimerText;
        public bool _IsRecoridngStarted;
        public bool _IsSaveEnabled;
        private string _AudioFileName;
        public bool _IsVoiceRecorded;
        #endregion

        #region Public Variable
        public int SCHEDULE_NO { get; set; }

        public string TimerText
        {
            get => _TimerText;
            set
            {
                SetProperty(ref _TimerText, value);
            }
        }

        public string LocalAudioPath { get; set; }

        /// <summary>
        /// Filled by GetRecordedAudioAsync and read by SaveRecordedAudio. It must be non-null
        /// before saving, because Convert.ToBase64String rejects null and the save then returns
        /// false.
        /// </summary>
        public byte[] AudioBytes { get; set; }


        public bool IsRecoridngStarted
        {
            get => _IsRecoridngStarted;
            set
            {
                SetProperty(ref _IsRecoridngStarted, value);
            }
        }


        public bool IsSaveEnabled
        {
            get => _IsSaveEnabled;
            set
            {
                SetProperty(ref _IsSaveEnabled, value);
            }
        }

        public string AudioFileName
        {
            get => _AudioFileName;
            set
            {
                SetProperty(ref _AudioFileName, value);
            }
        }


        

        public bool IsVoiceRecorded
        {
            get => _IsVoiceRecorded;
            set
            {
                SetProperty(ref _IsVoiceRecorded, value);
            }
        }

        #endregion

        #region Constructor
        public VoiceRecordingViewModel(IScheduleService ScheduleService, IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService,
                ILogService logServie)
                : base(nativeService, logServie, configurationService)
        {
            _scheduleservice = ScheduleService;
            _DraveToService = draveToService;
           
        }

        #endregion

        #region Method
        public async Task<JVoiceRecordingResponse> GetRecordedAudioAsync()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Loading ...";

                JUserParams user = await GetUserParameters();

                JVoiceRecodingParam param = new JVoiceRecodingParam();
                param.UserParams.CompanyId = user.CompanyId;
                // Client-centric mode sends the registered client's CG id instead of the user's
                // number, as SaveRecordedAudio does.
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ?  Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ScheduleNO = SCHEDULE_NO;
                var data = await _scheduleservice.GetRecordedAudioAsync(param);
                // A null user or a null response throws here or just above, and the catch returns
                // null, so callers detect failure by a null result.
                AudioBytes = data.AudioFile;
                // Recorded means the service returned a byte array; an empty array still counts as
                // recorded.
                IsVoiceRecorded = (AudioBytes != null) ?  true : false;
                TimerText = "";
                OnPropertyChanged("IsVoiceRecorded");
                LoadingMessage = "";
                IsBusy = false;


                return data;
            }
            catch (Exception ex)
            {
                LoadingMessage = "";
                IsBusy = false;
                Utils.WriteException(ex);
                // The busy state is cleared and the error logged before returning null.
                return null;
            }
        }


        public async Task<bool> SaveRecordedAudio()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Saving...";

                JUpdateVoiceRecordingParam param = new JUpdateVoiceRecordingParam();

                JUserParams user = await GetUserParameters();

                param.UserParams.CompanyId = user.CompanyId;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ScheduleId = SCHEDULE_NO;
                param.VoiceRecordingPath = LocalAudioPath;
                // The full recording travels as Base64 text in the request, alongside the device
                // path.
                param.AudioFile = Convert.ToBase64String(AudioBytes);

                JUpdateVoiceRecordingresponse data= await _DraveToService.SaveVoiceRecording(param);
                // Only the success code clears IsSaveEnabled, marks a refresh as required and
                // records the path with IsSavedToAmazon set. A null response or Error throws into
                // the catch and yields false.
                if (data.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    IsSaveEnabled = false;
                    OnPropertyChanged("IsSaveEnabled");
                    AudioRecording audiodetails = new AudioRecording();
                    audiodetails.AuidoPath = LocalAudioPath;
                    audiodetails.IsSavedToAmazon = true;
                    Settings.Current.IS_REFRESH_REQUIRED = true;               
                    await _scheduleservice.SaveAudioFilePath(SCHEDULE_NO, audiodetails);
                }
                // Recomputed from whether AudioBytes is set on every outcome that reaches this
                // line, whether or not the save succeeded.
                IsVoiceRecorded = (AudioBytes != null) ? true : false;
                OnPropertyChanged("IsVoiceRecorded");
                LoadingMessage = "";
                IsBusy = false;
                // The result mirrors the response code; if SaveAudioFilePath throws after a
                // successful upload, the catch still returns false.
                return data.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS;
            }
            catch (Exception ex)
            {
                LoadingMessage = "";
                IsBusy = false;
                Utils.WriteException(ex);
                return false;
            }
        }
        #endregion
    }
    #region Public Class

    /// <summary>
    /// Plain data holder for a file path, its raw bytes, a name and two integer timing values whose
    /// units are not fixed here.
    /// </summary>
    public class AudioValue
    {
        public string FilePath { get; set; }
        public byte[] AudioData { get; set; }
        public string FileName { get; set; }
        public int TotalDuration { get; set; }
        public int CurrentPosition { get; set; }
    }
    #endregion
}
