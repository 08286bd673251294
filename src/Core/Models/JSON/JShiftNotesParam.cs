/*
 * Request for a client's shift notes, identified by client number and company ID.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JShiftNotesParam: JBaseParams
    {
        [DataMember]
        public int ClientNo { set; get; }

        [DataMember]
        public int CompanyId { set; get; }
    }
}
