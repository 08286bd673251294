using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Update token parameters.
    /// </summary>
    public class JUpdateTokenParams:JBaseParams
    {
        /// <summary>
        /// GCM APNS WIN Token
        /// </summary>
        [DataMember]
        public string GCM_APNS_WIN_Token { get; set; }

        /// <summary>
        /// Employee Id
        /// </summary>
        [DataMember]
        public int EmployeeId { get; set; }

        /// <summary>
        /// Auth token
        /// </summary>
        [DataMember]
        public string Authtoken { get; set; }

        /// <summary>
        /// Application type
        /// </summary>
        [DataMember]
        public string AppType { get; set; }

        /// <summary>
        /// Application token
        /// </summary>
        [DataMember]
        public string AppToken { get; set; }

        /// <summary>
        /// Base URL
        /// </summary>
        [DataMember]
        public string Base_Url { get; set; }

        /// <summary>
        /// Application platform
        /// </summary>
        [DataMember]
        public string AppPlatform{ get; set; }
    }

    /// <summary>
    /// Json update token parameters response.
    /// </summary>
    public class JUpdateTokenParamsResponse:JBaseResponse
    {
    }
}
