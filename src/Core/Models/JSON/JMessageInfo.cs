/*
 * A message to send, with an ID, text, title and sender, plus a reply flag, on top of the base
 * parameters.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JMessageInfo: JBaseParams
    {
        [DataMember]
        public int MESSAGE_ID { set; get; }

        [DataMember]
        public string MESSAGE { set; get; }

        [DataMember]
        public string TITLE { set; get; }

        [DataMember]
        public string ADDED_BY { set; get; }

        [DataMember]
        public bool IS_REPLY { set; get; }
    }
}
