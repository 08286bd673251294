/*
 * Response that wraps the job type list; the list stays null unless set, so check it before
 * iterating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JCDSJobTypeResponse:JBaseResponse
    {
        [DataMember]
        public List<JCDSJobType> CDSJobTypeList { get; set; } = null;
    }
}
