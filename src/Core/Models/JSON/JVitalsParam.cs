/*
 * Saves vitals by sending the readings as XML in FormData along with a separate CL_VITALS_SIGN
 * string.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JVitalsParam:JBaseParams
    {
        [DataMember]
        public JVitalsXMLData FormData { get; set; }
        
        [DataMember]
        public string CL_VITALS_SIGN { get; set; }

    }
}
