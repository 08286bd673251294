using DraveTo.Core.BL.Contracts;
using System;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model which mainly used to check true or false condition
    /// </summary>
    public class TResult : ITResult
    {
        public int Code { set; get; }
        public string Message { set; get; }
        /// <summary>
        /// Callers test IsSucess, while Code and Message carry the detail.
        /// </summary>
        public bool IsSucess { set; get; }
    }

    /// <summary>
    /// The result of a data sync with the server sync time
    /// </summary>
    public class DataSyncResult : TResult
    {
        /// <summary>
        /// This is nullable, so callers must handle a missing server time.
        /// </summary>
        public DateTime? ServerSyncTime { set; get; }
    }
}
