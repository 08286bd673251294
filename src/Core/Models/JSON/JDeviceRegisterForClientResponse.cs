/*
 * Result of registering a device for a client login, returning the user's IDs, first, last and
 * full names, the company, a home-watch flag, a session timeout and an access token.
 */
using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JDeviceRegisterForClientResponse : JBaseResponse
    {
        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public int UserNo { get; set; }

        /// <summary>
        /// The token number is nullable, so a response can omit it.
        /// </summary>
        [DataMember]
        public Guid? TokenNo { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

		[DataMember]
		public int CompanyId { get; set; }
		
        [DataMember]
		public string CompanyName { get; set; }

        [DataMember]
        public bool IsHomeWatchUser { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public int SessionTimeOut { get; set; }

        [DataMember]
        public string BrareMexAPIAccessToken { get; set; }
    }
}
