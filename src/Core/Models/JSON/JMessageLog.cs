/*
 * Message types: a fetch request that sends only JBaseParams's members, an acknowledgement keyed
 * by message index, the returned message list, and a send request. JMessage is the element of that
 * list, and JSendMessageParam sends a subset of its fields plus a reply flag.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace DraveTo.Core.Models.JSON
{
    #region Get Message

    [DataContract]
    public class JGetMessageParams : JBaseParams
    {

    }

    [DataContract]
    public class JUpdateMessageAckParams : JBaseParams
    {
        /// <summary>
        /// This is a string, while JMessage.MessageIndex is an int, so a caller must convert; for
        /// example, index 42 is sent as "42".
        /// </summary>
        [DataMember]
        public string MessageIndex { get; set; }
    }

    [DataContract]
    public class JMessageResponse : JBaseResponse
    {
        [DataMember]
        public List<JMessage> BroadcastMessagesList { get; set; }
    }

    [DataContract]
    public class JMessage
    {
        [DataMember]
        public int MessageIndex { get; set; }

        [DataMember]
        public int MessageId { get; set; }

        [DataMember]
        public string MessageContent { get; set; }

        /// <summary>
        /// Dates travel as strings, and nothing here parses or checks them.
        /// </summary>
        [DataMember]
        public string MessageExpiresOn { get; set; }

        [DataMember]
        public string MessageAddedBy { get; set; }

        [DataMember]
        public string MessageAddedOn { get; set; }

        [DataMember]
        public string MessageTitle { get; set; }

        [DataMember]
        public bool MessageAckStatus { get; set; }

        [DataMember]
        public string MessageBy { get; set; }

        /// <summary>
        /// This is an integer code, and no values for it are defined here.
        /// </summary>
        [DataMember]
        public int MessageType { get; set; }

        [DataMember]
        public bool IsMessageRead { get; set; }
    }

	[DataContract]
	public class JSendMessageParam : JBaseParams
	{
        [DataMember]
        public int MessageId { get; set; }

		[DataMember]
		public string MessageContent { get; set; }

		[DataMember]
		public string MessageTitle { get; set; }

		[DataMember]
		public string MessageAddedBy { get; set; }

        [DataMember]
        public bool IsRepliedMessage { get; set; }
    }
    #endregion Get Message
}
