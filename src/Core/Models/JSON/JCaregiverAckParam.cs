/*
 * Sends one schedule number and whether the caregiver signed the acknowledgement.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{ 
    [DataContract]
    public class JCaregiverAckParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public bool IsCaregiverSignACK { get; set; }
    }
}
