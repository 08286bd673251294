/*
 * Holds one question row, grouped by section ID and name, with its answer value, score and
 * comments; it is the list element of both the ADL/IADL save parameter and the response.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JAdlIadl
    {
        [DataMember]
        public int SectionID { get; set; }
        [DataMember]
        public string SectionName { get; set; }
        [DataMember]
        public int AdlIadlIndexId { get; set; }
        [DataMember]
        public string QuestionDesc { get; set; }
        /// <summary>
        /// Nothing here makes Comments required when this flag is true.
        /// </summary>
        [DataMember]
        public bool IsDescriptionRequired { get; set; }
        [DataMember]
        public int AdlIadlValue { get; set; }
        [DataMember]
        public int Score { get; set; }
        [DataMember]
        public string Comments { get; set; }
    }
}
