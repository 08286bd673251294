/*
 * Defines the local SQLite row for one scheduled visit. sqlite-net maps each public property to
 * one column. The row holds client, timing, check-in and check-out location, notes, and many
 * completion and permission flags in a single flat record, with no methods or logic of its own.
 * Times, dates and coordinates are stored as text, so any parsing or comparison happens in the
 * code that reads them.
 */
#region Namespaces

using System;
using SQLite;

#endregion Namespaces

namespace DraveTo.Core.BL.BusinessEntities
{
    /// <summary>
    /// Business Entity ScheduleInfo
    /// </summary>
    public class ScheduleInfo : IBusinessEntity
    {
        /// <summary>
        /// ID is not auto-incremented, so the caller must supply it, and inserting a second row
        /// with an existing ID violates the primary key.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        public int CLIENT_NO { get; set; }
        /// <summary>
        /// MaxLength becomes the declared column size in the created table, but SQLite does not
        /// enforce declared lengths, so longer strings are still stored.
        /// </summary>
        [MaxLength(50)]
        public string CLIENT_NAME { get; set; }
        [MaxLength(200)]
        public string JOBTYPE { get; set; }
        [MaxLength(20)]
        public string PLANNED_START_TIME { get; set; }
        [MaxLength(20)]
        public string PLANNED_END_TIME { get; set; }
        [MaxLength(20)]
        public string SCHEDULE_DATE { get; set; }
        public int STATUS { get; set; }
        [MaxLength(50)]
        public string CHECKIN_LATITUDE { get; set; }
        [MaxLength(50)]
        public string CHECKIN_LONGITUDE { get; set; }
        [MaxLength(50)]
        public string CHECKOUT_LATITUDE { get; set; }
        [MaxLength(50)]
        public string CHECKOUT_LONGITUDE { get; set; }
        /// <summary>
        /// This is a single-precision float, so mileage keeps only about seven significant digits.
        /// </summary>
        public float MILEAGE { get; set; }
        [MaxLength(50)]
        public string CLIENT_LATITUDE { get; set; }
        [MaxLength(50)]
        public string CLIENT_LONGITUDE { get; set; }
        [MaxLength(500)]
        public string SHIFT_NOTES { get; set; }
        [MaxLength(500)]
        public string SCHEDULE_NOTES { get; set; }
        [MaxLength(500)]
        public string AIDE_TASK_REASON { get; set; }
        [MaxLength(30)]
        public string CHECKIN_TIME { get; set; }
        [MaxLength(30)]
        public string CHECKOUT_TIME { get; set; }

        public bool CAN_CHECK_IN_PAYER_FLAG { get; set; }
        /// <summary>
        /// This flag is nullable, so it has three states: true, false, and null for not set.
        /// </summary>
        public bool? CAREGIVER_ACK { get; set; }
        public bool CAN_CHECK_IN { get; set; }
        public bool CAN_CHECK_OUT { get; set; }

        /// <summary>
        /// These completion markers are strings rather than bools, so their type puts no limit on
        /// their values and they must be read and compared as text.
        /// </summary>
        public string IS_AIDE_TASK_DONE { get; set; }
        public string IS_ADL_IADLS_DONE { get; set; }
        public string IS_CLIENT_SIGN_DONE { get; set; }
        public string IS_CAREGIVER_SIGN_DONE { get; set; }
        public string IS_SHIFT_NOTE_DONE { get; set; }
        public string IS_BREAK_TIME_DONE { get; set; }
        [MaxLength(30)]
        public string DESTINATION { get; set; }
        public bool CLIENT_POC_TYPE { get; set; }

        public bool SKIP_LOCATION_VERIFICATION { get; set; }

        public bool INCLUDE_ADLIADL { get; set; }

        public DateTime? TIME_STAMP { get; set; }
        public bool IS_BREAKTIME_ENABLE { get; set; }
        public bool IS_MILEAGE_REIMBURSE { get; set; }
        public bool IS_MANDATORY_TASK_DONE { get; set; }
        public string IS_PHOTO_CAPTURED { get; set; }
        public bool ALLOW_EMP_PHOTO_UPLOAD { get; set; }
        public string ClientVitalSign { get; set; }
        public string IsAllVitalSignAdded { get; set; }
        public bool IsPocAcknowledged { get; set; }
        public bool IsEnableDmas90 { get; set; }
        public bool IsDmas90QuestionAnswered { get; set; }
        public bool IsCOVID19Answered { get; set; }
        public bool IsVoiceRecorded { get; set; }
        public bool IsPatientIdentifierSelected { get; set; }
    }
}
