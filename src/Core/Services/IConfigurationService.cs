/*
 * Async contract for checking registration, loading user and company configuration and user
 * parameters, and setting a user session.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.JSON;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface IConfigurationService
    {
        Task<bool> IsUserRegisterd();

        Task<UserConfig> GetUserConfig();

        Task<CompanyConfig> GetCompanyConfig();
        Task<JUserParams> GetUserParams();
        Task<bool> SetUserSession();
    }
}
