/*
 * Sends one schedule number with its shift note text; JShiftNoteResponse carries a field of the
 * same name.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{ 
    [DataContract]
    public class JSaveShiftNoteParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }
        
        [DataMember]
        public string ShiftNote { get; set; }
    }
}
