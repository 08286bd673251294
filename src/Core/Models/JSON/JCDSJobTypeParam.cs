/*
 * Request for the job types of one client within one company, on top of the base parameters.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCDSJobTypeParam:JBaseParams
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int ClientId { get; set; }
    }
}
