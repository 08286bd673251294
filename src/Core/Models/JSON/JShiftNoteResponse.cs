/*
 * Returns a single shift note string along with JBaseResponse's members.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JShiftNoteResponse : JBaseResponse
    {
        [DataMember]
        public string ShiftNote { get; set; }
    }
}
