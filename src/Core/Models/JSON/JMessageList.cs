/*
 * Response that lists broadcast messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JMessageList:JBaseResponse
    {
        /// <summary>
        /// The list starts empty, so code that builds a response can add to MESSAGES without
        /// checking for null.
        /// </summary>
        public JMessageList()
        {
            MESSAGES = new List<JBroadcastMessage>();
        }

        [DataMember]
        public List<JBroadcastMessage> MESSAGES { set; get; }
    }
}
