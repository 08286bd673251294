using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Extra data sent with a schedule action. ACTIONTYPE selects which of the other fields apply.
    /// Because items in the activity fields are split on commas, a single item must not contain a
    /// comma. Coordinates and device time are strings passed on as given.
    /// </summary>
    [DataContract]
    public class JScheduleOtherInfo : JBaseParams
    {
        /// <summary>
        /// Schedule ID
        /// </summary>
        [DataMember]
        public int SCHEDULE_ID { set; get; }

        /// <summary>
        /// 2 Daily Activity, 4 Mileage,8 Mileage and Daily Activity,
        /// 16 For Signature
        /// </summary>
        [DataMember]
        public int ACTIONTYPE { set; get; }

        /// <summary>
        /// Mileage .
        /// </summary>
        [DataMember]
        public int MILEAGE { set; get; }

        /// <summary>
        /// ','(Comma) separated Daily activity
        /// </summary>
        [DataMember]
        public string DAILY_ACTIVITY { set; get; }

        /// <summary>
        /// ','(Comma) separated Daily decline activity
        /// </summary>
        [DataMember]
        public string DAILY_ACTIVITY_DECLINED { set; get; }

        /// <summary>
        /// Daily Decline reason
        /// </summary>
        [DataMember]
        public string DAILY_ACTIVITY_DECLINED_REASON { set; get; }

        /// <summary>
        /// Is Daily Activity Performed. (For Future Use)
        /// </summary>
        [DataMember]
        public bool DAILY_ACTIVITY_COMPLETED { set; get; }

        /// <summary>
        /// Signatue in XML Format 
        /// </summary>
        [DataMember]
        public string SIGNATURE { set; get; }

        /// <summary>
        /// Device time while checking out.
        /// </summary>
        [DataMember]
        public string SIGNATURE_DEVICE_TIME { set; get; }

        /// <summary>
        /// Signature Latitude
        /// </summary>
        [DataMember]
        public string SIGNATURE_LATITUDE { set; get; }

        /// <summary>
        /// Signature Longitude
        /// </summary>
        [DataMember]
        public string SIGNATURE_LONGITUDE { set; get; }
    }
}
