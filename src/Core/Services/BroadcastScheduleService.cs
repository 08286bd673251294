/*
 * Calls the remote service for broadcast schedules and acknowledgements, turning schedule JSON
 * records into BroadcastSchedule data models. GetBroadcastScheduleList maps each returned record
 * field by field into a new list. AcknowledgeBroadcastSchedule hands the service response straight
 * back to the caller. Both methods throw BrareMexException with ErrorCodes.Unknown when the
 * service returns null, and rethrow any exception raised by the call.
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
    public class BroadcastScheduleService : SqliteService, IBroadcastScheduleService
    {
        /// <summary>
        /// Set once by the constructor; every remote call in this class goes through it.
        /// </summary>
        private readonly IDraveToService _draveToService = null;

        public BroadcastScheduleService(IDraveToService draveToService)
        {
            _draveToService = draveToService;
        }

        public async Task<List<BroadcastSchedule>> GetBroadcastScheduleList(JUserParams Param)
        {
            JBroadcastScheduleResponse response;

            TResult res = new TResult();


            // Starts empty, so a response whose schedule list is null or has no items yields an
            // empty list rather than null.
            List<BroadcastSchedule> Broadcasrschedule = new List<BroadcastSchedule>();
            try
            {
                response = await _draveToService.GetBroadcastScheduleList(Param);
                
                if (response == null) 
                    throw new BrareMexException(ErrorCodes.Unknown);

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;


                if (response.BroadcastScheduleList != null && response.BroadcastScheduleList.Count > 0)
                {
                    // Copies fields one to one, except JobTypeName, which becomes JobType; for
                    // example, three JSON schedules give three models in the same order.
                    foreach (JBroadcastSchedule schedule in response.BroadcastScheduleList)
                    {
                        BroadcastSchedule brdschedule = new BroadcastSchedule();
                        brdschedule.ClientName = schedule.ClientName;
                        brdschedule.StartTime = schedule.StartTime;
                        brdschedule.EndTime = schedule.EndTime;
                        brdschedule.JobType = schedule.JobTypeName;
                        brdschedule.ScheduleDate = schedule.ScheduleDate;
                        brdschedule.ScheduleID = schedule.ScheduleID;
                        brdschedule.IsInterested = schedule.IsInterested;
                        brdschedule.ClientCity = schedule.ClientCity;

                        Broadcasrschedule.Add(brdschedule);
                    }
                    res.IsSucess=true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Broadcasrschedule;
        }
        /// <summary>
        /// Returns the service response object itself, so the caller reads the result code and
        /// message from its Error property.
        /// </summary>
        public async Task<JBaseResponse> AcknowledgeBroadcastSchedule(JAcknowledgeBroadcastscheduleParam Param)
        {
            JBaseResponse response;
            try
            {
                response =await _draveToService.AcknowledgeBroadcastSchedule(Param);
                if (response == null) throw new BrareMexException(ErrorCodes.Unknown);
                response.Error.ResponseCode = response.Error.ResponseCode;
                response.Error.Message = response.Error.Message;
               
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return response;
        }


    }

}
