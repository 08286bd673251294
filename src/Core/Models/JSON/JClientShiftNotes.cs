/*
 * One shift note for a client, holding its text, an optional date, start and end times as strings,
 * a note ID and a caregiver ID.
 */
using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Shift notes response.
    /// </summary>
    [DataContract]
    public class JClientShiftNotes
    {
        [DataMember]
        public string ShiftNtoesDesc { set; get; }

        [DataMember]
        public int ClientNo { set; get; }

        /// <summary>
        /// The date is nullable, so a note can arrive without one; the start and end times that
        /// follow are strings, not time values.
        /// </summary>
        [DataMember]
        public DateTime? ShiftNoteDate { get; set; }

        [DataMember]
        public string ShiftNoteStartTime { set; get; }

        [DataMember]
        public string ShiftNoteEndTime { set; get; }

        [DataMember]
        public int ShiftNoteId { set; get; }

        [DataMember]
        public int CareGiverId { set; get; }
    }
}
