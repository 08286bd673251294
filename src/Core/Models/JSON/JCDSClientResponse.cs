/*
 * Response that wraps the client list; the list starts as null, so check it before iterating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCDSClientResponse:JBaseResponse
    {
        [DataMember]
        public List<JCDSClient> CDSClientList { get; set; } = null;
    }
}
