/*
 * Request for the client list, scoped by a company ID on top of the base parameters.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCDSClientParam:JBaseParams
    {
        [DataMember]
        public int CompanyId { get; set; }
    }
}
