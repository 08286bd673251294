using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Reply to JScheduleUpdate that echoes SCHEDULE_ID and ACTIONTYPE. Read TEMP_VAL before
    /// trusting ACTION_TIME, because only 1 marks success.
    /// </summary>
    [DataContract]
    public class JScheduleUpdateResponse:JBaseResponse
    {
        /// <summary>
        /// Schedule Id to Update.
        /// </summary>
        [DataMember]
        public int SCHEDULE_ID { set; get; }

        /// <summary>
        /// Action Type 0 for Check-in, 1 for Check-out.
        /// </summary>
        [DataMember]
        public int ACTIONTYPE { set; get; }

        /// <summary>
        /// Action Time.
        /// </summary>
        [DataMember]
        public string ACTION_TIME { set; get; }

        /// <summary>
        /// Message Notification.
        /// </summary>
        [DataMember]
        public string ACTION_MESSAGE { set; get; }

        /// <summary>
        /// Used for Error code identification, if -1 means system Error, if 0 means ACTION done by another device.
        /// If 1, success.
        /// </summary>
        [DataMember]
        public int TEMP_VAL { set; get; }
    }
}
