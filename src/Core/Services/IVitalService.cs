/*
 * Declares vital-sign reads: a full list for a schedule from a JGetVitalParam, and one method per
 * vital type that returns a single VitalsModel.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface IVitalService
    {
        Task<List<VitalsModel>> GetScheduleVitals(JGetVitalParam param);
        /// <summary>
        /// The per-type getters take only the integer scheduleId and return one VitalsModel each,
        /// not a list.
        /// </summary>
        Task<VitalsModel> GetVitalTEMP(int scheduleId);
        Task<VitalsModel> GetVitalPulse(int scheduleId);
        Task<VitalsModel> GetVitalO2Sat(int scheduleId);
        Task<VitalsModel> GetVitalWeight(int scheduleId);
        Task<VitalsModel> GetVitalGulcose(int scheduleId);
        Task<VitalsModel> GetVitalBp(int scheduleId);
    }
}
