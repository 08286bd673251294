/*
 * Request for patient identifiers, keyed by one schedule number.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JPatientIdentifierParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }
    }
}
