/*
 * Holds screening answers as one XML string, sent as FormData when the questions are updated.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    public class JCOVIDQuestionXMLData
    {
        [DataMember]
        public string XML_DATA { get; set; }
    }
}
