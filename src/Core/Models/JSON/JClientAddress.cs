/*
 * Holds one client address with its coordinates as strings, a contact phone and notes, tied to a
 * client number.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// This class has no [DataContract], so serializers that honour data contracts ignore its
    /// [DataMember] marks and take all of its public properties.
    /// </summary>
    public class JClientAddress
    {
        [DataMember]
        public string ClientFullAddress { get; set; } 
        
        [DataMember]
        public string ClientLatitude { get; set; } 
        
        [DataMember]
        public string ClientLongitude { get; set; }
        
        [DataMember]
        public string AddressType { get; set; }
        
        [DataMember]
        public string Phone { get; set; }
        
        [DataMember]
        public string Notes { get; set; }
        
        [DataMember]
        public int ClientNo { get; set; }
    }
}
