/*
 * Sends one schedule's survey answers for saving, wrapped as XML in FormData.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JUpdateSurevyQuestionParam : JBaseParams
    {
        [DataMember]
        public JSurevyQuestionXMLData FormData { get; set; }

        [DataMember]
        public int ScheduleNo { get; set; }
    }
}
