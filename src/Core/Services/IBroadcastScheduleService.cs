/*
 * Async contract for broadcast schedules: fetch the list for a user's parameters, and acknowledge
 * one, which returns the base response type.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface IBroadcastScheduleService
    {
        Task<List<BroadcastSchedule>> GetBroadcastScheduleList(JUserParams Param);
        Task<JBaseResponse> AcknowledgeBroadcastSchedule(JAcknowledgeBroadcastscheduleParam Param);

    }
}
