/*
 * Returns one enabled flag on top of JBaseResponse's members.
 */
using System.Runtime.Serialization ;
namespace DraveTo.Core.Models.JSON
{
	[DataContract]
	public class JHasBrowsernotificationEnabledResponse : JBaseResponse
	{
		[DataMember]
		public bool IsEnabled { get; set; }	
	}
}
