using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Schedule details. Dates, times and coordinates are strings passed on as sent, so the caller
    /// must parse and check them. CLIENT_POC_TYPE names its wire field explicitly, so renaming that
    /// property keeps the wire name. Every other DataMember is serialized under its property name,
    /// and renaming one changes the field that clients read. DAILY_ACTIVITY has no initializer and
    /// stays null unless set, so check it before iterating. Numeric fields default to 0 when
    /// absent, which for STATUS, SCHEDULE_STATUS and SCHEDULE_TYPE is also a listed value, so an
    /// absent field reads the same as that value.
    /// </summary>
    [DataContract]
    public class JScheduleResponse: JBaseResponse
    {
        /// <summary>
        /// Schedule Number.
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// Client Number.
        /// </summary>
        public int CLIENT_ID { get; set; }

        /// <summary>
        /// Job Type.
        /// </summary>
        [DataMember]
        public string JOBTYPE { get; set; }

        /// <summary>
        /// Status Comments.
        /// </summary>
        [DataMember]
        public string COMMENTS { get; set; }

        /// <summary>
        /// Schedule Planned Start Time.
        /// </summary>
        [DataMember]
        public string START_TIME { get; set; }

        /// <summary>
        /// Schedule Planned End Time.
        /// </summary>
        [DataMember]
        public string END_TIME { get; set; }

        /// <summary>
        /// Schedule Planned Date.
        /// </summary>
        [DataMember]
        public string SCHEDULE_DATE { get; set; }

        /// <summary>
        /// Caregiver Check-In Time. (Set from this mobile device)
        /// </summary>
        [DataMember]
        public string CHECKIN_TIME { get; set; }

        /// <summary>
        /// Caregiver Check-Out Time. (Set from this mobile device)
        /// </summary>
        [DataMember]
        public string CHECKOUT_TIME { get; set; }

        /// <summary>
        ///  Caregiver Check-In Latitude via GPS (Set from this mobile device GPS)
        /// </summary>
        [DataMember]
        public string CHECKIN_LATITUDE { get; set; }

        /// <summary>
        ///  Caregiver Check-In Longitude via GPS (Set from this mobile device GPS)
        /// </summary>
        [DataMember]
        public string CHECKIN_LONGITUDE { get; set; }

        /// <summary>
        ///  Caregiver Check-Out Latitude via GPS (Set from this mobile device GPS)
        /// </summary>
        [DataMember]
        public string CHECKOUT_LATITUDE { get; set; }

        /// <summary>
        ///  Caregiver Check-Out Longitude via GPS (Set from this mobile device GPS)
        /// </summary>
        [DataMember]
        public string CHECKOUT_LONGITUDE { get; set; }

        /// <summary>
        /// Client's Adjusted time.
        /// </summary>
        [DataMember]
        public string EDITED_HOURS { get; set; }

        /// <summary>
        /// Mileage.
        /// </summary>
        [DataMember]
        public int MILEAGE { get; set; }

        /// <summary>
        /// Schedule Status.
        /// </summary>
        [DataMember]
        public int STATUS { get; set; }

        /// <summary>
        /// To store the Daily activities
        /// </summary>
        [DataMember]
        public List<JDailyTask> DAILY_ACTIVITY { get; set; }

        /// <summary>
        /// Signature XML Data
        /// </summary>
        [DataMember]
        public string SIGNATURE { set; get; }

        /// <summary>
        /// Signature Latitude
        /// </summary>
        [DataMember]
        public string SIGNATURE_LATITUDE { set; get; }

        /// <summary>
        /// Signature longitude
        /// </summary>
        [DataMember]
        public string SIGNATURE_LONGITUDE { set; get; }

        /// <summary>
        /// To Store the Client No
        /// </summary>
        [DataMember]
        public int CLIENT_NO { set; get; }

        /// <summary>
        /// To Store the Client Name
        /// </summary>
        [DataMember]
        public string CLIENT_NAME { set; get; }

        /// <summary>
        /// To Store the Schedule status.
        /// 0 - not scheduled
        /// 1 - emergency
        /// 2 - Open
        /// </summary>
        [DataMember]
        public int SCHEDULE_STATUS { set; get; }

        /// <summary>
        /// To store the schedule type.
        /// 0 - Normal
        /// 1 - CDS
        /// </summary>
        [DataMember]
        public int SCHEDULE_TYPE { set; get; }

        /// <summary>
        /// To Store the client Lat.
        /// </summary>
        [DataMember]
        public string CLIENT_LATITUDE { set; get; }

        /// <summary>
        /// To store the client Long.
        /// </summary>
        [DataMember]
        public string CLIENT_LONGITUDE { set; get; }

        /// <summary>
        /// Check Source
        /// </summary>
        [DataMember]
        public int CHECKOUT_SOURCE { set; get; }

        /// <summary>
        /// If Patient Then True, else False/
        /// </summary>
        [DataMember(Name = "CLIENT_POC_TYPE")]
        public bool CLIENT_POC_TYPE { set; get; }


        /// <summary>
        /// Free-text reason. Null when not sent.
        /// </summary>
        [DataMember]
        public string TASK_REASON { get; set; }


        ///// <summary>
        ///// True, if have option to check in from payer into schedule, else False.
        ///// </summary>
        [DataMember]
        public bool CAN_CHECK_IN_PAYER_FLAG { set; get; }

        /// <summary>
        /// Name of the agency. Null when not sent.
        /// </summary>
        [DataMember]
        public string AGENCY_NAME { set; get; }
    }
}
