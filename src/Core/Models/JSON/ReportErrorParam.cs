/*
 * Sends a list of error log rows with a user description and a flag for cases the user reported.
 */
using System.Runtime.Serialization ;
using System.Collections.Generic;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JErrorReport : JBaseParams
    {
        [DataMember]
        public List<JErrorLog> ERROR_LIST { get; set; }

        [DataMember]
        public string USERLOG_DESCRIPTION { get; set; }

        [DataMember]
        public bool IS_USER_REPORTED { get; set; }
    }

    /// <summary>
    /// This class has no [DataContract], so serializers that honour data contracts ignore its
    /// [DataMember] marks and take all of its public properties.
    /// </summary>
    public class JErrorLog
    {
        [DataMember]
        public string MODULE { get; set; }

        [DataMember]
        public string FUNCTION_NAME { get; set; }

        [DataMember]
        public string LOG_TIME { get; set; }

        [DataMember]
        public string LOG_DESCRIPTION { get; set; }
    }
}
