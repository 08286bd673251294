/*
 * JUserRequestData sends past and future schedule limits. JUserData returns the user's profile,
 * company settings, permissions, session and location rules, and a JEmpolyeeSchedule of clients
 * and short schedule rows. The constructors of JUserData and JEmpolyeeSchedule pre-build these
 * nested objects and lists, so a newly constructed instance holds no null there. JClient and
 * JScheduleShort both carry CLIENT_NO, but nothing here joins them.
 */
using System;
using System.Runtime.Serialization;

namespace DraveTo.Core.Models.JSON
{
    [DataContract]
    public class JUserRequestData : JBaseParams
    {
        /// <summary>
        /// These limits are sent as plain ints; JUserData carries a pair with the same names, and
        /// nothing here bounds either one.
        /// </summary>
        [DataMember]
        public int PastScheduleLimit { get; set; }

        [DataMember]
        public int FutureScheduleLimit { get; set; }
    }

    [DataContract]
    public class JUserData : JBaseResponse
    {
        public JUserData()
        {
            // Pre-builds the nested objects so code can set Permissions.ShowTasks or add to
            // Schedules.Clients at once; DataContractSerializer skips constructors when reading,
            // so a payload missing these members can leave them null.
            Permissions = new JUserPermission();
            Schedules = new JEmpolyeeSchedule();
        }
        [DataMember]
        public int UserNo { get; set; }

        /// <summary>
        /// This is a string here, while JDeviceRegistrationResponse.UserID is an int.
        /// </summary>
        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public int UserType { get; set; }

        [DataMember]
        public JUserPermission Permissions { get; set; }
        [DataMember]
        public int PastScheduleLimit { get; set; }

        [DataMember]
        public int FutureScheduleLimit { get; set; }

        [DataMember]
        public int MaxSessionTimeOut { get; set; }

        [DataMember]
        public bool CheckLocationService { get; set; }

        [DataMember]
        public bool CanEditMileage { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string CompanyTimeZone { get; set; }

        /// <summary>
        /// The company time and time zone arrive as strings, and nothing here parses them or
        /// applies the zone.
        /// </summary>
        [DataMember]
        public string companyDateTime { get; set; }

        /// <summary>
        /// This is nullable, so an absent token stays null rather than becoming Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid? ActivationToken { get; set; }

        [DataMember]
        public string DeviceUniqueId { get; set; }

        [DataMember]
        public JEmpolyeeSchedule Schedules { get; set; }


        /// <summary>
        ///  True: For home tool user
        ///  False: all other user
        /// </summary>        
        [DataMember]
        public bool IsHomeToolUser { get; set; }

        /// <summary>
        /// Setting for validating schedules based on the client's location
        /// </summary>
        [DataMember]
        public bool Client_Loc_Validate_Reqired { get; set; }

        /// <summary>
        /// This is a plain int, and no unit or range is checked here.
        /// </summary>
        [DataMember]
        public int Max_Distance_Range { get; set; }
    }

    [DataContract]
    public class JUserPermission
    {
        [DataMember]
        public bool UpdateTimesheet { get; set; }

        [DataMember]
        public bool ShowNotes { get; set; }

        [DataMember]
        public bool ShowTasks { get; set; }
    }

    [DataContract]
    public class JClient
    {
        [DataMember]
        public int CLIENT_NO { get; set; }

        [DataMember]
        public string CLIENT_ID { get; set; }

        [DataMember]
        public string FULL_NAME { get; set; }

        [DataMember]
        public string GENDER { get; set; }

        /// <summary>
        /// DOB and the coordinates below are strings, and no format is checked for them here.
        /// </summary>
        [DataMember]
        public string DOB { get; set; }

        [DataMember]
        public string ADDRESS_L1 { get; set; }

        [DataMember]
        public string ADDRESS_L2 { get; set; }

        [DataMember]
        public string CITY { get; set; }

        [DataMember]
        public string STATE { get; set; }

        [DataMember]
        public string ZIP { get; set; }

        [DataMember]
        public string PHONE { get; set; }

        [DataMember]
        public string MOBILE { get; set; }

        [DataMember]
        public string EMAIL { get; set; }

        [DataMember]
        public string CLIENT_LATITUDE { get; set; }

        [DataMember]
        public string CLIENT_LONGITUDE { get; set; }
    } 

    [DataContract]
    public class JScheduleShort
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int CLIENT_NO { get; set; }

        [DataMember]
        public string JOBTYPE { get; set; }

        [DataMember]
        public string START_TIME { get; set; }

        [DataMember]
        public string END_TIME { get; set; }

        [DataMember]
        public string SCHEDULE_DATE { get; set; }

        /// <summary>
        /// This is an integer code, and its values are not defined in this type.
        /// </summary>
        [DataMember]
        public int STATUS { get; set; }
    }

    /// <summary>
    /// Groups the client list and the schedule rows returned inside JUserData.Schedules.
    /// </summary>
    [DataContract]
    public class JEmpolyeeSchedule
    {
        public JEmpolyeeSchedule()
        {
            // Both lists start empty, so a newly built schedule serializes as empty arrays rather
            // than nulls.
            Clients = new System.Collections.Generic.List<JClient>();
            Schedules = new System.Collections.Generic.List<JScheduleShort>();
        }

        [DataMember]
        public System.Collections.Generic.List<JClient> Clients { get; set; }

        [DataMember]
        public System.Collections.Generic.List<JScheduleShort> Schedules { get; set; }
    }
}
