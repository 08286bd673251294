/*
 * Declares device setup and session operations: local device status, device registration on the
 * server, user and client detail updates from registration responses, logout auditing, app update
 * checks, notification token upload and client-side caregiver authentication.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface ISetupService
    {
        Task<DeviceStatus> GetDeviceStatusAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// RegisterDeviceAsync returns TResult, while RegisterDeviceOnServerAsync takes the same
        /// request but returns the raw JDeviceRegisterResponse. UpdateUserDetails accepts exactly
        /// that response type.
        /// </summary>
        Task<TResult> RegisterDeviceAsync(JDeviceRegistrationRequestParams Params);
        Task<JAuthenticateRespose> AuthenticateAsync(JAuthenticateParams par);
        Task<TResult> GetUserInfo(JUserInfoParams par);
        Task<bool> UnregisterUser(CancellationToken cancellationToken = default);
        Task<bool> UpdateLogoutAudit(JBaseParams par);
        Task<TResult> GetAppUpdate(JAppUpdateParam par);
        Task<TResult> UpdateNotificationTokenToServer(JUpdateTokenParams par);
        Task<JDeviceRegisterResponse> RegisterDeviceOnServerAsync(JDeviceRegistrationRequestParams Params);
        Task<TResult> UpdateUserDetails(JDeviceRegisterResponse response);
        Task<JDeviceRegisterForClientResponse> RegisterDeviceForClient(JDeviceRegistrationForClientParams Params);
        /// <summary>
        /// Takes the JDeviceRegisterForClientResponse produced by RegisterDeviceForClient,
        /// mirroring the user path above.
        /// </summary>
        Task<TResult> UpdateClientDetails(JDeviceRegisterForClientResponse response);
        Task<JAuthenticateRespose> AuthenticateCGLoginForClient(JAuthenticateCGParams par);
        Task<JAuthenticateRespose> CheckAccessForClient(JAuthenticateCGParams par);
    }
}
