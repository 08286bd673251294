using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JNotificationTokenParam : JBaseParams
    {
        /// <summary>
        /// Gets or sets the firebase notificationtoken.
        /// </summary>
        /// <value>The firebase token.</value>
        [DataMember]
        public string NotificationToken { get; set; }

        /// <summary>
        /// Travels in the same request as the token it describes.
        /// </summary>
        [DataMember]
        public bool IsTokenUpdatedToserver { get; set; }
    }

    /// <summary>
    /// Differs from JNotificationTokenParam only in the property name, so the JSON key is
    /// GCM_TOKEN, not NotificationToken.
    /// </summary>
    [DataContract]
    public class JNotificationTokenParams : JBaseParams
    {
        /// <summary>
        /// Gets or sets the firebase notificationtoken.
        /// </summary>
        /// <value>The firebase token.</value>
        [DataMember]
        public string GCM_TOKEN { get; set; }
    }

    /// <summary>
    /// Adds nothing to JBaseResponse; only the base fields come back.
    /// </summary>
    [DataContract]
    public class JNotificationTokenResponse : JBaseResponse
    { }

    [DataContract]
    public class JGCMNotificationTokenParams : JBaseParams
    {

        /// <summary>
        /// An identifier sent in the response to correspond with and identify the
        /// message. 
        /// If device has to send the notification token,then MessageID="NA".
        /// If the device has recieved the message and sends ack for it then MessageID="MessageId" 
        /// </summary>
        [DataMember]
        public string MessageID { get; set; }


        /// <summary>
        /// Gets a value indicating whether this request is from mobile.
        /// </summary>
        /// <value><c>true</c> if this instance is from mobile; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool IS_FROM_MOBILE { get; set; }

    }
}
