/*
 * Response that wraps the patient identifier list; the list has no initializer and is null unless
 * set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JPatientIdentifierResponse:JBaseResponse
    {
        [DataMember]
        public List<PatientIdentifier> PatientIdentifierList { get; set; }
    }
}
