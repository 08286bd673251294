/*
 * Registers this device for a client by sending a company id, a login id, a password, device
 * information and a notification token. Each of the four input setters notifies IsValid and
 * IsButtonEnable, which the page binds to enable the register button. RegisterClientAsync returns
 * the server's code and message. Only on success does it save the returned client number, company
 * number and access token in settings, initialize the database and store the client details, and
 * the outcome of that last step sets IsSucess.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.DL;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class ClientRegistrationViewModel : BaseViewModel
    {
        private readonly ISetupService _setupService;
        private string _CompanyID, _LoginID, _Password;
        private bool _IsAcknowledged;

        public ClientRegistrationViewModel(ISetupService setupService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _setupService = setupService;
        }

        /// <summary>
        /// ValidChanged runs on every set, even when SetProperty found no change, so both validity
        /// notifications always fire.
        /// </summary>
        public string CompanyID { get { return _CompanyID; } set { SetProperty(ref _CompanyID, value); ValidChanged(); } }
        public string LoginID { get { return _LoginID; } set { SetProperty(ref _LoginID, value); ValidChanged(); } }
        public string Password { get { return _Password; } set { SetProperty(ref _Password, value); ValidChanged(); } }
        public bool IsAcknowledged { get { return _IsAcknowledged; } set { SetProperty(ref _IsAcknowledged, value); ValidChanged(); } }
        /// <summary>
        /// CompanyID "12" parses while "12a" or an empty value does not. A LoginID of only spaces
        /// fails. Password only rejects null or empty, so "  " passes. The acknowledgement box must
        /// also be ticked.
        /// </summary>
        public bool IsValid => int.TryParse(CompanyID, out _) && !string.IsNullOrWhiteSpace(LoginID) && !string.IsNullOrEmpty(Password) && IsAcknowledged;
        public bool IsButtonEnable => IsValid;

        void ValidChanged()
        {
            OnPropertyChanged(nameof(IsValid));
            OnPropertyChanged(nameof(IsButtonEnable));
        }

        #region Local
        public async Task SetSession()
        {
            await configurationService.SetUserSession();
        }
        #endregion

        #region API
        public async Task<TResult> RegisterClientAsync()
        {
            try
            {
                var response = await _setupService.RegisterDeviceForClient(new JDeviceRegistrationForClientParams
                {
                    CompanyId = Convert.ToInt32(CompanyID),
                    LoginID = LoginID.Trim(),
                    Password = Password,
                    JDeviceInfo = nativeService.GetDeviceInfo(),
                    NotificationToken = Settings.Current.GCM_TOKEN
                });
                var result = new TResult { Code = response.Error.ResponseCode, Message = response.Error.Message };
                // A failure code returns at once with IsSucess not set, and nothing is written to
                // settings or the database.
                if (result.Code != (int)ServiceResponseCode.SUCCESS)
                    return result;

                // the device now belongs to this client: its own database is named after the client and company
                Settings.Current.REG_CLIENT_ID = response.UserNo;
                Settings.Current.REG_CLIENT_COMPANY_ID = response.CompanyId;
                // The returned company id goes into both the registered client company setting and
                // the general company setting.
                Settings.Current.COMPANY_ID = response.CompanyId;
                Settings.Current.BrareMexAPIAccessToken = response.BrareMexAPIAccessToken;
                // Runs after the ids are written to settings. The database is named after those
                // values, so opening it earlier would use the old ones.
                await Database.InitDatabase();
                var saved = await _setupService.UpdateClientDetails(response);
                result.IsSucess = saved.IsSucess;
                return result;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task GetUserInfo()
        {
            try
            {
                JUserInfoParams par = new JUserInfoParams();
                JUserParams user = await GetUserParameters();
                par.UserParams = user;
                // CLIENT_ID takes the user number from the user parameters first, and only then is
                // UserNo overwritten with the caregiver id. Both values live on the same object,
                // so swapping these two lines would send the caregiver id twice.
                par.CLIENT_ID = user.UserNo;
                par.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                await _setupService.GetUserInfo(par);
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }
        #endregion
    }
}
