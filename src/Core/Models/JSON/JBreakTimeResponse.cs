/*
 * Lists a schedule's break rows plus an approval flag sent as a byte, so any value from 0 to 255
 * can arrive.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JBreakTimeResponse : JBaseResponse
    {
        [DataMember]
        public List<JBreakTime> ListBreakTime { get; set; }

        [DataMember]
        public byte IsScheduleApproved { get; set; }
    }
}
