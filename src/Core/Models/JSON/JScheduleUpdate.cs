using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Check-in or check-out request. ACTION_DEVICE_TIME holds the device clock as a string, and
    /// coordinates are strings. LOCATION_ERRORMSG_DESC carries location error text.
    /// </summary>
    [DataContract]
    public class JScheduleUpdate: JBaseParams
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
        public string ACTION_DEVICE_TIME { set; get; }

        /// <summary>
        /// Latitude.
        /// </summary>
        [DataMember]
        public string ACTION_LATITUDE { set; get; }

        /// <summary>
        /// Longitude.
        /// </summary>
        [DataMember]
        public string ACTION_LONGITUDE { set; get; }

        /// <summary>
        /// Location Error Description.
        /// </summary>
        [DataMember]
        public string LOCATION_ERRORMSG_DESC { set; get; }
    }
}
