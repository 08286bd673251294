/*
 * Returns a signature string, a caregiver acknowledgement flag and the signing time as an unparsed
 * string.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{ 
    [DataContract]
    public class JSignatureResponse : JBaseResponse
    {
        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        public bool IsCaregiverAck { get;  set; }

        [DataMember]
        public string SignatureDateTime { get; set; }
    }
}
