/*
 * A shift-note entry with id, start and end time strings, description, optional date and employee
 * id, deriving display text and list-row heights from them.
 */
using System;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// used for  client shift notes
    /// </summary>
    public class ClientShiftNotesItem:BaseModel
    {
        public int ShiftNotesId { get; set; }
        public string ShiftNoteStartTime { get; set; }
        public string ShiftNoteEndTime { get; set; }
        public string ShiftNoteDesc { get; set; }

        public DateTime? ShiftNotesDate { set; get; }
        public int EMpId { get; set; }

        public string ShiftNotesTime
        {
            get { return string.Format("({0} - {1})", ShiftNoteStartTime, ShiftNoteEndTime); }
        }

        public string ShiftNotesMonthName
        {
            // ShiftNotesDate.Value throws InvalidOperationException when the date is null;
            // otherwise it gives the upper-cased short month with a trailing space, such as "JAN
            // ".
            get { return string.Format("{0} ", ShiftNotesDate.Value.ToString("MMM").ToUpper()); }

        }

        public string ShiftNotesOnlyDay
        {
            get
            {
                // Day 5 of January gives "5 JAN  ", with two trailing spaces because the month
                // part already ends in one.
                return
                string.Format("{0} {1} ", ShiftNotesDate.Value.Day, ShiftNotesMonthName);
            }
        }

        public bool IsItemSelected { set; get; }
        public double itemHeight {
            get
            {
                // Integer division sets the phone row height: 80 characters give 80/35 = 2 lines
                // of 28, so 56; 36 to 69 characters still give 28. A null description throws here.
                if (ShiftNoteDesc.Length > 35)
                    return (ShiftNoteDesc.Length / 35) * 28;
                else
                    return 28;

            }
        }

        public double itemTabletHeight
        {
            get
            {
                // Tablet rows use 50-character lines of 23: 120 characters give 2 * 23 = 46, while
                // 51 to 99 characters give 23, lower than the 35 used for 50 or fewer.
                if (ShiftNoteDesc.Length > 50)
                    return (ShiftNoteDesc.Length / 50) * 23;
                else
                    return 35;

            }
        }
    }
}
