/*
 * Returns a file's bytes with its name, creation time, existence flag and version data, in answer
 * to a request keyed by client number.
 */
using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JPocTypeResponse : JBaseResponse
    {
        [DataMember]
        public Byte[] PocTypeData { get; set; }
        [DataMember]
        public String PocTypeFileName { get; set; }
        /// <summary>
        /// This DateTime is not nullable, so when unset it holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        [DataMember]
        public DateTime PocCreatedOn { get; set; }

        [DataMember]
        public bool IS_FILE_EXIST { get; set; }

        /// <summary>
        /// To implement version control mechanism
        /// </summary> 
        [DataMember]
        public bool IsNewStack { get; set; }
        [DataMember]
        public int PocVersionNO { get; set; }
    }

    [DataContract]
    public class JPocTypeParam : JBaseParams
    {
        [DataMember]
        public int ClientNo { get; set; }
    }
}
