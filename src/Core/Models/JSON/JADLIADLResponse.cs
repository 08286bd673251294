/*
 * Returns the JAdlIadl entries as a list on top of JBaseResponse's members.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JADLIADLResponse : JBaseResponse
    {
        [DataMember]
        public List<JAdlIadl> AdlIadlList { get; set; }
    }
}
