/*
 * Maps app and device details, the activation token, login times and notification token state to a
 * SQLite table named APPLICATION after the class, keyed by a caller-set APPID.
 */
using System;
using DraveTo.Core.BL.BusinessEntities;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class APPLICATION
    {
        [PrimaryKey]
        public int APPID { get; set; }
        /// <summary>
        /// Nullable, so a row can be stored before any activation token exists.
        /// </summary>
        public Guid? ACTIVATION_TOKEN { get; set; }
        public int TOKEN_REQUESTED_BY { get; set; }
        public int REQUESTED_USER_TYPE { get; set; }
        [MaxLength(10)]
        public string APP_VERSION { get; set; }
        public string UNIQ_DEVICE_ID { get; set; }
        public string MAC_ADDRESS { get; set; }
        public string DEVICE_PROVIDER { get; set; }
        public string DEVICE_TYPE { get; set; }
        public string DEVICE_MODEL { get; set; }
        public string OS_VERSION { get; set; }
        public string INSTANCE { get; set; }
        public DateTime? LAST_LOGIN_TIME { get; set; }
        public DateTime TIME_STAMP { get; set; }
        public string DEVICE_NOTIFICATION_TOKEN { get; set; }
        /// <summary>
        /// Nullable and stored apart from IS_TOKEN_UPDATEDTOSERVER; nothing in this class keeps the
        /// two in step.
        /// </summary>
        public DateTime? NOTIFICATION_TOKEN_UPDATED_ON { get; set; }
        public bool IS_TOKEN_UPDATEDTOSERVER { get; set; }


    }
}
