/*
 * Request for the vitals recorded for one client on one schedule.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JGetVitalParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }
       
        [DataMember]
        public int ClientNo { get; set; }
    }
}
