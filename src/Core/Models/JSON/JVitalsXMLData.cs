/*
 * Holds vital readings as one XML string, sent as FormData when vitals are saved.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    public class JVitalsXMLData
    {
        [DataMember]
        public string XML_DATA { get; set; }
    }
}
