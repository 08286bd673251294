/*
 * Backs the signature screen for one schedule. It loads and saves the client's or the caregiver's
 * visit signature, the caregiver acknowledgement, and the plan-of-care acknowledgement signature.
 * Callers set SCHEDULE_NO, and for plan-of-care calls also ClientNo and PocVerion, before calling
 * the API methods. GetSignature and GetPocAckSignature fill SignatureData and CompanyConfig, which
 * the bound properties and SaveCaregiverAck then read. The save methods turn the service response
 * into true or false, while the get methods rethrow failures.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System;
using System.Threading.Tasks;

namespace DraveTo.Core.ViewModels
{
    public class SignatureViewModel: BaseViewModel
    {
        private readonly IScheduleService _scheduleService;
        /// <summary>
        /// This service handles the plan-of-care acknowledgement calls; the visit signature calls
        /// go through _scheduleService.
        /// </summary>
        private readonly IDraveToService _draveToService;
       
        bool _IS_CLIENT_SIGNATURE;
        bool _IS_EDIT_MODE;
        bool _IS_CHK_ENABLE;
        Double _LATITUDE;
        Double _LONGITUDE;
        bool _IS_POC_ACK_SIGNATURE;
        public SignatureViewModel(IScheduleService ScheduleService, IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            _scheduleService = ScheduleService;
            _draveToService = draveToService;
        }
        public int SCHEDULE_NO { get; set; }
        public CompanyConfig CompanyConfig { get; set; }
        /// <summary>
        /// Returns false until GetSignature or GetPocAckSignature has loaded CompanyConfig, then
        /// follows the company's CAREGIVER_ACK_INCLUDE setting.
        /// </summary>
        public bool IS_ACK_VISIBLE
        {
            get
            {
                if (CompanyConfig == null)
                    return false;
                else return CompanyConfig.CAREGIVER_ACK_INCLUDE;
            }
        }
        public bool IS_CLIENT_SIGNATURE
        {
            get { return _IS_CLIENT_SIGNATURE; }
            set {
                _IS_CLIENT_SIGNATURE = value;
                OnPropertyChanged("IS_CLIENT_SIGNATURE");
                // CLIENT_SIGNATURE_DESC is derived from this flag, so its notice is raised here
                // too.
                OnPropertyChanged("CLIENT_SIGNATURE_DESC");

            }
        }
        public string CLIENT_SIGNATURE_DESC
        {
            get
            {
                // True gives the care-plan certification text; false gives the shorter accuracy
                // text.
                return IS_CLIENT_SIGNATURE ? "Your signature certifies care was provided per the agreed upon care plan without injury to yourself or the caregiver." : "Your signature certifies the above is accurate.";
            }
        }
        /// <summary>
        /// This is an auto-property; the methods that set it raise its change notice themselves.
        /// </summary>
        public SignatureItems SignatureData { get; set; }
        public bool IS_EDIT_MODE
        {
            get { return _IS_EDIT_MODE; }
            set { _IS_EDIT_MODE = value;OnPropertyChanged("IS_EDIT_MODE"); }
        }
        public bool IS_CHK_ENABLE
        {
            get { return _IS_CHK_ENABLE; }
            set { _IS_CHK_ENABLE = value; OnPropertyChanged("IS_CHK_ENABLE"); }
        }
        public double LATITUDE
        {
            get { return _LATITUDE; }
            set { _LATITUDE = value;OnPropertyChanged("LATITUDE"); }
        }
        public double LONGITUDE
        {
            get { return _LONGITUDE; }
            set { _LONGITUDE = value; OnPropertyChanged("LONGITUDE"); }
        }
        public bool IS_POC_ACK_SIGNATURE
        {
            get { return _IS_POC_ACK_SIGNATURE; }
            set { _IS_POC_ACK_SIGNATURE = value; OnPropertyChanged("IS_POC_ACK_SIGNATURE"); }
        }
        /// <summary>
        /// SavePocSignature sends this value as PocVersion.
        /// </summary>
        public int PocVerion { get; set; }
        public int ClientNo { get; set; }
        #region API
        //  Get Signature
        public async Task<bool> GetSignature()
        {
            try
            {
                var user = await GetUserParameters();
                JSignatureParam param = new JSignatureParam();
                if (user != null && param != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    // The same schedule may hold both a client and a caregiver signature; this
                    // flag picks which one is read.
                    param.IsClientSign = IS_CLIENT_SIGNATURE;
                }
                var result = await _scheduleService.GetSignatureAsync(param);
                // The configuration is loaded after the signature request, whether or not a
                // signature came back.
                CompanyConfig = await configurationService.GetCompanyConfig();
                if (result != null)
                {
                    SignatureData = result;
                    OnPropertyChanged("SignatureData");
                    OnPropertyChanged("IS_ACK_VISIBLE");
                    // A null result leaves SignatureData as it was, and the method still returns
                    // true.
                    IsLoading = true;
                }

                return true;
            }
            catch (Exception ex)
            {
                // IsLoading is set to false and the exception is rethrown to the caller.
                IsLoading = false;
                throw ex;
            }
        }
        // Save Signature
        public async Task<bool> SaveSignature(string B64SignImage)
        {
            try
            {
                var user = await GetUserParameters();
                JSignatureParam param = new JSignatureParam();
                if (user != null && param != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.Signature = B64SignImage;
                    // Convert.ToString formats with the current culture, so 12.5 is sent as "12,5"
                    // on a device that uses a comma decimal separator.
                    param.SignatureLatitude = Convert.ToString(LATITUDE);
                    param.SignatureLongitude = Convert.ToString(LONGITUDE);
                    param.UserParams.CompanyId = user.CompanyId;
                    param.IsClientSign = IS_CLIENT_SIGNATURE;
                }
                var result = await _scheduleService.SaveSignatureAsync(param);
                // Only a SUCCESS code counts; any other code or an exception yields false.
                if (result.Code == (int)ServiceResponseCode.SUCCESS)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }

        #region Caregiver Ackn

        //  Save Care giver Acknowledgement
        public async Task<bool> SaveCaregiverAck()
        {
            try
            {
                var user = await GetUserParameters();
                JCaregiverAckParam param = new JCaregiverAckParam();
                if (user != null && param != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    // This reads SignatureData, so GetSignature must have filled it first. If it
                    // is null, the exception is logged and false is returned.
                    param.IsCaregiverSignACK = SignatureData.IS_CAREGIVER_SIGN_ACK;
                }
                var result = await _scheduleService.SaveCaregiverAcknowledgement(param);
                if (result.Code == (int)ServiceResponseCode.SUCCESS)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }
        #endregion

        public async Task<bool> GetPocAckSignature()
        {
            try
            {
                var user = await GetUserParameters();
                JPocAckParam param = new JPocAckParam();
                if (user != null && param != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    // Check is Client mode enabled then pass clientno and if no client mode pass userno
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                    // The caller must set ClientNo before this call; it defaults to 0.
                    param.ClientNo = ClientNo;
                }
                var result = await _draveToService.GetPocAckDetailsAsync(param);
                CompanyConfig = await configurationService.GetCompanyConfig();
                if (result != null)
                {
                    // Only the image is kept, so the other SignatureItems fields start at their
                    // defaults. IS_ACK_VISIBLE is not renotified here.
                    SignatureData = new SignatureItems { SIGNATURE_BASE64 = result.Signature };

                    OnPropertyChanged("SignatureData");
                    IsLoading = true;
                }

                return true;
            }
            catch (Exception ex)
            {
                IsLoading = false;
                throw ex;
            }
        }
        // Save Signature
        public async Task<bool> SavePocSignature(string B64SignImage)
        {
            try
            {
                var user = await GetUserParameters();
                JPocAckParam param = new JPocAckParam();
                if (user != null && param != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    param.Signature = B64SignImage;
                    param.ClientNo = ClientNo;
                    param.PocVersion = PocVerion;
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                }
                var res = await _draveToService.SavePocAckDetailsAsync(param);
                // This service reports its outcome in Error.ResponseCode, not in the Code checked
                // by the schedule-service saves. Only SUCCESS returns true, and exceptions yield
                // false.
                if (res.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }
        #endregion
    }
}
