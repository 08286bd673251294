/*
 * Authentication result that extends the shared response base with a company ID, a user number, an
 * authenticated flag, a context value and an access token.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JAuthenticateCGRespose:JBaseResponse
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int UserNo { get; set; }

        [DataMember]
        public bool IsAuthenticated { get; set; }

        [DataMember]
        public int Context { get; set; }

        [DataMember]
        public string BrareMexAPIAccessToken { get; set; }
    }
}
