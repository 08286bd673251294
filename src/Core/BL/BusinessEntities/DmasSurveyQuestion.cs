/*
 * Holds a survey question and its answer, linked to a schedule by SCHEDULE_ID, with the same
 * columns as COVIDScreeningQuestion. ID is set by the caller.
 */
using SQLite;

namespace DraveTo.Core.BL.BusinessEntities
{
    public class DmasSurveyQuestion : IBusinessEntity
    {
        
        [PrimaryKey]
        public int ID { get; set; }
        public int SCHEDULE_ID { get; set; }
        public int QuestionID { get; set; }
        public string Question { get; set; }
        public int QuestionOrder { get; set; }
        public string Reason { get; set; }
        public bool ExpectedInput { get; set; }
        public bool ActualInput { get; set; }
        public bool InputOnUnexpected { get; set; }
        public bool IsDirty { get; set; }
        public string Answer { get; set; }
        public bool IsReasonEnable { get; set; }

        /// <summary>
        /// Nullable, so null is stored as a state distinct from false.
        /// </summary>
        public bool? IsReasonFilled { get; set; }
    }
}
