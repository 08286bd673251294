/*
 * Pairs a maximum visit count with a description; both member names stay lower-case as written.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JClientShifts
    {
        [DataMember]
        public int maxVisits { get; set; }

        [DataMember]
        public string description { get; set; }
    }
}
