/*
 * Sends one schedule's ID and an interested or not-interested answer, on top of JBaseParams's
 * members.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JAcknowledgeBroadcastscheduleParam : JBaseParams
    {
        [DataMember]
        public int ScheduleID { get; set; }

        [DataMember]
        public bool IsInterested { get; set; }
    }
}
