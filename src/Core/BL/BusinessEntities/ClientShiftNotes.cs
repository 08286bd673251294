/*
 * Stores one shift note for a client, linked by Client_No and to an employee by EmpID, with a
 * nullable date and start and end times.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class ClientShiftNotes : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        public int Client_No { get; set; }
        [MaxLength(500)]
        public string ShiftNotesDesc { get; set; }
        public DateTime? ShiftNoteDate { get; set; }
        public DateTime? ShiftNoteStartTime { get; set; }
        public DateTime? ShiftNoteEndTime { get; set; }
        public int EmpID { get; set; }
    }
}
