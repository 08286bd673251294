/*
 * Sends a client number and a schedule number, the same pair that JSaveADLIADLParam carries.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JGetADLIADLParam : JBaseParams
    {
        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public int ScheduleNo { get; set; }
    }
}
