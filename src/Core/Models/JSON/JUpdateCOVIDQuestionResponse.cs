/*
 * Result of saving screening answers, with a message text and a numeric message code.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JUpdateCOVIDQuestionResponse : JBaseResponse
    {
        [DataMember]
        public string MessageDesc { get; set; }

        [DataMember]
        public int MessageCode { get; set; }
    }
}
