using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// One task in JScheduleResponse.DAILY_ACTIVITY. TASK_STATUS and TASK_MANDATORY are ints, not
    /// bools. TASK_PERFORMED is the only bool flag, and TASK_DECLINED_REASON is free text.
    /// </summary>
    [DataContract]
   public class JDailyTask
    {
        /// <summary>
        /// Task No
        /// </summary>
        [DataMember]
        public int TASK_NO { set; get; }

        /// <summary>
        /// Task Id
        /// </summary>
        [DataMember]
        public string TASK_ID { set; get; }

        /// <summary>
        /// Task Name
        /// </summary>
        [DataMember]
        public string TASK_NAME { set; get; }

        /// <summary>
        /// Is Task Performed
        /// </summary>
        [DataMember]
        public bool TASK_PERFORMED { set; get; }

        /// <summary>
        /// Task Status
        /// </summary>
        [DataMember]
        public int TASK_STATUS { set; get; }

        /// <summary>
        /// Is Task Mandatory
        /// </summary>
        [DataMember]
        public int TASK_MANDATORY { set; get; }

        /// <summary>
        /// Task Declined Reason
        /// </summary>
        [DataMember]
        public string TASK_DECLINED_REASON { set; get; }
    }
}
