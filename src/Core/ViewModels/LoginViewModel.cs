/*
 * Signs a user in on either a caregiver's device or a client's device, choosing the path through
 * Settings.Current.IS_CLIENT_CENTRIC(). In client-centric mode a caregiver login id is needed as
 * well as the password, and the request goes to the caregiver-for-client authentication. Otherwise
 * the plain authentication is used. GetUserDetails and GetUserlist fill the page from saved
 * accounts. The later methods send the app version, the notification token and user info to the
 * server, or remove the saved account when the user unregisters. Most failures are logged and
 * rethrown, but SyncErrorLogsIfAny only logs.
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
    public class LoginViewModel : BaseViewModel
    {
        private readonly ISetupService _setupService;
        private readonly IUserAccountService _userAccountService;
        private string _CGLoginId, _Password, _UserName, _CompanyName, _CompanyLogoImage;
        private bool _OtherUserLoginHidden;

        public LoginViewModel(ISetupService setupService, IUserAccountService userAccountService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _setupService = setupService;
            _userAccountService = userAccountService;
        }

        /// <summary>
        /// Both setters notify IsValid on every set, even when the value did not change.
        /// </summary>
        public string CGLoginId { get { return _CGLoginId; } set { SetProperty(ref _CGLoginId, value); OnPropertyChanged(nameof(IsValid)); } }
        public string Password { get { return _Password; } set { SetProperty(ref _Password, value); OnPropertyChanged(nameof(IsValid)); } }
        /// <summary>
        /// In client-centric mode, a password "x" with a CGLoginId of " " gives false. On a
        /// caregiver device CGLoginId is ignored, and only an empty password fails.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(Password) && (!Settings.Current.IS_CLIENT_CENTRIC() || !string.IsNullOrWhiteSpace(CGLoginId));
        public string CompanyID { get; set; }
        public string CareGiverID { get; set; }
        public string UserName { get { return _UserName; } set { SetProperty(ref _UserName, value); } }
        public string CompanyName { get { return _CompanyName; } set { SetProperty(ref _CompanyName, value); } }
        public string CompanyLogoImage { get { return _CompanyLogoImage; } set { SetProperty(ref _CompanyLogoImage, value); } }
        // true hides the "Login with other Account" link
        public bool OtherUserLoginHidden { get { return _OtherUserLoginHidden; } set { SetProperty(ref _OtherUserLoginHidden, value); } }

        #region Local
        /// <summary>
        /// Returns false when the user account service returns no user for the two ids. Otherwise
        /// it copies the name, company and ids into the page fields and returns true.
        /// </summary>
        public async Task<bool> GetUserDetails(int caregiverId, int referenceId)
        {
            try
            {
                var user = await _userAccountService.GetUsersDetails(caregiverId, referenceId);
                if (user == null)
                    return false;
                UserName = user.UserName;
                CompanyName = user.Companyname;
                CompanyID = user.ReferenceId.ToString();
                CareGiverID = user.CaregiverId.ToString();
                // The logo file is chosen only by the IsHomeWatchuser flag on the saved user.
                CompanyLogoImage = user.IsHomeWatchuser ? "_ic_welviRio_logo.png" : "_ic_braremex_logo_small.png";
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task<List<UserItem>> GetUserlist()
        {
            try
            {
                var list = await _userAccountService.GetUsersList();
                // The link is hidden in client-centric mode, when the list is null, or when there
                // is at most one saved user. For example, two saved users on a caregiver device
                // show the link.
                OtherUserLoginHidden = Settings.Current.IS_CLIENT_CENTRIC() || list == null || list.Count <= 1;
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

        public async Task SyncErrorLogsIfAny()
        {
            try
            {
                // Sends the logs only when some exceptions are stored. Errors are logged rather
                // than rethrown, so the caller goes on regardless.
                if (await logService.GetExceptionCount() > 0)
                    await logService.SyncLogDataAsync();
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }
        #endregion

        #region API
        public async Task<JAuthenticateRespose> LoginUserAsync()
        {
            try
            {
                // The database is initialized on every login attempt, before the request is built.
                await Database.InitDatabase();
                var user = await GetUserParameters();
                // The stored notification token is attached to both kinds of login request.
                user.NotificationToken = Settings.Current.GCM_TOKEN;
                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    // the caregiver signs in on the client's device: UserID carries the caregiver login id
                    user.UserID = CGLoginId.Trim();
                    return await _setupService.AuthenticateCGLoginForClient(new JAuthenticateCGParams { UserParams = user, Password = Password });
                }
                // Caregiver devices reach this line. The plain request carries the user parameters
                // as loaded, plus the password.
                return await _setupService.AuthenticateAsync(new JAuthenticateParams { UserParams = user, Password = Password });
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task GetAppUpdateInfo()
        {
            var user = await GetUserParameters();
            // The app version and the platform context come from the same user parameters that go
            // with the request.
            await _setupService.GetAppUpdate(new JAppUpdateParam { UserParams = user, AppVersion = user.AppVersion, PlatformContext = user.Context });
        }

        public async Task UpdateNotificationToken()
        {
            var user = await GetUserParameters();
            await _setupService.UpdateNotificationTokenToServer(new JUpdateTokenParams
            {
                UserParams = user,
                GCM_APNS_WIN_Token = Settings.Current.GCM_TOKEN,
                EmployeeId = user.UserNo,
                AppToken = Convert.ToString(user.ActivationToken),
                AppPlatform = user.Context.ToString()
            });
        }

        public async Task GetUserInfo()
        {
            try
            {
                JUserInfoParams par = new JUserInfoParams();
                JUserParams user = await GetUserParameters();
                par.UserParams = user;
                // Only in client-centric mode does CLIENT_ID receive the user number and UserNo
                // become the caregiver id. On a caregiver device the parameters go out unchanged.
                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    par.CLIENT_ID = user.UserNo;
                    par.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                }
                await _setupService.GetUserInfo(par);
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task UnRegisterUser()
        {
            // These values are read before UnregisterUser runs, so the deletion below uses the
            // values from before unregistering.
            int caregiverId = Settings.Current.CAREGIVER_ID, companyId = Settings.Current.COMPANY_ID;
            bool isClient = Settings.Current.IS_CLIENT_CENTRIC();
            await _setupService.UnregisterUser();
            // The saved account is deleted only on a caregiver device with both ids above zero. A
            // zero id skips the deletion.
            if (!isClient && caregiverId > 0 && companyId > 0)
                await _userAccountService.DeleteUsersDetails(caregiverId, companyId);
        }
        #endregion
    }
}
