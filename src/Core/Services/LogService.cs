/*
 * Keeps a local SQLite table of recorded exceptions and uploads it to the server on demand.
 * InsertException, GetExceptionCount and DeleteAllException each make a single call on the
 * connection returned by Database.GetConnection. GetAllException turns the stored rows into
 * JErrorLog report entries. SyncLogDataAsync ties these together: it reads the list, sends it
 * through the injected IDraveToService, and clears the table only after the server reports
 * success.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Utility;

namespace DraveTo.Core.Services
{
    public class LogService : ILogService
    {
        private readonly IDraveToService _draveToService;
        public LogService(IDraveToService draveToService)
        {
            _draveToService= draveToService;
        }

        /// <summary>
        /// The returned task yields the integer result of InsertAsync for the one row.
        /// </summary>
        public Task<int> InsertException(ExceptionInfo exception, CancellationToken cancellationToken=default)
        {
            return Database.GetConnection(cancellationToken).InsertAsync(exception);
        }

        public Task<List<JErrorLog>> GetAllException(CancellationToken cancellationToken=default)
        {
            List<JErrorLog> errorLogs = null;
            // The rows are mapped in a continuation rather than with await, so the returned task
            // completes only after the conversion has run.
            var task = Database.GetConnection(cancellationToken).Table<ExceptionInfo>().ToListAsync();

            return task.ContinueWith((t) =>
            {
                 // If the query produced no list, errorLogs stays null and the task yields null
                 // rather than an empty list.
                 if (t.Result != null) {
                    errorLogs = t.Result.Select(log => new JErrorLog
                      {
                          MODULE = log.MODULE, FUNCTION_NAME = log.FUNCTION_NAME, LOG_TIME = log.LOG_TIME.ToString("MM/dd/yyyy hh:mm:ss"), LOG_DESCRIPTION = log.LOG_DESC 
                      }).ToList();
                  }

                 return errorLogs;

            });
        }

        public Task<int> GetExceptionCount(CancellationToken cancellationToken=default)
        {
            return Database.GetConnection(cancellationToken).Table<ExceptionInfo>().CountAsync();
        }

        public Task<int> DeleteAllException(CancellationToken cancellationToken=default)
        {
            // The statement has no WHERE clause, so every stored exception row is removed.
            return Database.GetConnection(cancellationToken).ExecuteAsync(string.Format("Delete from ExceptionInfo"));
        }

        public async Task<TResult> SyncLogDataAsync()
        {
            try
            {
                var Params = new JErrorReport();
                var res = new TResult();
                Params.UserParams.CompanyId = Settings.Current.COMPANY_ID;
                Params.UserParams.UserNo = Settings.Current.USER_NO;
                Params.IS_USER_REPORTED = true;
                Params.USERLOG_DESCRIPTION = "Sent by the user";
                // GetAllException is called with its default token, so this step cannot be
                // cancelled.
                Params.ERROR_LIST = await GetAllException();
                // A null or empty list returns Code -100 with IsSucess left false, and no request
                // is sent to the server.
                if (Params.ERROR_LIST == null || Params.ERROR_LIST.Count == 0)
                {
                    res.Code = -100;
                    res.Message = "There are no error logs";
                    return res;
                }

                var response = await _draveToService.SyncLogsAsync(Params);
                // A null response is raised as an exception, while a non-success response code is
                // returned to the caller as a normal result.
                if (response==null) throw new BrareMexException(ExceptionType.NoData);
                res.Code = response.Error.ResponseCode; 
                res.Message = response.Error.Message;
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return res;
                res.IsSucess = true;
                // Clearing runs only after a SUCCESS code, so logs whose upload failed stay in the
                // table for the next attempt.
                await DeleteAllException();
                return res;
            }
            catch (System.Exception ex){
                throw ex;
            }
        }
    }
}
