/*
 * Sends one schedule's signature as a string, its latitude and longitude as strings, and the
 * IsClientSign flag.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{ 
    [DataContract]
    public class JSignatureParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public string Signature { get; set; }

        [DataMember]
        public string SignatureLatitude { get; set; }

        [DataMember]
        public string SignatureLongitude { get; set; }

        [DataMember]
        public bool IsClientSign { get; set; }
    }
}
