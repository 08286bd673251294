/*
 * One entry in the client list returned by the client lookup, holding a client number, an ID and a
 * display name.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCDSClient
    {
        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public int ClientID { get; set; }

        [DataMember]
        public string ClientName { get; set; }
    }
}
