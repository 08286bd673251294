/*
 * Holds one schedule's fields for the details page: mostly plain properties named as the server's
 * fields, plus read-only properties computed from them for display: the year text, a status label,
 * a mileage label and the injury answer. The stored properties are auto-properties, so setting
 * SCHEDULE_STATUS or MILEAGE raises no PropertyChanged for them or for the labels derived from
 * them.
 */
using System;
using System.Collections.Generic;
using DraveTo.Core.Utility;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A schedule as its details page shows it (filled by ScheduleService.GetScheduleDetailsInfo)
    /// </summary>
    public class ScheduleDetails : BaseModel
    {
        public string SCHEDULE_DATE { get; set; }
        public string PLANNED_TIME { get; set; }
        public string SCHEDULE_NOTE { get; set; }
        public string JOB_TYPE { get; set; }
        // 0 not started, 1 checked in, 2 checked out
        public int SCHEDULE_STATUS { get; set; }
        public int CLIENT_NO { get; set; }
        public string CLIENT_NAME { get; set; }
        public string CLIENT_LATITUDE { get; set; }
        public string CLIENT_LONGITUDE { get; set; }
        public List<ClientAdditionalAdddres> ClientAddress { get; set; }
        public string CHECKIN_TIME { get; set; }
        public string CHECKOUT_TIME { get; set; }
        public string CHECK_IN_LAT { get; set; }
        public string CHECK_IN_LONG { get; set; }
        public string CHECK_OUT_LAT { get; set; }
        public string CHECK_OUT_LONG { get; set; }
        /// <summary>
        /// Nullable: null means no mileage, which MILEAGE_DESC treats the same as zero.
        /// </summary>
        public float? MILEAGE { get; set; }
        public string DESTINATION { get; set; }
        public bool CAN_CHECKIN { get; set; }
        public bool CAN_CHECKIN_OUT_PAYER_FLAG { get; set; }
        public bool CAN_SKIP_LOC { get; set; }
        public bool CLIENT_POC_TYPE { get; set; }
        public bool INCLUDE_ADLIADL { get; set; }
        public bool IS_BREAK_TIME_ENABLED { get; set; }
        /// <summary>
        /// Null while unanswered, in which case CAREGIVER_SIGN_ACK gives an empty text rather than
        /// Yes or No.
        /// </summary>
        public bool? IS_CAREGIVER_SIGN_ACK { get; set; }
        public bool IS_MANDATORY_TASK_DONE { get; set; }
        public bool IS_MILEAGE_REIMBURSED { get; set; }
        public bool AllowEmptoUploadShiftPic { get; set; }
        public string ClientVitalSign { get; set; }
        public bool IsCOVID19Answerd { get; set; }
        public bool IsDmas90QuestionAnswered { get; set; }
        public bool IsEnableDmas90 { get; set; }
        public bool IsPatientIdentifierSelected { get; set; }
        public bool IsPocAcknowledged { get; set; }
        public bool IsVoiceRecorded { get; set; }

        // the server's "done" texts shown beside each menu item
        public string DAILY_TASK_DONE { get; set; }
        public string ADL_IADL_DONE { get; set; }
        public string CLIENT_SIGN_DONE { get; set; }
        public string CG_SIGN_DONE { get; set; }
        public string SHIFT_NOTE_DONE { get; set; }
        public string BREAK_TIME_DONE { get; set; }
        public string IS_PHOTO_CAPTURED { get; set; }
        public string IsAllVitalsAdded { get; set; }

        // the date box shows day, month (converter) and year
        public DateTime SCHEDULE_DAY => string.IsNullOrEmpty(SCHEDULE_DATE) ? DateTime.MinValue : SCHEDULE_DATE.ConvertDate();
        /// <summary>
        /// The four-digit year of SCHEDULE_DAY; an empty SCHEDULE_DATE gives DateTime.MinValue and
        /// so "0001".
        /// </summary>
        public string SCHEDULE_MONTH => SCHEDULE_DAY.ToString("yyyy");

        /// <summary>
        /// Any value other than 1 or 2, including negatives, reads "Not Started".
        /// </summary>
        public string SCHEDULE_STATUS_TXT => SCHEDULE_STATUS == 2 ? "Completed" : SCHEDULE_STATUS == 1 ? "In Progress" : "Not Started";

        /// <summary>
        /// e.g. 12.5 gives "12.5 Miles " with its trailing space; null, zero or a negative value
        /// give an empty string.
        /// </summary>
        public string MILEAGE_DESC => MILEAGE > 0 ? $"{MILEAGE} Miles " : "";

        // the answer to "Were you injured during the shift?": the acknowledgement (true) is the "No"
        public string CAREGIVER_SIGN_ACK => IS_CAREGIVER_SIGN_ACK == null ? "" : IS_CAREGIVER_SIGN_ACK.Value ? "No" : "Yes";
    }
}
