/*
 * Sends one schedule's screening answers for saving, wrapped as XML in FormData.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JUpdateCOVIDQuestionParam : JBaseParams
    {
        [DataMember]
        public JCOVIDQuestionXMLData FormData { get; set; }

        [DataMember]
        public int ScheduleNo { get; set; }
    }
}
