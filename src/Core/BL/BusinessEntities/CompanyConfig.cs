/*
 * Holds per-company settings in one SQLite row keyed by a caller-set ID. Many members come in
 * pairs, an INCLUDE flag and a MANDATORY flag for the feature named in them. Other members set
 * schedule day ranges, session timeout, grace periods and location checks.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class CompanyConfig :IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        [MaxLength(200)]
        public string COMPANY_NAME { get; set; }
        /// <summary>
        /// Day counts are plain ints; nothing here bounds them, so zero or negative values are
        /// accepted.
        /// </summary>
        public int PAST_DAY_SCHEDULES { get; set; }
        public int FUTURE_DAY_SCHEDULES { get; set; }
        public int SESSION_TIMEOUT_LIMIT { get; set; }
        public bool CLIENT_LOC_VALIDATION_REQUIRED { get; set; }
        /// <summary>
        /// A plain int with no unit recorded here. Read it together with
        /// CLIENT_LOC_VALIDATION_REQUIRED and ENFORCE_MAX_DISTANCE_VERIFICATION.
        /// </summary>
        public int MAX_DISTANCE_RANGE { get; set; }
        public bool AIDE_TASKS_INCLUDE { get; set; }
        public bool AIDE_TASKS_MANDATORY { get; set; }
        public bool ADL_IADL_INCLUDE { get; set; }
        public bool ADL_IADL_MANDATORY { get; set; }
        public bool CLIENT_SIGN_INCLUDE { get; set; }
        public bool CLIENT_SIGN_MANDATORY { get; set; }
        public bool CAREGIVER_SIGN_INCLUDE { get; set; }
        public bool CAREGIVER_SIGN_MANDATORY { get; set; }
        public bool CAREGIVER_ACK_INCLUDE { get; set; }
        public bool CAREGIVER_ACK_MANDATORY { get; set; }
        public bool SHIFT_NOTES_INCLUDE { get; set; }
        public bool SHIFT_NOTES_MANDATORY { get; set; }
        public bool MILEAGE_INCLUDE { get; set; }
        public bool MILEAGE_MANDATORY { get; set; }
        /// <summary>
        /// Unlike the flags around it, BREAK_TIME_INCLUDE has no MANDATORY partner.
        /// </summary>
        public bool BREAK_TIME_INCLUDE { get; set; }
        public bool DESTINATION_INCLUDE { get; set; }
        public bool DESTINATION_MANDATORY { get; set; }
        public bool IS_BREAK_TIME_AUTO { get; set; }
        public bool USE_FINAL_CHECKOUT_TIME { get; set; }
        public bool ENABLE_ACTIVITY_SEQUENCE { get; set; }
        public DateTime? TIME_STAMP { get; set; }
        public int CHECK_IN_GRACE_PERIOD { get; set; }
        public int CHECK_OUT_GRACE_PERIOD { get; set; }
        public bool ENFORCE_MAX_DISTANCE_VERIFICATION { get; set; }
        /// <summary>
        /// SKIP_LOCATION_VERIFICATION and ENFORCE_MAX_DISTANCE_VERIFICATION are independent
        /// columns, so both can be true; nothing here decides which one applies.
        /// </summary>
        public bool SKIP_LOCATION_VERIFICATION { get; set; }
        public bool CAN_CHECK_IN_CHECK_OUT { get; set; }
        public bool SCHEDULE_NOTE_INCLUDE { get; set; }
        public bool POC_TYPE_INCLUDE { get; set; }
        /// <summary>
        /// Photo settings use three separate flags: include, show and mandatory.
        /// </summary>
        public bool CLIENT_PHOTO_INCLUDE { get; set; }
        public bool SHOW_CLIENT_PHOTO { get; set; }
        public bool CLIENT_PHOTO_MANDATORY { get; set; }
        public bool SHOW_CLIENT_SHIFT_NOTES { get; set; }
        public bool VITALS_INCLUDE { get; set; }
        public bool VITALS_MANDATORY { get; set; }
        public string VITAL_SIGN { get; set; }

        public bool TaskNotDoneInclude { get; set; }
        public bool TaskNotDoneMandatory { get; set; }

        public bool PocAckInclude { get; set; }
        public bool PocAckMandatory { get; set; }

        /// <summary>
        /// Keep member names as written, since sqlite-net uses them as column names and renaming
        /// one changes the column it maps to.
        /// </summary>
        public bool SurveryQuestionInclude { get; set; }
        public bool SurveyQuestionMandatory { get; set; }

        public bool TaskDeclinedInclude { get; set; }
        public bool TaskDeclinedMandatory { get; set; }
        public bool CanCreateCDSSchedule { get; set; }

        public bool COVID19Include { get; set; }
        public bool COVID19Mandatory { get; set; }

        public bool VoiceRecordingInclude { get; set; }
        public bool VoiceRecordingMandatory { get; set; }

        public bool PatientIdentificationInclude { get; set; }
        public bool PatientIdentificationMandatory { get; set; }

        public string patientIdentifier { get; set; }
        /// <summary>
        /// A string, not a bool like the other flags, so its values are whatever the writer
        /// supplies.
        /// </summary>
        public string HideClientDetails { get; set; }

        public bool IsCgbadgeEnabled { get; set; }

        public bool AbleToAnswerSurveyAndAideTAsk { get; set; }
    }
}
