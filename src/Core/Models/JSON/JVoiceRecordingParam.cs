/*
 * Request data asks for a schedule's voice recording by number; response data returns the audio as
 * raw bytes plus its Amazon storage path.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JVoiceRecodingParam : JBaseParams
    {
        [DataMember]
        public int ScheduleNO { set; get; }
    }

    [DataContract]
    public class JVoiceRecordingResponse : JBaseResponse
    {
        [DataMember]
        public byte[] AudioFile { set; get; }

        [DataMember]
        public string AmazonFilePath { set; get; }
    }
}
