/*
 * Returns an integer user ID, an instance string and an activation token that can be null.
 */
using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JDeviceRegistrationResponse : JBaseResponse
    {
        [DataMember]
        public int UserID { get; set; }
        
        [DataMember]
        public string Instance { get; set; }
        
        [DataMember]
        public Guid? ActivationToken { get; set; }
    }
}
