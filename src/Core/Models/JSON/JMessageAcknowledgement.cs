/*
 * Acknowledges messages by passing their IDs together in one string.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JMessageAcknowledgement : JBaseParams
    {
        [DataMember]
        public string MESSAGE_IDS { set; get; }
    }
}
