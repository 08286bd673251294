/*
 * Vital readings for a schedule and a client; each reading is held as a string, so its units and
 * format come from the stored value and are not checked here.
 */
using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JGetVitalResponse: JBaseResponse
    {
        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public string TemperatureValue { get; set; }

        [DataMember]
        public string BpValue { get; set; }

        [DataMember]
        public string BloodGulcoseValue { get; set; }

        [DataMember]
        public string O2SatValue { get; set; }

        [DataMember]
        public string Weightvalue { get; set; }

        [DataMember]
        public string PulseValue { get; set; }

        /// <summary>
        /// The time the readings were added is nullable, so a response can omit it.
        /// </summary>
        [DataMember]
        public DateTime? AddedOn { get; set; }
    }
}
