/*
 * Data contracts for listing clients and their schedules. JClientsSchedulesParams adds user and
 * client keys to the inherited UserParams. JClientsSchedulesResponse returns three separate lists
 * of clients, schedules and client addresses. The lists hold no references to each other, so any
 * pairing between them has to be done by comparing key values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    #region Base Parameter Class

    [DataContract]
    public class JClientsSchedulesParams:JBaseParams
    {
        /// <summary>
        /// UserId and UserNo repeat fields that also exist in the inherited UserParams; the two
        /// copies are serialized separately and this type does not keep them in sync.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public int UserNo { get; set; }

        [DataMember]
        public int ClientNo { get; set; }

    }

    #endregion

    #region Client Schedule Response Classes

    [DataContract]
    public class JClientsSchedulesResponse:JBaseResponse
    {
        /// <summary>
        /// The constructor assigns nothing, so all three lists are null until they are set.
        /// </summary>
        public JClientsSchedulesResponse()
        { }

        [DataMember]
        public List<JClientInfo> Clients { get; set; }

        [DataMember]
        public List<JScheduleInfo> Schedules { get; set; }

        [DataMember]
        public List<JClientAddress> ClientAddress { get; set; }
    }

    [DataContract]
    public class JClientInfo
    {
        [DataMember]
        public int ClientNo { get; set; }

        [DataMember]
        public string ClientId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string Gender { get; set; }

        [DataMember]
        public string DOB { get; set; }

        [DataMember]
        public string Address_L1 { get; set; }

        [DataMember]
        public string Address_L2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Zip { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Coordinates are strings, so no numeric range is checked here, and a consumer must parse
        /// them before using them as numbers.
        /// </summary>
        [DataMember]
        public string ClientLatitude { get; set; }

        [DataMember]
        public string ClientLongitude { get; set; }

        /// <summary>
        /// A byte, so only values 0 through 255 can be carried.
        /// </summary>
        [DataMember]
        public byte ClientPoc { get; set; }

        [DataMember]
        public string ClientAddressNotes { get; set; }

        [DataMember]
        public string ClientDirection { get; set; }

        [DataMember]
        public int CaseManagerNo { get; set; }

        [DataMember]
        public string CaseManagerCode { get; set; }
        [DataMember]
        public string CaseManagerFirstName { get; set; }
        [DataMember]
        public string CaseManagerLastName { get; set; }
    }

    [DataContract]
    public class JScheduleInfo
    {
        [DataMember]
        public int CaregiverId { get; set; }

        [DataMember]
        public int ScheduleID { get; set; }

        [DataMember]
        public int Client_No { get; set; }

        [DataMember]
        public string JobType { get; set; }

        /// <summary>
        /// The times and the date are strings, so their format is whatever the producer writes;
        /// nothing here parses or validates them.
        /// </summary>
        [DataMember]
        public string PlannedStartTime { get; set; }

        [DataMember]
        public string PlannedEndTime { get; set; }

        [DataMember]
        public string ScheduleDate { get; set; }

        /// <summary>
        /// Status is a plain int, and this type gives no meaning to its values.
        /// </summary>
        [DataMember]
        public int Status { get; set; }

        [DataMember]
        public string ActualStartTime { get; set; }

        [DataMember]
        public string ActualEndTime { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }

    }

    #endregion Client Schedule Response Classes
}
