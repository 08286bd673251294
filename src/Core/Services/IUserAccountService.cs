/*
 * Declares local storage for user records: list all users, add or update one, fetch one, delete
 * one and test whether one exists.
 */
using DraveTo.Core.Models.DataModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface IUserAccountService
    {
        Task<List<UserItem>> GetUsersList(CancellationToken cancellationToken = default);
        /// <summary>
        /// Add and update share one method, which returns an int.
        /// </summary>
        Task<int> AddUpdateUsers(UserItem userDetails, CancellationToken cancellationToken = default);
        /// <summary>
        /// Lookup, delete and the existence check all key a user by the pair caregiverid and
        /// companyId, so two records with the same caregiverid but different companies are
        /// distinct.
        /// </summary>
        Task<UserItem> GetUsersDetails(int caregiverid, int companyId, CancellationToken cancellationToken = default);
        Task<bool> DeleteUsersDetails(int caregiverid, int companyId, CancellationToken cancellationToken = default);
        Task<bool> IsUserAlreadyExist(int caregiverid, int companyId, CancellationToken cancellationToken = default);
    }
}
