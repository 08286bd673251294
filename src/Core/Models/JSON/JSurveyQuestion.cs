/*
 * One survey question tied to a schedule, with its text, ID, display order, expected answer,
 * reason, and the answer given as both text and a bool; its members match those of the screening
 * question class.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JSurveyQuestion
    {
        [DataMember]
        public string Question { get; set; }

        [DataMember]
        public int QuestionID { get; set; }

        [DataMember]
        public int QuestionOrder { get; set; }

        [DataMember]
        public bool ExpectedAnswer { get; set; }

        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public string ANswer { get; set; }

        [DataMember]
        public bool ActualAnswer { get; set; }
        
    }
}
