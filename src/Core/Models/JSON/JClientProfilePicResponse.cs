/*
 * Response that carries the profile picture as a string, which is null until set.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JClientProfilePicResponse : JBaseResponse
    {
        [DataMember]
        public string ClientProfilePic { set; get; } = null;
    }
}
