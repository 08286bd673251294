using SQLite;

namespace DraveTo.Core.BL.BusinessEntities
{
    /// <summary>
    /// Business Entity ScheduleAideTask: a daily task of a schedule (ID = the server's TaskNo)
    /// </summary>
    public class ScheduleAideTask : IBusinessEntity
    {
        /// <summary>
        /// This key is not auto-incremented. Inserting a second row with the same task number
        /// violates the key.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        [MaxLength(50)]
        public string AIDE_TASK_ID { get; set; }
        [MaxLength(500)]
        public string AIDE_TASK_DESC { get; set; }
        public int TASK_STATUS { get; set; }
        public bool IS_TASK_MANDATORY { get; set; }
        [MaxLength(500)]
        public string DAILY_TASK_DECLINE_REASON { get; set; }
        public int SCHEDULE_ID { get; set; }
        public int DAILY_TASK_SORT_ORDER { get; set; }
    }
}
