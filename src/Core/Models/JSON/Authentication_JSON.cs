/*
 * Data contracts for sign-in and device registration. Most request types derive from JBaseParams,
 * whose constructor fills UserParams, so identity travels in one nested object.
 * JDeviceRegistrationRequestParams instead carries CompanyId, LoginID and Password on itself.
 * Response types derive from JBaseResponse, and JUserInfoResponse nests a user section and a
 * company settings section. Only members marked DataMember are serialized, each under its property
 * name, so renaming a property changes the wire format.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DraveTo.Core.Models.JSON
{
    #region Authentication Parameter Classes

    /// <summary>
    /// Identity block nested in every JBaseParams request; it mixes the user's keys, device data
    /// and app version, so one instance describes both the caller and the device in use.
    /// </summary>
    [DataContract]
    public class JUserParams
    {

        [DataMember]
        public int UserNo { get; set; }

        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        /// <summary>
        /// Nullable, so a request without a token carries null rather than a default Guid.
        /// </summary>
        [DataMember]
        public Guid? ActivationToken { get; set; }

        [DataMember]
        public int Context { get; set; }

        [DataMember]
        public string Password { get; set; }

        //additional properties for web API

        [DataMember]
        public string IMEI_No { get; set; }

        [DataMember]
        public int Database { get; set; }

        [DataMember]
        public string AppVersion { get; set; }

        [DataMember]
        public string NotificationToken { get; set; }
    }

    [DataContract]
    public class JBaseParams
    {
        /// <summary>
        /// Creating UserParams here lets derived parameter objects be filled without a null check;
        /// DataContractSerializer does not run constructors when it deserializes, so on that path
        /// UserParams stays null unless the payload includes it.
        /// </summary>
        public JBaseParams()
        {
            UserParams = new JUserParams();
        }

        [DataMember]
        public JUserParams UserParams { get; set; }
    }

    #endregion

    #region Device Registration Classes

    /// <summary>
    /// XmlType renames the type to DeviceInfo only for XmlSerializer; the data contract name is
    /// still JDeviceInfo.
    /// </summary>
    [XmlType("DeviceInfo")]
    [DataContract]
    public class JDeviceInfo
    {
        [DataMember]
        public string Provider { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string Model { get; set; }
        [DataMember]
        public string OSversion { get; set; }
        [DataMember]
        public string MACaddress { get; set; }
        [DataMember]
        public string DeviceUniqueId { get; set; }
        [DataMember]
        public string AppVersion { get; set; }
        [DataMember]
        public int Context { get; set; }

    }

    /// <summary>
    /// Does not derive from JBaseParams, so it has no UserParams; the credentials and notification
    /// token sit directly on this object, and device details nest in JDeviceInfo.
    /// </summary>
    [DataContract]
    public class JDeviceRegistrationRequestParams    
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public string LoginID { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public JDeviceInfo JDeviceInfo { get; set; }

        [DataMember]
        public string NotificationToken { get; set; }
    }

    [DataContract]
    public class JDeviceRegisterResponse : JBaseResponse
    {
        [DataMember]
        public string UserID { get; set; }

        [DataMember]
        public int UserNo { get; set; }

        /// <summary>
        /// Nullable, unlike JUserConfig.TokenNo, so a registration response can report no token.
        /// </summary>
        [DataMember]
        public Guid? TokenNo { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public bool IsHomeWatchUser { get; set; }

        /// <summary>
        /// FullName is a separate member, and nothing here derives it from FirstName and LastName,
        /// so whoever fills the response must keep the three consistent.
        /// </summary>
        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public int SessionTimeOut { get; set; }

        [DataMember]
        public string BrareMexAPIAccessToken { get; set; }
    }

    #endregion

    #region Authentication Classes

    /// <summary>
    /// Adds a top-level Password while the inherited UserParams also has a Password member; both
    /// are serialized and are set independently.
    /// </summary>
    [DataContract]
    public class JAuthenticateParams:JBaseParams
    {
        [DataMember]
        public string Password { get; set; }

    }

    /// <summary>
    /// The outcome is carried in the IsAuthenticated flag, which can be false, so receiving this
    /// object does not by itself mean the user was authenticated.
    /// </summary>
    [DataContract]
    public class JAuthenticateRespose:JBaseResponse
    {
        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public int UserNo { get; set; }

        [DataMember]
        public bool IsAuthenticated { get; set; }

        [DataMember]
        public int Context { get; set; }

        [DataMember]
        public string BrareMexAPIAccessToken { get; set; }

        [DataMember]
        public string CG_FULL_NAME { get; set; }
        [DataMember]  
        public int CG_ID { get; set; }
        [DataMember]       
        public bool CanChkinOUT { get; set; }

    }

    [DataContract]
    public class JUserInfoParams:JBaseParams
    {
        [DataMember]
        public int CLIENT_ID { get; set; }
    }


    [DataContract]
    public class JUserInfoResponse:JBaseResponse
    {
        /// <summary>
        /// Both sections are created up front, so a freshly built response serializes two objects
        /// with default values rather than nulls.
        /// </summary>
        public JUserInfoResponse()
        {
            UserConfig = new JUserConfig();
            CompanyConfig = new JCompanyConfig();
        }

        [DataMember]
        public JUserConfig UserConfig { get; set; }

        [DataMember]
        public JCompanyConfig CompanyConfig { get; set; }
    }

    [DataContract]
    public class JUserConfig
    {
        [DataMember]
        public int UserNo { get; set; }

        /// <summary>
        /// Not nullable, so this member always carries a Guid value even when none was assigned.
        /// </summary>
        [DataMember]
        public Guid TokenNo { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public bool IsHomeWatchUser { get; set; }
    }


    /// <summary>
    /// Company-wide settings. Most features appear as an Include flag paired with a Mandatory flag;
    /// the two are independent booleans, and nothing here enforces that a mandatory feature is also
    /// included.
    /// </summary>
    [DataContract]
    public class JCompanyConfig
    {

        [DataMember]
        public int CompanyId { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string CompanyTimeZone { get; set; }

        [DataMember]
        public int Instance { get; set; }

        [DataMember]
        public int PastDaySchedule { get; set; }

        [DataMember]
        public int FutureDaySchedule { get; set; }

        [DataMember]
        public int SessionTimeOutLimit { get; set; }

        [DataMember]
        public bool ClientLocValidationRequired { get; set; }

        [DataMember]
        public int MaxDistanceLimit { get; set; }

        [DataMember]
        public bool UseFinalCheckOutTime { get; set; }

        [DataMember]
        public bool AideTaskInclude { get; set; }

        [DataMember]
        public bool AideTaskMandatory { get; set; }

        [DataMember]
        public bool ADLIADLInclude { get; set; }

        [DataMember]
        public bool ADLIADLMandatory { get; set; }

        [DataMember]
        public bool ClientSignInclude { get; set; }

        [DataMember]
        public bool ClientSignMandatory { get; set; }

        [DataMember]
        public bool CaregiverSignInclude { get; set; }

        [DataMember]
        public bool CaregiverSignMandatory { get; set; }

        [DataMember]
        public bool CaregiverAckInclde { get; set; }

        [DataMember]
        public bool CaregiverAckMandatory { get; set; }

        [DataMember]
        public bool CanEditMileage { get; set; }

        [DataMember]
        public bool CanMileageMandatory { get; set; }

        [DataMember]
        public string Clientname { get; set; }
        [DataMember]
        public bool CanCheckInOut { get; set; }
        /// <summary>
        /// Location checks depend on several independent members here: ClientLocValidationRequired,
        /// MaxDistanceLimit, EnforceMaxDistanceVerification and SkipLocationVerfication. These
        /// types do not define how the members combine.
        /// </summary>
        [DataMember]
        public bool EnforceMaxDistanceVerification { get; set; }
        /// <summary>
        /// The grace periods are plain ints with no unit recorded in the type.
        /// </summary>
        [DataMember]
        public int CheckinGracePeriod { get; set; }
        [DataMember]
        public int CheckOutGracePeriod { get; set; }
        [DataMember]
        public bool SkipLocationVerfication { get; set; }
        [DataMember]
        public bool ShiftNoteInclude { get; set; }
        [DataMember]
        public bool ShiftNoteMandatory { get; set; }
        [DataMember]
        public bool BreakTimeInclude { get; set; }
        [DataMember]
        public bool DestinationInclude { get; set; }
        [DataMember]
        public bool DestinationMandatory { get; set; }
        [DataMember]
        public int MessageCount { get; set; }
        [DataMember]
        public bool ScheduleNoteInclude { get; set; }
        [DataMember]
        public bool IsBreakTimeAuto { get; set; }
        [DataMember]
        public bool PocTypeIncluded { get; set; }
        [DataMember]
        public bool IsClientPhotoIncluded { get; set; }
        [DataMember]
        public bool ShowClientPhoto { get; set; }
        [DataMember]
        public bool ShowClientShiftNotes { get; set; }
        [DataMember]
        public bool VitalInclude { get; set; }
        [DataMember]
        public bool VitalsMandatory { get; set; }
        /// <summary>
        /// A string, unlike the boolean flags around it, so its content format is set by whatever
        /// fills it.
        /// </summary>
        [DataMember]
        public string VITAL_SIGN { get; set; }
        [DataMember]
        public bool TaskNotDoneInclude { get; set; }
        [DataMember]
        public bool TaskNotDoneMandatory { get; set; }
        [DataMember]
        public bool PocAckInclude { get; set; }
        [DataMember]
        public bool PocAckmandatory { get; set; }
        [DataMember]
        public string PocAckUrl { get; set; }
        [DataMember]
        public bool SurveryQuestionInclude { get; set; }
        [DataMember]
        public bool SurveyQuestionMandatory { get; set; }
        [DataMember]
        public bool TaskDeclinedReasonInclude { get; set; }
        [DataMember]
        public bool TaskDeclinedReasonMandatory { get; set; }
        [DataMember]
        public bool CanCreateCDSSchedule { get; set; }
        [DataMember]
        public bool COVIDQuestionInclude { get; set; }
        [DataMember]
        public bool COVIDQuestionMandatory { get; set; }
        [DataMember]
        public string COVIDScreeningMSG { get; set; }
        [DataMember]
        public bool VoiceRecordingInclude { get; set; }
        [DataMember]
        public bool VoiceRecordingMandatory { get; set; }

        #region EVV Patient Identification


        /// <summary>
        /// The members in this region travel together; HideClientDetails is a string rather than a
        /// bool, so its values are not limited to two states.
        /// </summary>
        [DataMember]
        public bool PatientIdentificationInclude { get; set; }

        [DataMember]
        public bool PatientIdentificationMandatory { get; set; }

        [DataMember]
        public string PatientIdentifier { get; set; }

        [DataMember]
        public string HideClientDetails { get; set; }

        #endregion

        [DataMember]
        public bool IsClientBadgeVisible { get; set; }

        [DataMember]
        public bool AbleToAnswerSurveyAndAideTAsk { get; set; }
    }

    #endregion
}
