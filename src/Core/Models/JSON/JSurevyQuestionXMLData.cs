/*
 * Holds survey answers as one XML string, sent as FormData when survey questions are updated.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    public class JSurevyQuestionXMLData
    {
        [DataMember]
        public string XML_DATA { get; set; }
    }
}
