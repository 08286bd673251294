/*
 * Lists broadcast schedule entries; each entry carries a ScheduleID and an IsInterested of the
 * same names and types that JAcknowledgeBroadcastscheduleParam sends back.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
	[DataContract]
	public class JBroadcastScheduleResponse : JBaseResponse
	{
		[DataMember]
		public List<JBroadcastSchedule> BroadcastScheduleList { get; set; }
	}

	[DataContract]
	public class JBroadcastSchedule
	{
		/// <summary>
		/// The date and times are plain strings whose format is set by whoever fills them.
		/// </summary>
		[DataMember]
		public string ScheduleDate { get; set; }

		[DataMember]
		public string StartTime { get; set; }

		[DataMember]
		public string EndTime { get; set; }

		[DataMember]
		public string ClientName { get; set; }

		[DataMember]
		public string JobTypeName { get; set; }

		[DataMember]
		public bool IsInterested { get; set; }

		[DataMember]
		public int ScheduleID { get; set; }
		
		[DataMember]
		public string ClientCity { get; set; }
	}
}
