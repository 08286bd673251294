/*
 * Data contracts for recording an action on a schedule. JScheduleUpdateParams sends the schedule
 * key, device time, device coordinates and any location error. JSchedulesUpdateResponse echoes the
 * ScheduleId together with a performed time and a message code and text.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    #region Parameter Class

    [DataContract]
    public class JScheduleUpdateParams:JBaseParams
    {
        [DataMember]
        public int ScheduleId { get; set; }

        [DataMember]
        public string DeviceTime { get; set; }

        [DataMember]
        public string Latitude { get; set; }

        [DataMember]
        public string Longitude { get; set; }

        [DataMember]
        public string LocationErrorMsg { get; set; }

        /// <summary>
        /// ActionType is a plain int; the value decides the kind of action, and this type does not
        /// define those values.
        /// </summary>
        [DataMember]
        public int ActionType { get; set; }

        [DataMember]
        public string ClientLatitude { get; set; }

        [DataMember]
        public string ClientLongitude { get; set; }

        [DataMember]
        public bool IsClientAppCheckInOut { get; set; }
    }

    #endregion

    #region Response Class

    [DataContract]
    public class JSchedulesUpdateResponse :JBaseResponse
    {
        [DataMember]
        public int ScheduleId { get; set; }

        [DataMember]
        public string TaskPerformedTime { get; set; }

        [DataMember]
        public string MessageDesc { get; set; }

        [DataMember]
        public int MessageCode { get; set; }

        [DataMember]
        public string ValidationResponse { get; set; }
    }

    #endregion
}
