/*
 * Provides CDS client and job-type list methods that return already-completed tasks instead of
 * awaiting any work. The remote service and a log service are injected through the constructor.
 */
using System;

using System.Collections.Generic;



using System.Threading.Tasks;

using DraveTo.Core.Models.JSON;

using DraveTo.Core.Models.DataModels;

using DraveTo.Core.SL;

using DraveTo.Core.Utility;




namespace DraveTo.Core.Services
{
    public class CDSService : SqliteService,ICDSService
    {

        private readonly ILogService _logService;

        private readonly IDraveToService _draveToService = null;

        public CDSService(IDraveToService draveToService,ILogService logService)
        {
            _draveToService = draveToService;
            _logService = logService;
        }

        public Task<List<CDSClientItem>> GetCDSClientListAsync(JCDSClientParam Params)
        {
            try
            {
                List<CDSClientItem> cdsclientlist = null;

                var response = _draveToService.GetCDSClientList(Params);

                return Task.FromResult(cdsclientlist);
            }
            catch (Exception ex)
            {
                // An exception raised while building the request is written through
                // Utils.WriteException and becomes a completed task holding null, so it is not
                // passed on to the caller.
                Utils.WriteException(ex);

                return Task.FromResult<List<CDSClientItem>>(null);

            }
        }

        /// <summary>
        /// Returns an already-completed task whose result is null, so awaiting it never waits.
        /// </summary>
        public Task<List<CDSJobTypeItem>> GetCDSJobTypeListAsync(JCDSJobTypeParam Params)
        {


            return Task.FromResult<List<CDSJobTypeItem>>(null);
        }
    }

}
