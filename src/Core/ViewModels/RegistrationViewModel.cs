/*
 * Drives device registration: the user enters a numeric caregiver ID, a numeric company reference
 * number, a password and an acknowledgement, and IsValid gates the register button.
 * RegisterUserAsync registers the device with the server. Only on a success code does it record
 * the account in the local user list, store the IDs and token in Settings, open the caregiver's
 * database and pass the response to UpdateUserDetails. GetUserlist decides whether a return to
 * login is offered, and SetHelpPageItem fills the help menu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DraveTo.Core.DL;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class RegistrationViewModel : BaseViewModel
    {
        private readonly ISetupService _setupService;
        private readonly IUserAccountService _userAccountService;
        private string _UserName, _Password, _ReferenceNo;
        private bool _IsAcknowledged, _OtherUserloginVisible;
        private List<HelpPageItem> _MenuItems;

        public RegistrationViewModel(ISetupService setupService, IUserAccountService userAccountService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _setupService = setupService;
            _userAccountService = userAccountService;
        }

        /// <summary>
        /// Each input setter also raises change notices for IsValid and IsButtonEnable, since those
        /// are computed and have no setter of their own.
        /// </summary>
        public string UserName { get { return _UserName; } set { SetProperty(ref _UserName, value); ValidChanged(); } }
        public string Password { get { return _Password; } set { SetProperty(ref _Password, value); ValidChanged(); } }
        public string ReferenceNo { get { return _ReferenceNo; } set { SetProperty(ref _ReferenceNo, value); ValidChanged(); } }
        public bool IsAcknowledged { get { return _IsAcknowledged; } set { SetProperty(ref _IsAcknowledged, value); ValidChanged(); } }
        /// <summary>
        /// For example UserName "123", ReferenceNo "45", any non-empty Password and IsAcknowledged
        /// true give true, while UserName "abc" or an empty Password gives false; RegisterUserAsync
        /// relies on the two numeric checks when it converts both values.
        /// </summary>
        public bool IsValid => int.TryParse(UserName, out _) && int.TryParse(ReferenceNo, out _) && !string.IsNullOrEmpty(Password) && IsAcknowledged;
        public bool IsButtonEnable => IsValid;
        // "Back to Login" shows when an account is already registered on the device
        public bool OtherUserloginVisible { get { return _OtherUserloginVisible; } set { SetProperty(ref _OtherUserloginVisible, value); } }
        public List<HelpPageItem> MenuItems { get { return _MenuItems; } set { SetProperty(ref _MenuItems, value); } }

        void ValidChanged()
        {
            OnPropertyChanged(nameof(IsValid));
            OnPropertyChanged(nameof(IsButtonEnable));
        }

        #region Local
        public async Task<List<UserItem>> GetUserlist()
        {
            try
            {
                var list = await _userAccountService.GetUsersList();
                // A null or empty list hides the option; the list is returned as given, null
                // included.
                OtherUserloginVisible = list != null && list.Count > 0;
                return list;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task SetSession()
        {
            await configurationService.SetUserSession();
        }

        public void SetHelpPageItem()
        {
            // A fixed list of six entries, replaced as a whole on each call.
            MenuItems = new List<HelpPageItem>
            {
                new HelpPageItem { Name = "Registration and Login", NavigateTO = "Login" },
                new HelpPageItem { Name = "Schedules", NavigateTO = "Schedules" },
                new HelpPageItem { Name = "Check In / Check Out", NavigateTO = "CheckInCheckOut" },
                new HelpPageItem { Name = "Clients", NavigateTO = "Clients" },
                new HelpPageItem { Name = "Messages", NavigateTO = "Messages" },
                new HelpPageItem { Name = "Settings", NavigateTO = "Settings" }
            };
        }
        #endregion

        #region API
        public async Task<TResult> RegisterUserAsync()
        {
            try
            {
                // Both conversions depend on the checks in IsValid, so calling this before IsValid
                // is true can throw, which is logged and rethrown.
                int caregiverId = Convert.ToInt32(UserName), companyId = Convert.ToInt32(ReferenceNo);
                var response = await _setupService.RegisterDeviceOnServerAsync(new JDeviceRegistrationRequestParams
                {
                    CompanyId = companyId,
                    LoginID = UserName.Trim(),
                    Password = Password,
                    JDeviceInfo = nativeService.GetDeviceInfo(),
                    NotificationToken = Settings.Current.GCM_TOKEN
                });
                // The result carries the server's code and message; a non-success code returns at
                // once, before anything is written on the device.
                var result = new TResult { Code = response.Error.ResponseCode, Message = response.Error.Message };
                if (result.Code != (int)ServiceResponseCode.SUCCESS)
                    return result;

                // the master account row names this caregiver's own database, where UpdateUserDetails writes
                await _userAccountService.AddUpdateUsers(new UserItem { CaregiverId = caregiverId, ReferenceId = companyId, ReferenceDb = $"Braremex_{companyId}_{caregiverId}.sqlite" });
                Settings.Current.CAREGIVER_ID = caregiverId;
                Settings.Current.COMPANY_ID = companyId;
                // Runs after the IDs are in Settings and before UpdateUserDetails receives the
                // response; IsSucess then reports that save, while Code still reports the server.
                await Database.InitDatabase();
                Settings.Current.BrareMexAPIAccessToken = response.BrareMexAPIAccessToken;
                var saved = await _setupService.UpdateUserDetails(response);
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
                par.UserParams = await GetUserParameters();
                // The service's return value is not used here.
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
