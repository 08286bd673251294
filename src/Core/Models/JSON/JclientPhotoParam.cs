using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    /// <summary>
    /// Under [DataContract] only [DataMember] members are serialized, so a new field needs the
    /// attribute.
    /// </summary>
    [DataContract]
    public class JclientPhotoParam : JBaseParams
    {
        [DataMember]
        public int ClientNo { get; set; }

        /// <summary>
        /// Name of the File after being saved in the server
        /// </summary>
        [DataMember]
        public String File_name { get; set; }
        
        /// <summary>
        /// Comments added by user
        /// </summary>
        [DataMember]
        public String Comments { get; set; }

        /// <summary>
        /// DateTime at which image is taken
        /// </summary>
        [DataMember]
        public String PhotoTakenDate { get; set; }

        /// <summary>
        /// base64 of the image
        /// </summary>
        [DataMember]
        public String Base64Imagestring { get; set; }

        [DataMember]
        public int ScheduleNo { get; set; }

        [DataMember]
        public bool IsScheduleReq { get; set; }

    }

    [DataContract]
    public class JclientPhotoResponse : JBaseResponse
    {
        [DataMember]
        public List<JClientPhoto> ClientImageslst { get; set; }
    }

    /// <summary>
    /// One client photo. It is used in responses, with the bytes in ClientImagesData, and for
    /// sending, with ClientPhotoBase64.
    /// </summary>
    [DataContract]
    public class JClientPhoto
    {
        [DataMember]
        public Byte[] ClientImagesData { get; set; }

        [DataMember]
        public string ClientPhotoFileName { get; set; }
        
        [DataMember]
        public int ClientNo { get; set; }

        /// <summary>
        /// NOTE: Added to Send Client image to Server as base64
        /// This Property is Only used to send Image to server and not to get it from Server
        /// Get Image Data them from ClientImagesData Instead
        /// </summary>
        [DataMember]
        public string ClientPhotoBase64 { get; set; }

        [DataMember]
        public string PhotoTakenDate { get; set; }

        [DataMember]
        public string Comments { get; set; }
    }
}
