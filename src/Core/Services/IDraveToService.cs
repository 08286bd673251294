/*
 * Declares the app's asynchronous remote calls. Every method takes exactly one request object and
 * returns a Task of a J-prefixed response type. Write and update calls mostly return the shared
 * JBaseResponse, while reads return call-specific response types. ISetupService, IScheduleService,
 * IMessageServcie and ILogService declare many members with the same names and request types, such
 * as RegisterDeviceAsync, UpdateCheckInAsync and GetBroadcastMessageAsync.
 */
using DraveTo.Core.Models.JSON;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    /// <summary>
    /// Any change to a signature here must be matched by every implementation and by each caller
    /// that awaits these tasks.
    /// </summary>
    public interface IDraveToService
    {
        Task<JDeviceRegisterResponse> RegisterDeviceAsync(JDeviceRegistrationRequestParams Params);
        Task<JAuthenticateRespose> AuthenticateAsync(JAuthenticateParams par);
        Task<JUserInfoResponse> GetUserInfo(JUserInfoParams Params);
        /// <summary>
        /// GetClientScheduleInfo and GetScheduleListInfo take the same JClientsSchedulesParams and
        /// both return JClientsSchedulesResponse, so only their names tell the two calls apart.
        /// </summary>
        Task<JClientsSchedulesResponse> GetClientScheduleInfo(JClientsSchedulesParams Params);
        Task<JClientsSchedulesResponse> GetScheduleListInfo(JClientsSchedulesParams Params);
        Task<JScheduleDetailsResponse> GetScheduleDetailsInfoAsync(JscheduleDetailsInfoParam Params);
        Task<JBaseResponse> SyncLogsAsync(JErrorReport Params);
        /// <summary>
        /// Check-in and check-out share both the request type JScheduleUpdateParams and the
        /// response type JSchedulesUpdateResponse.
        /// </summary>
        Task<JSchedulesUpdateResponse> UpdateCheckInAsync(JScheduleUpdateParams Params);
        Task<JSchedulesUpdateResponse> UpdateCheckOutAsync(JScheduleUpdateParams Params); 
        Task<JAideTaskResponse> GetAideTaskAsync(JAideTaskParam Params);
        Task<JBaseResponse> UpdateAideTaskAsync(JSaveAideTaskParam Params);
        Task<JBaseResponse> UpdateMileageDestination(JSaveMileageDestinationParam Params);
        /// <summary>
        /// Reading and saving a signature take the same JSignatureParam, but only the read returns
        /// signature data (JSignatureResponse).
        /// </summary>
        Task<JSignatureResponse> GetSignatureAsync(JSignatureParam Params);
        Task<JBaseResponse> SaveSignatureAsync(JSignatureParam Params);
        Task<JBaseResponse> UpdateShiftNoteAsync(JSaveShiftNoteParam Params);
        Task<JMessageResponse> GetBroadcastMessageAsync(JGetMessageParams Params);
        Task<JBaseResponse> UpdateMessageAcknowledgementAsync(JUpdateMessageAckParams Params);
        Task<JBaseResponse> SendCaregiverMessageAsync(JSendMessageParam Params);
        Task<JBreakTimeResponse> GetBreakTime(JGetBreakTimeParam Params);
        Task<JBaseResponse> UpdateBreakTime(JSaveBreakTimeParam Params);
        /// <summary>
        /// Deleting a break reuses the read request type JGetBreakTimeParam instead of the save
        /// type JSaveBreakTimeParam.
        /// </summary>
        Task<JBaseResponse> DeleteBreakTime(JGetBreakTimeParam Params);
        Task<JADLIADLResponse> GetAdlIadlsDetails(JGetADLIADLParam Params);
        Task<JBaseResponse> SaveAdlIadlsItems(JSaveADLIADLParam Params);
        /// <summary>
        /// The shift note is fetched with the schedule-details request type
        /// JscheduleDetailsInfoParam, not a dedicated parameter.
        /// </summary>
        Task<JShiftNoteResponse> GetShiftNote(JscheduleDetailsInfoParam Params);
        Task<JBaseResponse> UpdateLogoutAudit(JBaseParams Params);
        Task<JBaseResponse> SaveCaregiverAcknowledgement(JCaregiverAckParam Param);
        Task<JAppUpdateResponse> GetAppUpdate(JAppUpdateParam Param);
        Task<JPocTypeResponse> GetPocTypePdf(JPocTypeParam Param);
        Task<JclientPhotoResponse> GetClientImages(JclientPhotoParam Param);
        Task<JBaseResponse> SaveClientPhoto(JclientPhotoParam Param);
        Task<JBroadcastScheduleResponse> GetBroadcastScheduleList(JUserParams Param);
        Task<JBaseResponse> AcknowledgeBroadcastSchedule(JAcknowledgeBroadcastscheduleParam Param);
        Task<JUpdateTokenParamsResponse> UpdateNotificationTokenToServer(JUpdateTokenParams par);
        Task<JClientShiftNotesResponse> GetClientShiftNotes(JShiftNotesParam Param);
        Task<JClientProfilePicResponse> GetClientProfilePic(JClientProfilePicParam Param);
        Task<JVitalResponse> SaveVitals(JVitalsParam Param);
        Task<JGetVitalResponse> GetVitalSign(JGetVitalParam Params);
        Task<JPocAckResponse> GetPocAckDetailsAsync(JPocAckParam Params);
        Task<JBaseResponse> SavePocAckDetailsAsync(JPocAckParam param);
        /// <summary>
        /// The three client-side calls below are registration, caregiver authentication and the
        /// access check. The last two take JAuthenticateCGParams and return JAuthenticateRespose,
        /// the same response type as AuthenticateAsync.
        /// </summary>
        Task<JDeviceRegisterForClientResponse> RegisterDeviceForClient(JDeviceRegistrationForClientParams Params);
        Task<JAuthenticateRespose> AuthenticateCGForClient(JAuthenticateCGParams Params);
        Task<JAuthenticateRespose> CheckAccessForClient(JAuthenticateCGParams Params);
        Task<JSurveyQuestionResponse> GetSurveyQuestion(JSurveyQuestionParam Params);
        Task<JUpdateSurevyQuestionResponse> UpdateSurveyQuestion(JUpdateSurevyQuestionParam Params);
        Task<JCompanyLogoResponse> GetCompanyLogo(JCompanyLogoParam Param);
        Task<JCDSClientResponse> GetCDSClientList(JCDSClientParam Params);
        Task<JCDSJobTypeResponse> GetCDSJobTypeList(JCDSJobTypeParam Params);
        /// <summary>
        /// Creating and validating a CDS schedule share both JCreateCDSScheduleParam and
        /// JCreateCDSScheduleResponse.
        /// </summary>
        Task<JCreateCDSScheduleResponse> CreateCDSSchedule(JCreateCDSScheduleParam Params);
        Task<JCreateCDSScheduleResponse> ValidateAuthCDSSchedule(JCreateCDSScheduleParam Params);
        Task<JCOVIDQuestionResponse> GetCOVIDQuestion(JCOVIDQuestionParam Params);
        Task<JUpdateCOVIDQuestionResponse> UpdateCOIVDQuestion(JUpdateCOVIDQuestionParam Params);
        Task<JPatientIdentifierResponse> GetPatientIdentifierList(JPatientIdentifierParam Params);
        Task<JUpdatepatientIdentifierresponse> UpdatePatientIdentifierList(JUpdatepatientIdentifierParam Params);
        Task<JUpdateVoiceRecordingresponse> SaveVoiceRecording(JUpdateVoiceRecordingParam Params);
        Task<JVoiceRecordingResponse> GetRecordedVoice(JVoiceRecodingParam Params);
        Task<JCaregiverBadgeRespose> GetCaregiverBadgeDetails(JCaregiverBadgeParams Params);
    }
}
