/*
 * Data contracts for uploading a voice recording for a schedule and client, with file path, audio
 * text and whether and where the audio was stored on Amazon; the response adds nothing to
 * JBaseResponse.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JUpdateVoiceRecordingParam : JBaseParams
    {
        [DataMember]
        public string VoiceRecordingPath { get; set; }

        [DataMember]
        public int ScheduleId { get; set; }

        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public string AudioFile { get; set; }

        [DataMember]
        public bool IS_AUDIO_UPLOADED_TO_AMAZON { set; get; }

        /// <summary>
        /// The attribute still applies to AUDIO_AMAZON_PATH despite the blank line, so that
        /// property is serialized.
        /// </summary>
        [DataMember]

        public string AUDIO_AMAZON_PATH { set; get; }
    }

    [DataContract]
    public class JUpdateVoiceRecordingresponse : JBaseResponse
    {
    }
}
