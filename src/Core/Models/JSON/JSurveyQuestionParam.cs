/*
 * Request for the survey questions of one schedule within one company, on top of the base
 * parameters.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JSurveyQuestionParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public int CompanyId { get; set; }
    }
}
