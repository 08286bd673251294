/*
 * JSON data contracts: a response carries an integer TempValue and a JError with a code, a message
 * and an integer context.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JError
    {
        [DataMember]
        public int ResponseCode { get; set; }
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public int Context { get; set; }
    }

    [DataContract]
    public class JBaseResponse
    {
        public JBaseResponse()
        {
            // Error is created here, so a newly built response never has a null Error.
            Error = new JError();
        }

        [DataMember]
        public JError Error { get; set; }

        [DataMember]
        public int TempValue { get; set; }
    }
}
