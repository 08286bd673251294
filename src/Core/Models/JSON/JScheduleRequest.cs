using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Looks up one schedule by SCHEDULE_ID. GET_TASKS controls whether its tasks come back too.
    /// </summary>
    [DataContract]
    public class JScheduleRequest: JBaseParams
    {
        /// <summary>
        /// To Store the Schedule Number.
        /// </summary>
        [DataMember]
        public int SCHEDULE_ID { set; get; }

        /// <summary>
        /// If get task is true then return all tasks belonging to the particular schedule with its status
        /// </summary>
        [DataMember]
        public bool GET_TASKS { set; get; }
    }
}
