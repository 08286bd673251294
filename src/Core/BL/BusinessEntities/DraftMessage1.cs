/*
 * Stores one draft message per row, with title, text, type and who added it; SQLite assigns ID on
 * insert.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class DraftMessage1 : IBusinessEntity
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Title { get; set; }
        [MaxLength(500)]
        public string MESSAGE_CONTENTS { get; set; }
        /// <summary>
        /// The added-on time is text, kept apart from the nullable TIME_STAMP.
        /// </summary>
        [MaxLength(50)]
        public string MSG_ADDED_ON { get; set; }
        public string MSG_ADDED_BY { get; set; }
        public int MESSAGE_TYPE { get; set; }
        public DateTime? TIME_STAMP { get; set; }
    }

}
