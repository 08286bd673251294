/*
 * Request to register a device for a client login; unlike most requests here it does not extend
 * the base parameters and carries its own company ID, credentials, device info and notification
 * token.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JDeviceRegistrationForClientParams
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public string LoginID { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public JDeviceInfo JDeviceInfo { get; set; }

        [DataMember]
        public string NotificationToken { get; set; }
    }
}
