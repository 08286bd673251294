/*
 * Keeps one row of a user's configuration: the company, name parts, an app token and the session
 * timeout.
 */
#region Namespaces

using System;
using SQLite;

#endregion Namespaces
namespace DraveTo.Core.BL.BusinessEntities
{
    /// <summary>
    /// Business Entity User Config
    /// </summary>
    public class UserConfig : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        public int COMPANY_ID { get; set; }
        public string USER_ID { get; set; }
        [MaxLength(50)]
        public string FIRST_NAME { get; set; }
        [MaxLength(50)]
        public string LAST_NAME { get; set; }
        [MaxLength(100)]
        public string FULL_NAME { get; set; }
        /// <summary>
        /// The token is nullable, so the row can be stored with no token at all.
        /// </summary>
        public Guid? APP_TOKEN { get; set; }
        public int SESSION_TIMEOUT_LIMIT { get; set; }
        public bool IS_HOMEWATCH_USER { get; set; }
        /// <summary>
        /// This is nullable, so a missing time stamp is stored as NULL.
        /// </summary>
        public DateTime? TIME_STAMP { get; set; }
    }
}
