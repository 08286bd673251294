/*
 * Lets the user send stored error logs. IsSyncEnable stays true only while logged exceptions
 * remain.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class LogReportViewModel : BaseViewModel
    {
        private bool _IsSyncEnable;

        public LogReportViewModel(INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
        }

        public bool IsSyncEnable { get { return _IsSyncEnable; } set { SetProperty(ref _IsSyncEnable, value); } }

        #region Local
        public async Task HasException()
        {
            // Any count above zero enables sync, and a count of zero disables it.
            IsSyncEnable = await logService.GetExceptionCount() > 0;
        }
        #endregion

        #region API
        public async Task<TResult> SendErrorReport()
        {
            try
            {
                // Recounts after the sync, so the button turns off once no exceptions are left and
                // stays on if some remain.
                var result = await logService.SyncLogDataAsync();
                await HasException();
                return result;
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
