/*
 * Request body for authentication that adds a password to the shared base parameters.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JAuthenticateCGParams : JBaseParams
    {
        [DataMember]
        public string Password { get; set; }
    }
}
