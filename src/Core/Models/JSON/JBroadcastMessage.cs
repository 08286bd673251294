/*
 * One entry in a message list, serialized member by member through data-contract attributes; its
 * date values travel as strings, so any parsing is left to the code that reads them.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JBroadcastMessage
    {
        [DataMember]
        public int MESSAGE_INDEX { set; get; }

        [DataMember]
        public int MESSAGE_ID { set; get; }

        [DataMember]
        public string MESSAGE { set; get; }

        /// <summary>
        /// The expiry is a plain string rather than a DateTime, so this class enforces no format on
        /// it.
        /// </summary>
        [DataMember]
        public string EXPIRES_ON { set; get; }

        [DataMember]
        public string ADDED_BY { set; get; }

        [DataMember]
        public string ADDED_ON { set; get; }

        [DataMember]
        public string TITLE { set; get; }

        /// <summary>
        /// Acknowledgement is a separate flag from IS_READ, so each of the two states can be set on
        /// its own.
        /// </summary>
        [DataMember]
        public bool ACK_STATUS { set; get; }

        [DataMember]
        public string MESSAGE_BY { set; get; }
        /// <summary>
        /// 0 for Admin, 1 for patient
        /// </summary>
        [DataMember]
        public int SENT_BY { set; get; }

        [DataMember]
        public bool IS_READ { set; get; }
    }
}
