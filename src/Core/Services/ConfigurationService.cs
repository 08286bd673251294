/*
 * Reads the user and company configuration rows from the local database and turns them into
 * request parameters or shared session settings. Every method opens a connection and takes only
 * the first row of its table. GetUserParams combines the user row with native device info.
 * SetUserSession copies user and company values into the shared Settings.Current for other code to
 * read later.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Utility;
using System;
using System.Threading.Tasks;
using Autofac;
using System.Threading;

using DraveTo.Forms;

namespace DraveTo.Core.Services
{
    public class ConfigurationService : IConfigurationService
    {
        public ConfigurationService()
        {

        }
        public async Task<JUserParams> GetUserParams()
        {
            try
            {
                // Only the first row is read; when the table is empty, no user is registered, and
                // this is reported as NotFound rather than returned as null.
                var u = await Database.GetConnection(CancellationToken.None).Table<UserConfig>().FirstOrDefaultAsync();

                if (u == null)
                {
                    Utils.WriteLog("Error: User not found");
                    throw new BrareMexException(ErrorCode.NotFound);
                }
                // The native service is resolved from the app container, so the container must
                // already be built when this runs.
                var deviceInfo = AppContainer.Container.Resolve<INativeService>().GetDeviceInfo();
                if (deviceInfo == null)
                {
                    Utils.WriteLog("Error: Device info not found");
                    throw new BrareMexException(ErrorCode.NotFound);
                }

                JUserParams user = new JUserParams();
                user.UserNo = u.ID;
                user.CompanyId = u.COMPANY_ID;
                user.UserID = u.USER_ID;
                user.ActivationToken = u.APP_TOKEN;
                user.AppVersion = deviceInfo.AppVersion;
                user.Context = deviceInfo.Context;
                // The platform context is also stored in the shared settings as a side effect of
                // building the parameters.
                Settings.Current.PLATFORM_CONTEXT = deviceInfo.Context;
                return user;

            }
            catch (Exception ex)
            {
                // The exception is logged here and then rethrown, so callers still see the
                // failure.
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task<bool> IsUserRegisterd()
        {
            var u = await Database.GetConnection(CancellationToken.None).Table<UserConfig>().FirstOrDefaultAsync();
            return u != null;
        }

        public async Task<UserConfig> GetUserConfig()
        {
            var u = await Database.GetConnection(CancellationToken.None).Table<UserConfig>().FirstOrDefaultAsync();
            return u;
        }

        public async Task<CompanyConfig> GetCompanyConfig()
        {
            var c = await Database.GetConnection(CancellationToken.None).Table<CompanyConfig>().FirstOrDefaultAsync();
            return c;
        }

        public async Task<bool> SetUserSession()
        {
            var u = await Database.GetConnection(CancellationToken.None).Table<UserConfig>().FirstOrDefaultAsync();
            var c = await GetCompanyConfig();


            if (u == null)
            {
                Utils.WriteLog("Error: User not found");
                throw new BrareMexException(ErrorCode.NotFound);
            }

            // USER_NO and COMPANY_ID are set in every mode.
            Settings.Current.USER_NO = u.ID;
            Settings.Current.COMPANY_ID = u.COMPANY_ID;

            if (!Settings.Current.IS_CLIENT_CENTRIC())
            {
                Settings.Current.USER_FULL_NAME = u.FULL_NAME;
            }

            // The timeout limit comes from the company row, not the user row.
            Settings.Current.SESSION_TIMEOUT_LIMIT = c.SESSION_TIMEOUT_LIMIT;
            // Starts the idle clock at the current UTC time.
            Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow;

            if (!Settings.Current.IS_CLIENT_CENTRIC())
            {
                // Convert.ToInt32 throws a FormatException if USER_ID is not numeric text.
                Settings.Current.CAREGIVER_ID = Convert.ToInt32(u.USER_ID);
            }
            return true;

        }
    }
}
