/*
 * Result of creating a schedule, returning the numbers of the new schedule and of its shift.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCreateCDSScheduleResponse:JBaseResponse
    {
        [DataMember]
        public int CDSScheduleNo { get; set; }

        [DataMember]
        public int CDSShiftNo { get; set; }
    }
}
