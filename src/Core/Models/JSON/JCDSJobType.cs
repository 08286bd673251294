/*
 * One job type entry returned for a client, pairing an agent number and a payer name with a
 * numeric job type and its code.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
   public class JCDSJobType
   {
        [DataMember]
        public int AgentNo { get; set; }

        [DataMember]
        public string PayerName { get; set; }

        [DataMember]
        public int JobType { get; set; }

        [DataMember]
        public string JobCode { get; set; }
   }
}
