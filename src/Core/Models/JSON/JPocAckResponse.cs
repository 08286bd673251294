/*
 * Plan-of-care acknowledgement state for a client: the signature, the acknowledgement time as a
 * string, the version, an acknowledged flag, a message and an IsNewStack flag.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JPocAckResponse : JBaseResponse
    {
        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        public string Acknowledge_On { get; set; }

        [DataMember]
        public int PocVersion { get; set; }

        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public bool IsPocAcknowledged { get; set; }

        [DataMember]
        public string PocAckMessage { get; set; }

        [DataMember]
        public bool IsNewStack { get; set; }        
    }
}
