/*
 * Response that wraps the survey question list; the list is null by default, so check it before
 * iterating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JSurveyQuestionResponse : JBaseResponse
    {
        [DataMember]
        public List<JSurveyQuestion> SurveyQuestionList { get; set; } = null;
    }
}
