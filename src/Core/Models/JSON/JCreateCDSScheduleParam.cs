/*
 * Request to create a schedule for a client under an agency number and a job type, with planned
 * start and end dates and times.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCreateCDSScheduleParam:JBaseParams
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int ClientId { get; set; }

        [DataMember]
        public int AgencyNo { get; set; }

        [DataMember]
        public int JobType { get; set; }

        /// <summary>
        /// The planned dates and times are strings that default to null, so their format is set by
        /// whatever reads them and not by this class.
        /// </summary>
        [DataMember]
        public string PlannedStartDate { get; set; } = null;

        [DataMember]
        public string PlannedEndDate { get; set; } = null;

        [DataMember]
        public string PlannedStartTime { get; set; } = null;

        [DataMember]
        public string PlannedEndTime { get; set; } = null;
    }
}
