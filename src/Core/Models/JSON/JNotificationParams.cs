
/*
 * Holds a reference type and ID sent in, and defines an empty response type.
 */
namespace DraveTo.Core.Models.JSON
{
    public class JNotificationParams : JBaseParams
    {
        public string ReferenceType { get; set; }

        public int ReferenceId { get; set; }
    }

    public class JProcessNotificationResponse : JBaseResponse
    { }
}
