/*
 * Acknowledges a plan of care for a client on a schedule, sending the signature both as a string
 * and as raw bytes, along with the version acknowledged.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JPocAckParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        public byte[] SignatureByteArray { get; set; }

        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public int PocVersion { get; set; }
    }
}
