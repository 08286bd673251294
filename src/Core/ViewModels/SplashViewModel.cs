/*
 * Runs the startup checks the splash screen needs. It reads locally stored users, asks the server
 * for device status and client access, unregisters the user, and checks whether the user named by
 * the notification settings is already stored. Most methods log a failure and rethrow it.
 * GetUserList also seeds the current caregiver and company in Settings when none are set.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class SplashViewModel : BaseViewModel
    {
        private readonly ISetupService _setupService;
        private readonly IUserAccountService _userAccountService;
        public SplashViewModel(ISetupService setupService, IUserAccountService userAccountService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _setupService = setupService;
            _userAccountService = userAccountService;
        }

        #region Local
        public async Task<System.Collections.Generic.List<UserItem>> GetUserList()
        {
            try
            {
                var list = await _userAccountService.GetUsersList();
                if (list != null && list.Count > 0)
                {
                    // Seeding happens only when both ids are still 0.
                    if (Settings.Current.CAREGIVER_ID == 0 && Settings.Current.COMPANY_ID == 0)
                    {
                        // Every item overwrites the same two settings, so with three users the
                        // third user's ids remain. InitDatabase is started once per user and is
                        // not awaited.
                        foreach (var item in list)
                        {
                            Settings.Current.CAREGIVER_ID = item.CaregiverId;
                            Settings.Current.COMPANY_ID = item.ReferenceId;
                            _ = Database.InitDatabase();
                        }
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }
        #endregion

        #region API
        public Task<DeviceStatus> GetDeviceStatusAsync()
        {
            // The method is not async, so this catch sees only exceptions thrown while starting
            // the call; a faulted task goes to the caller unlogged.
            try
            {
                return _setupService.GetDeviceStatusAsync();
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task<JAuthenticateRespose> CheckAccessForClientAsync()
        {
            try
            {
                var user = await configurationService.GetUserParams();
                JAuthenticateCGParams param = new JAuthenticateCGParams();
                // When no user parameters exist, the request is sent without UserParams and
                // without the GCM_TOKEN.
                if (user != null)
                {
                    param.UserParams = user;
                    param.UserParams.NotificationToken = Settings.Current.GCM_TOKEN;
                }
                var result = await _setupService.CheckAccessForClient(param);
                return result;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task<bool> UnRegisterUser()
        {
            // There is no try block, so failures go straight to the caller.
            return await _setupService.UnregisterUser();
        }

        public async Task<bool> IsUserExist()
        {
            try
            {
                // This check uses the ids from the NOTI_ settings, not CAREGIVER_ID and
                // COMPANY_ID.
                return await _userAccountService.IsUserAlreadyExist(Settings.Current.NOTI_CAREGIVER_ID, Settings.Current.NOTI_COMPANY_ID);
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
