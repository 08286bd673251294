/*
 * Stores one local account entry per row, linking a caregiver id to a reference database, user
 * name and company. Unlike the other tables here, its ID is AutoIncrement, so SQLite assigns it on
 * insert.
 */
#region Namespaces

using System;
using SQLite;

#endregion Namespaces

namespace DraveTo.Core.BL.BusinessEntities
{
    /// <summary>
    /// Business Entity UserAccount
    /// </summary>
    public class UserAccount 
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int ID { get; set; }

        public int CaregiveId { get; set; }    
        
        public int ReferenceId { get; set; }

        [MaxLength(500)]
        public string ReferenceDb { get; set; }

        [MaxLength(100)]
        public string UserName { get; set; }

        public string CompanyName { get; set; }

        public bool IsHomeWatchUser { get; set; }

        public DateTime? RegisteredOn { get; set; }
    }
}
