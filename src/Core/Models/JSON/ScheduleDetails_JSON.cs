/*
 * Data contracts for one schedule's details. JscheduleDetailsInfoParam selects the schedule by
 * ScheduleId alongside the inherited UserParams. JScheduleDetailsResponse returns the schedule's
 * times, check-in and check-out coordinates, client position and notes. It also returns a set of
 * progress and permission flags.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    #region Base Parameter Class

    [DataContract]
    public class JscheduleDetailsInfoParam :JBaseParams
    {
        [DataMember]
        public int ScheduleId { get; set; }        

        [DataMember]
        public bool IsTaskDone { get; set; }
    }

    #endregion

    #region Schedule Details Response Class

    [DataContract]
    public class JScheduleDetailsResponse:JBaseResponse
    {
        /// <summary>
        /// CaregiverId is a string here but an int in JScheduleInfo, and the schedule key is
        /// ScheduleNo here but ScheduleID there, so code mapping one to the other must convert and
        /// rename.
        /// </summary>
        [DataMember]
        public string CaregiverId { get; set; }

        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public int Client_No { get; set; }

        [DataMember]
        public string JobType { get; set; }

        [DataMember]
        public string PlannedStartTime { get; set; }

        [DataMember]
        public string PlannedEndTime { get; set; }

        [DataMember]
        public string ScheduleDate { get; set; }

        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public string ActualStartTime { get; set; }

        [DataMember]
        public string ActualEndTime { get; set; }

        /// <summary>
        /// The check-in, check-out and client coordinates are all strings, so comparing them needs
        /// parsing first, and nothing here checks their range.
        /// </summary>
        [DataMember]
        public string CheckInLatitude { get; set; }

        [DataMember]
        public string CheckInLongitude { get; set; }

        [DataMember]
        public string CheckOutLatitude { get; set; }

        [DataMember]
        public string CheckOutLongitude { get; set; }

        [DataMember]
        public string ClientLatitude { get; set; }

        [DataMember]
        public string ClientLongitude { get; set; }

        /// <summary>
        /// A float, so fractional mileage is carried at single precision.
        /// </summary>
        [DataMember]
        public float Mileage { get; set; }

        [DataMember]
        public string ScheduleNote { get; set; }

        [DataMember]
        public string ShiftNote { get; set; }

        [DataMember]
        public bool CanCheckInPayer { get; set; }

        /// <summary>
        /// Nullable, so three states can be sent (true, false, or null for no value), unlike the
        /// plain bool flags that follow.
        /// </summary>
        [DataMember]
        public bool? CaregiverAck { get; set; }

        [DataMember]
        public bool CanCheckIn { get; set; }

        [DataMember]
        public bool CanCheckOut { get; set; }

        /// <summary>
        /// These completion markers are strings, not bools, so they can carry more than two states;
        /// this type does not fix their allowed values.
        /// </summary>
        [DataMember]
        public string IsAideTaskDone { get; set; }

        [DataMember]
        public string IsAIDLTaskDone { get; set; }

        [DataMember]
        public string IsClientSignDone { get; set; }

        [DataMember]
        public string IsCaregiverSignDone { get; set; }

        [DataMember]
        public string IsShiftNoteDone { get; set; }

        [DataMember]
        public string IsBreakTimeDone { get; set; }

        [DataMember]
        public string ClientName { get; set; }

        [DataMember]
        public string CheckInTime { get; set; }

        [DataMember]
        public string CheckOutTime { get; set; }

        [DataMember]
        public string AideTaskReason { get; set; }

        /// <summary>
        /// An int, not a bool, so more than two approval states can be carried.
        /// </summary>
        [DataMember]
        public int IsApproved { get; set; }

        [DataMember]
        public string Destination { get; set; }
        [DataMember]
        public bool ClientPocType { get; set; }
        [DataMember]
        public bool IncludeADLIADL { get; set; }
        [DataMember]
        public bool SkipLocationVerification { get; set; }
        [DataMember]
        public bool IsBreakTimeEnable { get; set; }
        [DataMember]
        public bool IsMileageReimbursed { get; set; }
        [DataMember]
        public bool IsMandatoryTaskDone { get; set; }
        /// <summary>
        /// Follows the same string pattern as the completion markers above, while IsPocAcknowledged
        /// and the members after it are plain bools.
        /// </summary>
        [DataMember]
        public string IsClientPhotoDone { get; set; }
        [DataMember]
        public bool AllowEmptoUploadShiftPic { get; set; }
        [DataMember]
        public string ClientVitalSign { get; set; }
        [DataMember]
        public string IsAllVitalsAdded { get; set; }
        [DataMember]
        public bool IsPocAcknowledged { get; set; }

        [DataMember]
        public bool IsEnableDMAS90 { get; set; }

        [DataMember]
        public bool IsDMAS90Answered { get; set; }

        [DataMember]
        public bool IsCOVID19Answered { get; set; }

        [DataMember]
        public bool IsVoiceRecorded { get; set; }

        [DataMember]
        public bool IsPatientiIdentiferSlected { get; set; }

    }

    #endregion
}
