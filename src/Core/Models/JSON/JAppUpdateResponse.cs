using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JAppUpdateResponse : JBaseResponse
    {
        /// <summary>
        /// The new Version number available on App Store/Play Store. This info will be 
        /// displayed to user if IsAppUpdateMandatory=true or on user request.
        /// </summary>
        [DataMember]
        public string NewAppVersion { get; set; }

        /// <summary>
        /// Read this together with UpdateWarningCounter. Its summary explains when the mandatory
        /// message shows.
        /// </summary>
        [DataMember]
        public bool IsAppUpdateMandatory { get; set; }
        /// <summary>
        /// This counter will be incremented each time new version is available and 
        /// just show message each time user opens app.
        /// IsAppUpdateMandatory will suggest to show mandatory message only when this count reaches 0. 
        /// -1 Means it is not set.
        /// </summary>
        [DataMember]
        public int UpdateWarningCounter { get; set; }
        /// <summary>
        /// Message send by server to display while Navigating user to store 
        /// for App update.
        /// </summary>
        [DataMember]
        public string AppUpdateMessage { get; set; }
        /// <summary>
        /// Separate from IsAppUpdateMandatory: a newer version can exist without the update being
        /// mandatory.
        /// </summary>
        [DataMember]
        public bool IsNewVersonAvailable { get; set; }
    }
}
