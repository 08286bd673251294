/*
 * Sends the app's version string and an integer platform code when asking about updates.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JAppUpdateParam : JBaseParams
    {
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public int PlatformContext { get; set; }
    }
}
