/*
 * Sends a schedule's tasks, a decline reason and a completed flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JSaveAideTaskParam : JBaseParams
    {
        public JSaveAideTaskParam() : base()
        {
            // Starts with an empty list so callers can Add at once; DataContractSerializer skips
            // constructors when reading, so deserialized copies don't get this.
            AideTaskList = new List<JAideTask>();
        }

        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public List<JAideTask> AideTaskList { get; set; }
        
        [DataMember]
        public string TaskDeclinedReason { get; set; }

        [DataMember]
        public bool IsTaskCompleted { get; set; }
    }

}
