/*
 * Defines three break-time shapes: a returned row, a save request that adds an integer
 * BreakTimeType, and a fetch request keyed only by schedule number.
 */
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
	[DataContract]
	public class JBreakTime
	{
		[DataMember]
		public int ScheduleNo
		{
			get;
			set;
		}

		/// <summary>
		/// Times travel as strings, and no format is checked here.
		/// </summary>
		[DataMember]
		public string BreakStartTime
		{
			get;
			set;
		}

		[DataMember]
		public string BreakEndTime
		{
			get;
			set;
		}
	}

	[DataContract]
	public class JSaveBreakTimeParam : JBaseParams
	{
		[DataMember]
		public int ScheduleNo
		{
			get;
			set;
		}

		[DataMember]
		public string BreakStartTime
		{
			get;
			set;
		}

		[DataMember]
		public string BreakEndTime
		{
			get;
			set;
		}

		[DataMember]
		public int BreakTimeType
		{
			get;
			set;
		}
	}

	[DataContract]
	public class JGetBreakTimeParam : JBaseParams
	{
		[DataMember]
		public int ScheduleNo
		{
			get;
			set;
		}
	}
}
