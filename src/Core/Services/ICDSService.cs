/*
 * Async contract that fetches CDS client and job-type lists, each driven by its own parameter
 * object.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace DraveTo.Core.Services
{
    public interface ICDSService
    {

        Task<List<CDSClientItem>> GetCDSClientListAsync(JCDSClientParam Params);
        Task<List<CDSJobTypeItem>> GetCDSJobTypeListAsync(JCDSJobTypeParam Params);
    }
}
