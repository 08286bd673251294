/*
 * Patient-identifier contracts: a name and status pair, and an update request sending one
 * identifier string for a schedule id, whose response adds nothing to JBaseResponse.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class PatientIdentifier
    {
        [DataMember]
        public string PatientidentifierName { get; set; }

        [DataMember]
        public bool Status { get; set; }
    }

    [DataContract]
    public class JUpdatepatientIdentifierParam : JBaseParams
    {
        [DataMember]
        public string PatientIdentifier { get; set; }

        [DataMember]
        public int ScheduleId { get; set; }
    }

    [DataContract]
    public class JUpdatepatientIdentifierresponse : JBaseResponse
    {
    }
}
