/*
 * Stores a message with its title, text, sender, added and expiry times as text, type, and
 * acknowledgement and read flags. ID is the caller-set key, separate from MESSAGE_ID.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class MessageInfo : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        public int MESSAGE_ID { get; set; }
        [MaxLength(500)]
        public string MESSAGE_CONTENTS { get; set; }
        [MaxLength(20)]
        public string MSG_EXPIRES_ON { get; set; }
        [MaxLength(50)]
        public string MSG_ADDED_BY { get; set; }
        [MaxLength(50)]
        public string MSG_ADDED_ON { get; set; }
        [MaxLength(50)]
        public string MESSAGE_TITLE { get; set; }
        /// <summary>
        /// ACK_STATUS and IS_READ are independent columns.
        /// </summary>
        public bool ACK_STATUS { get; set; }
        public int MESSAGE_TYPE { get; set; }
        public bool IS_READ { get; set; }
        public DateTime? TIME_STAMP { get; set; }
    }
}
