/*
 * Defines the sqlite-net row for a user's profile and company details, keyed by USER_NO, which the
 * caller supplies because it is not auto-incremented. It carries only data and has no methods.
 * Unlike most entities here, it does not implement IBusinessEntity, so it cannot be passed where
 * that interface is required.
 */
#region Namespaces

using System;
using SQLite;

#endregion Namespaces

namespace DraveTo.Core.BL.BusinessEntities
{
    /// <summary>
    /// Business Entity User
    /// </summary>
    public class USER
    {
        [PrimaryKey]
        public int USER_NO { get; set; }

        [MaxLength(100)]
        public string USER_ID { get; set; }

        [MaxLength(100)]
        public string USER_ACTIVATIONKEY { get; set; }

        [MaxLength(100)]
        public string UNIQ_DEVICE_ID { get; set; }

        [MaxLength(30)]
        public string FULL_NAME { get; set; }

        [MaxLength(200)]
        public string ADDRESS { get; set; }

        [MaxLength(20)]
        public string CITY { get; set; }

        [MaxLength(20)]
        public string STATE { get; set; }

        [MaxLength(20)]
        public string ZIP { get; set; }

        [MaxLength(100)]
        public string EMAIL { get; set; }

        public int COMPANY_ID { get; set; }

        [MaxLength(200)]
        public string COMPANY_NAME { get; set; }

        [MaxLength(200)]
        public string COMPANY_TIMEZONE { get; set; }

        /// <summary>
        /// The company date-time is kept as text, so its format is whatever the writer stored.
        /// </summary>
        [MaxLength(50)]
        public string COMPANY_DATETIME { get; set; }

        public int DATABASE { get; set; }

        public bool SHOW_NOTES { get; set; }

        public bool SHOW_TASKS { get; set; }

        public bool UPDATE_TIMESHEET { get; set; }

        /// <summary>
        /// This is nullable, so a user with no recorded access time is stored as NULL rather than
        /// as a default date.
        /// </summary>
        public DateTime? LAST_ACCESS_TIME { get; set; }

        public bool IS_LOGGED_OUT { get; set; }

        public bool IS_HOMETOOL_USER { get; set; }
    }
}
