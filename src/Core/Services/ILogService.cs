/*
 * Defines storage for logged exceptions: insert one ExceptionInfo, read all entries back as
 * JErrorLog, count them and delete them all. The Task<int> results carry a count. A separate sync
 * call returns a TResult.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface ILogService
    {
        Task<int> InsertException(ExceptionInfo exception, CancellationToken cancellationToken = default);
        Task<List<JErrorLog>> GetAllException(CancellationToken cancellationToken = default);
        Task<int> GetExceptionCount(CancellationToken cancellationToken = default);
        Task<int> DeleteAllException(CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the other members, this method takes no cancellation token and returns TResult
        /// rather than a count or a list.
        /// </summary>
        Task<TResult> SyncLogDataAsync();
    }
}
