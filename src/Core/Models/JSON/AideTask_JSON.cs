/*
 * Data contracts for a schedule's task list. JAideTaskParam adds a ScheduleId to the UserParams
 * inherited from JBaseParams. JAideTaskResponse returns a list of JAideTask entries plus its own
 * IsTaskDone flag, which is separate from the flag on each entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    #region Base Parameter Class
    [DataContract]
    public class JAideTaskParam :JBaseParams
    {
        [DataMember]
        public int ScheduleId { get; set; }
    }
    #endregion

    #region Response Classes

    [DataContract]
    public class JAideTaskResponse:JBaseResponse
    {
        public JAideTaskResponse()
        { }

        [DataMember]
        public List<JAideTask> AideTask { get; set; }

        [DataMember]
        public bool IsTaskDone { get; set; }
    }

    [DataContract]
    public class JAideTask
    {
        [DataMember]
        public int TaskNo { get; set; }

        [DataMember]
        public string TaskId { get; set; }

        [DataMember]
        public string TaskName { get; set; }

        [DataMember]
        public bool IsTaskDone { get; set; }

        [DataMember]
        public int TaskStatus { get; set; }

        [DataMember]
        public bool TaskMandatory { get; set; }
        [DataMember]
        public string TaskDeclineReason { get; set; }
        [DataMember]
        public int TaskSortOrder { get; set; }

    }
    #endregion

}
