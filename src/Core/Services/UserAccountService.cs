/*
 * Keeps user account rows in the master database: it lists accounts, inserts or updates one keyed
 * by its caregiver id and reference id, looks one up, deletes one, and checks whether one exists.
 * Rows with a blank user name or company name are left out of the list and out of the fallback
 * lookup. In client-centric mode, the lookup instead builds its result from the first user and
 * company configuration rows of the local database. Lookups and deletes log a failure and rethrow
 * it, while the add-or-update logs it and returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.SL;
using DraveTo.Core.Utility;

namespace DraveTo.Core.Services
{
    public class UserAccountService : SqliteService, IUserAccountService
    {
        /// <summary>
        /// Returns accounts newest first by RegisteredOn, dropping any row whose user name or
        /// company name is null, empty or whitespace.
        /// </summary>
        public async Task<List<UserItem>> GetUsersList(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                List<UserItem> removeList = new List<UserItem>();

                // The aliases map the stored CaregiveId and CompanyName columns onto the UserItem
                // properties CaregiverId and Companyname, which the filter below reads.
                var list = await _Masterdb.QueryAsync<UserItem>(string.Format(@"
                    select UserAccount.ID AS Id,UserAccount.CaregiveId AS CaregiverId,
                    UserAccount.ReferenceId AS ReferenceId, UserAccount.ReferenceDb AS ReferenceDb,
                    UserAccount.UserName AS UserName, 
                    UserAccount.CompanyName AS Companyname
                    from UserAccount order by RegisteredOn desc"));
                // Rows to drop are collected first and removed in a second loop, because removing
                // items from a list while enumerating it throws.
                foreach (var item in list)
                {
                    if (string.IsNullOrWhiteSpace(item.UserName) || string.IsNullOrWhiteSpace(item.Companyname))
                    {
                        removeList.Add(item);
                    }
                }
                foreach (var item in removeList)
                {
                    list.Remove(item);
                }
                return list;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Upserts the row keyed by the CaregiverId and ReferenceId pair and returns its ID. On any
        /// exception it returns 0, so 0 also signals failure.
        /// </summary>
        public async Task<int> AddUpdateUsers(UserItem userDetails, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                string Logmsg = string.Empty;


                var listq =  await _Masterdb.Table<UserAccount>()
                    .Where(s => s.CaregiveId == userDetails.CaregiverId && s.ReferenceId== userDetails.ReferenceId).ToListAsync();
                // If several rows share the pair, only the first one is updated.
                UserAccount user = listq.FirstOrDefault();
                if (user == null)
                {
                    user = new UserAccount();
                    // RegisteredOn is set only when a row is created, so updates keep the
                    // registration time that GetUsersList sorts by.
                    user.RegisteredOn = DateTime.UtcNow;
                }
                user.CaregiveId = userDetails.CaregiverId;
                user.ReferenceId = userDetails.ReferenceId;
                // A null or empty ReferenceDb is stored as an empty string.
                user.ReferenceDb = !string.IsNullOrEmpty(userDetails.ReferenceDb) ? userDetails.ReferenceDb : "";
                // A null name or company keeps the stored value. On a new row it stays null, and
                // GetUsersList then filters that row out.
                user.UserName = userDetails.UserName ?? user.UserName;
                user.CompanyName = userDetails.Companyname ?? user.CompanyName;
                // ID 0 marks the freshly created row, which is inserted. A matched row is updated
                // in place.
                if (user.ID == 0)
                {
                    await _Masterdb.InsertAsync(user);
                }
                else
                {
                    await _Masterdb.UpdateAsync(user);
                }
                return user.ID;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return 0;

            }
        }

        public async Task<UserItem> GetUsersDetails(int caregiverid, int companyId, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                UserItem user = null;
                List<UserAccount> removeList = new List<UserAccount>();
                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    // This branch reads the local database, not the master one, takes whichever
                    // configuration rows come first, and ignores both arguments.
                    UserConfig userDetails = await _db.Table<UserConfig>().FirstOrDefaultAsync();
                    CompanyConfig companyDetails = await _db.Table<CompanyConfig>().FirstOrDefaultAsync();

                    // UserName is built last name first: LAST_NAME "X" and FIRST_NAME "Y" give "X
                    // Y". CaregiverId is not set in this branch.
                    if (userDetails != null)
                        user = new UserItem()
                        {
                            UserName = userDetails.LAST_NAME + " " + userDetails.FIRST_NAME,
                            IsHomeWatchuser = userDetails.IS_HOMEWATCH_USER,
                            ReferenceId = userDetails.COMPANY_ID,
                            Companyname = companyDetails.COMPANY_NAME
                        };
                }
                else
                {
                    UserAccount u;
                    // Both ids must be positive for an exact lookup. A zero or negative value in
                    // either one falls back to the first complete account.
                    if (caregiverid > 0 && companyId > 0)
                    {
                        u = await _Masterdb.Table<UserAccount>().Where(x => x.CaregiveId == caregiverid && x.ReferenceId == companyId).FirstOrDefaultAsync();
                    }
                    else
                    {
                        // This read has no ORDER BY, so unlike GetUsersList the code does not fix
                        // which complete account comes first.
                        var userlist = await _Masterdb.Table<UserAccount>().ToListAsync();
                        foreach (var item in userlist)
                        {
                            if (string.IsNullOrWhiteSpace(item.UserName) || string.IsNullOrWhiteSpace(item.CompanyName))
                            {
                                removeList.Add(item);
                            }
                        }
                        foreach (var item in removeList)
                        {
                            userlist.Remove(item);
                        }
                        u = userlist.FirstOrDefault();
                    }

                    if (u != null)
                        user = new UserItem()
                        {
                            CaregiverId = u.CaregiveId,
                            UserName = u.UserName,
                            IsHomeWatchuser = u.IsHomeWatchUser,
                            ReferenceId = u.ReferenceId,
                            Companyname = u.CompanyName
                        };

                }
                return user;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Returns true whether or not a row was deleted; only an exception signals failure.
        /// </summary>
        public async Task<bool> DeleteUsersDetails(int caregiverid, int companyId, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                UserAccount u;
                // If either id is not positive, this deletes the first row of the table, with no
                // filtering on blank names.
                if (caregiverid > 0 && companyId > 0)
                {
                    u = await _Masterdb.Table<UserAccount>().Where(x => x.CaregiveId == caregiverid && x.ReferenceId == companyId).FirstOrDefaultAsync();
                }
                else
                {
                    u = await _Masterdb.Table<UserAccount>().FirstOrDefaultAsync();
                }

                if (u != null)
                    await _Masterdb.DeleteAsync(u);

                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Zero or negative ids get no special treatment here and are matched against stored rows
        /// as given.
        /// </summary>
        public async Task<bool> IsUserAlreadyExist(int caregiverid, int companyId, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                bool res = false;
                UserAccount u = await _Masterdb.Table<UserAccount>().Where(x => x.CaregiveId == caregiverid && x.ReferenceId == companyId).FirstOrDefaultAsync();
                if (u != null)
                    res = true;
                return res;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }
    }
}
