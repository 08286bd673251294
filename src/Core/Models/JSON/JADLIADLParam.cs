/*
 * Carries a schedule number, a client number and a list of JAdlIadl answers, sent to the server
 * together.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
namespace DraveTo.Core.Models.JSON
{
	[DataContract]
	public class JSaveADLIADLParam : JBaseParams
	{
		[DataMember]
		public int ScheduleNo
		{
			get;
			set;
		}

		[DataMember]
		public int ClientNo
		{
			get;
			set;
		}

		[DataMember]
		public List<JAdlIadl> Adl_iadl_list
		{
			get;
			set;
		}
	}
}
