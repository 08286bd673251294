/*
 * Response that wraps the screening question list; the list is null by default, so check it before
 * iterating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCOVIDQuestionResponse : JBaseResponse
    {
        [DataMember]
        public List<JCOVIDQuestion> COVIDQuestionList { get; set; } = null;
    }
}
