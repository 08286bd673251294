/*
 * Response that wraps a client's shift notes; the list defaults to null, so check it before
 * iterating.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JClientShiftNotesResponse: JBaseResponse
    {
        [DataMember]
        public List<JClientShiftNotes> ClientShiftNoteslst { set; get; } = null;
    }
}
