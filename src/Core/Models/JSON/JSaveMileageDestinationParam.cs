/*
 * Sends one schedule's mileage, a destination text and a reimbursed flag.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JSaveMileageDestinationParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNo { get; set; }

        /// <summary>
        /// This is a single-precision float with about seven significant digits, so 12.3 is stored
        /// as a near value.
        /// </summary>
        [DataMember]
        public float Mileage { get; set; }

        [DataMember]
        public string DestinationDesc { get; set; }

        [DataMember]
        public bool IsMileageReimbursed { get; set; }
    }
}
