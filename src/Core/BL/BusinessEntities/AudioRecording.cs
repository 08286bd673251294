/*
 * Stores one audio recording per SQLite row, linked to a schedule by SCHEDULE_ID, with ID assigned
 * by SQLite on insert.
 */
using SQLite;

namespace DraveTo.Core.BL.BusinessEntities
{
    public class AudioRecording
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int SCHEDULE_ID { get; set; }
        public string AuidoPath { get; set; }
        public bool IsSavedToAmazon { get; set; }
        public byte[] AudioFile { get; set; }
    }
}
