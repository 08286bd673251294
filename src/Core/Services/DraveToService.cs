/*
 * Wraps each web API call as a one-line method that hands its parameter object to PostAsync with
 * its own name as the endpoint, so a method's C# name, taken by nameof, is part of the URL and
 * renaming it changes the endpoint called. PostAsync holds all the HTTP logic: serialize, post
 * over one shared client, check the status, deserialize into the declared response type. No method
 * here retries, caches or adds an access token; each passes its parameter through unchanged
 * without a null check.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Utility;
using Newtonsoft.Json;

namespace DraveTo.Core.Services
{
    /// <summary>
    /// Client of the agency's web API: each call POSTs its parameter object as JSON to SERVICE_URL + the method's name
    /// and reads the response object back. A call that does not reach the server or gets an error status throws
    /// HttpRequestException (or TaskCanceledException on timeout); an empty body gives null.
    /// </summary>
    public class DraveToService : IDraveToService
    {
        /// <summary>
        /// One client for every call of every instance, since the field is static: its connections
        /// are reused and its default timeout of 100 seconds applies to each call. No header or
        /// base address is set on it, so each request carries only the JSON content headers.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// TParam only fixes the serialized shape; TResp must match the server's JSON, since
        /// Newtonsoft fills the properties it finds and leaves the others at their defaults rather
        /// than failing on missing fields.
        /// </summary>
        async Task<TResp> PostAsync<TParam, TResp>(string method, TParam param)
        {
            // Newtonsoft's default settings keep the C# property names and casing as JSON keys; a
            // null param is sent as the body null.
            var content = new StringContent(JsonConvert.SerializeObject(param), Encoding.UTF8, "application/json");
            // SERVICE_URL is read on every call, so a changed setting takes effect on the next
            // request. It must end in a slash: "…/api/" + "GetShiftNote" gives
            // "…/api/GetShiftNote", while without the slash the name would run into the last path
            // segment. ConfigureAwait(false) lets the continuation inside run off the caller's
            // context.
            using (var response = await Http.PostAsync(Settings.Current.SERVICE_URL + method, content).ConfigureAwait(false))
            {
                // Any non-2xx status throws here, before the body is read, so the server's error
                // text never reaches the caller; the using block still disposes the response.
                response.EnsureSuccessStatusCode();
                // The body is read whole as a string and then parsed; a body that is not JSON of
                // TResp's shape throws a JsonException instead of returning null.
                return JsonConvert.DeserializeObject<TResp>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        /// <summary>
        /// The Async suffix is part of the endpoint: this request goes to SERVICE_URL +
        /// "RegisterDeviceAsync", and the same holds for every method name ending in Async below.
        /// </summary>
        public Task<JDeviceRegisterResponse> RegisterDeviceAsync(JDeviceRegistrationRequestParams Params) => PostAsync<JDeviceRegistrationRequestParams, JDeviceRegisterResponse>(nameof(RegisterDeviceAsync), Params);
        /// <summary>
        /// AuthenticateAsync, AuthenticateCGForClient and CheckAccessForClient all parse into
        /// JAuthenticateRespose, so one response class has to fit all three endpoints.
        /// </summary>
        public Task<JAuthenticateRespose> AuthenticateAsync(JAuthenticateParams par) => PostAsync<JAuthenticateParams, JAuthenticateRespose>(nameof(AuthenticateAsync), par);
        public Task<JUserInfoResponse> GetUserInfo(JUserInfoParams Params) => PostAsync<JUserInfoParams, JUserInfoResponse>(nameof(GetUserInfo), Params);
        /// <summary>
        /// GetClientScheduleInfo and GetScheduleListInfo send the same parameter type and read the
        /// same response type; only the endpoint name differs.
        /// </summary>
        public Task<JClientsSchedulesResponse> GetClientScheduleInfo(JClientsSchedulesParams Params) => PostAsync<JClientsSchedulesParams, JClientsSchedulesResponse>(nameof(GetClientScheduleInfo), Params);
        public Task<JClientsSchedulesResponse> GetScheduleListInfo(JClientsSchedulesParams Params) => PostAsync<JClientsSchedulesParams, JClientsSchedulesResponse>(nameof(GetScheduleListInfo), Params);
        public Task<JScheduleDetailsResponse> GetScheduleDetailsInfoAsync(JscheduleDetailsInfoParam Params) => PostAsync<JscheduleDetailsInfoParam, JScheduleDetailsResponse>(nameof(GetScheduleDetailsInfoAsync), Params);
        public Task<JBaseResponse> SyncLogsAsync(JErrorReport Params) => PostAsync<JErrorReport, JBaseResponse>(nameof(SyncLogsAsync), Params);
        /// <summary>
        /// Check-in and check-out share parameter and response types; which one the server applies
        /// follows only from the endpoint name.
        /// </summary>
        public Task<JSchedulesUpdateResponse> UpdateCheckInAsync(JScheduleUpdateParams Params) => PostAsync<JScheduleUpdateParams, JSchedulesUpdateResponse>(nameof(UpdateCheckInAsync), Params);
        public Task<JSchedulesUpdateResponse> UpdateCheckOutAsync(JScheduleUpdateParams Params) => PostAsync<JScheduleUpdateParams, JSchedulesUpdateResponse>(nameof(UpdateCheckOutAsync), Params);
        public Task<JAideTaskResponse> GetAideTaskAsync(JAideTaskParam Params) => PostAsync<JAideTaskParam, JAideTaskResponse>(nameof(GetAideTaskAsync), Params);
        public Task<JBaseResponse> UpdateAideTaskAsync(JSaveAideTaskParam Params) => PostAsync<JSaveAideTaskParam, JBaseResponse>(nameof(UpdateAideTaskAsync), Params);
        public Task<JBaseResponse> UpdateMileageDestination(JSaveMileageDestinationParam Params) => PostAsync<JSaveMileageDestinationParam, JBaseResponse>(nameof(UpdateMileageDestination), Params);
        /// <summary>
        /// GetSignatureAsync and SaveSignatureAsync both take JSignatureParam; the save reads back
        /// only a JBaseResponse.
        /// </summary>
        public Task<JSignatureResponse> GetSignatureAsync(JSignatureParam Params) => PostAsync<JSignatureParam, JSignatureResponse>(nameof(GetSignatureAsync), Params);
        public Task<JBaseResponse> SaveSignatureAsync(JSignatureParam Params) => PostAsync<JSignatureParam, JBaseResponse>(nameof(SaveSignatureAsync), Params);
        public Task<JBaseResponse> UpdateShiftNoteAsync(JSaveShiftNoteParam Params) => PostAsync<JSaveShiftNoteParam, JBaseResponse>(nameof(UpdateShiftNoteAsync), Params);
        public Task<JMessageResponse> GetBroadcastMessageAsync(JGetMessageParams Params) => PostAsync<JGetMessageParams, JMessageResponse>(nameof(GetBroadcastMessageAsync), Params);
        public Task<JBaseResponse> UpdateMessageAcknowledgementAsync(JUpdateMessageAckParams Params) => PostAsync<JUpdateMessageAckParams, JBaseResponse>(nameof(UpdateMessageAcknowledgementAsync), Params);
        public Task<JBaseResponse> SendCaregiverMessageAsync(JSendMessageParam Params) => PostAsync<JSendMessageParam, JBaseResponse>(nameof(SendCaregiverMessageAsync), Params);
        public Task<JBreakTimeResponse> GetBreakTime(JGetBreakTimeParam Params) => PostAsync<JGetBreakTimeParam, JBreakTimeResponse>(nameof(GetBreakTime), Params);
        public Task<JBaseResponse> UpdateBreakTime(JSaveBreakTimeParam Params) => PostAsync<JSaveBreakTimeParam, JBaseResponse>(nameof(UpdateBreakTime), Params);
        /// <summary>
        /// Posts the same parameter type as GetBreakTime, so whatever identifies a break for
        /// reading also identifies it for deletion.
        /// </summary>
        public Task<JBaseResponse> DeleteBreakTime(JGetBreakTimeParam Params) => PostAsync<JGetBreakTimeParam, JBaseResponse>(nameof(DeleteBreakTime), Params);
        public Task<JADLIADLResponse> GetAdlIadlsDetails(JGetADLIADLParam Params) => PostAsync<JGetADLIADLParam, JADLIADLResponse>(nameof(GetAdlIadlsDetails), Params);
        public Task<JBaseResponse> SaveAdlIadlsItems(JSaveADLIADLParam Params) => PostAsync<JSaveADLIADLParam, JBaseResponse>(nameof(SaveAdlIadlsItems), Params);
        /// <summary>
        /// Reuses the parameter type of GetScheduleDetailsInfoAsync.
        /// </summary>
        public Task<JShiftNoteResponse> GetShiftNote(JscheduleDetailsInfoParam Params) => PostAsync<JscheduleDetailsInfoParam, JShiftNoteResponse>(nameof(GetShiftNote), Params);
        public Task<JBaseResponse> UpdateLogoutAudit(JBaseParams Params) => PostAsync<JBaseParams, JBaseResponse>(nameof(UpdateLogoutAudit), Params);
        public Task<JBaseResponse> SaveCaregiverAcknowledgement(JCaregiverAckParam Param) => PostAsync<JCaregiverAckParam, JBaseResponse>(nameof(SaveCaregiverAcknowledgement), Param);
        public Task<JAppUpdateResponse> GetAppUpdate(JAppUpdateParam Param) => PostAsync<JAppUpdateParam, JAppUpdateResponse>(nameof(GetAppUpdate), Param);
        public Task<JPocTypeResponse> GetPocTypePdf(JPocTypeParam Param) => PostAsync<JPocTypeParam, JPocTypeResponse>(nameof(GetPocTypePdf), Param);
        public Task<JclientPhotoResponse> GetClientImages(JclientPhotoParam Param) => PostAsync<JclientPhotoParam, JclientPhotoResponse>(nameof(GetClientImages), Param);
        /// <summary>
        /// Shares JclientPhotoParam with GetClientImages.
        /// </summary>
        public Task<JBaseResponse> SaveClientPhoto(JclientPhotoParam Param) => PostAsync<JclientPhotoParam, JBaseResponse>(nameof(SaveClientPhoto), Param);
        public Task<JBroadcastScheduleResponse> GetBroadcastScheduleList(JUserParams Param) => PostAsync<JUserParams, JBroadcastScheduleResponse>(nameof(GetBroadcastScheduleList), Param);
        public Task<JBaseResponse> AcknowledgeBroadcastSchedule(JAcknowledgeBroadcastscheduleParam Param) => PostAsync<JAcknowledgeBroadcastscheduleParam, JBaseResponse>(nameof(AcknowledgeBroadcastSchedule), Param);
        public Task<JUpdateTokenParamsResponse> UpdateNotificationTokenToServer(JUpdateTokenParams par) => PostAsync<JUpdateTokenParams, JUpdateTokenParamsResponse>(nameof(UpdateNotificationTokenToServer), par);
        public Task<JClientShiftNotesResponse> GetClientShiftNotes(JShiftNotesParam Param) => PostAsync<JShiftNotesParam, JClientShiftNotesResponse>(nameof(GetClientShiftNotes), Param);
        public Task<JClientProfilePicResponse> GetClientProfilePic(JClientProfilePicParam Param) => PostAsync<JClientProfilePicParam, JClientProfilePicResponse>(nameof(GetClientProfilePic), Param);
        public Task<JVitalResponse> SaveVitals(JVitalsParam Param) => PostAsync<JVitalsParam, JVitalResponse>(nameof(SaveVitals), Param);
        public Task<JGetVitalResponse> GetVitalSign(JGetVitalParam Params) => PostAsync<JGetVitalParam, JGetVitalResponse>(nameof(GetVitalSign), Params);
        /// <summary>
        /// GetPocAckDetailsAsync and SavePocAckDetailsAsync both send JPocAckParam; only the read
        /// returns details.
        /// </summary>
        public Task<JPocAckResponse> GetPocAckDetailsAsync(JPocAckParam Params) => PostAsync<JPocAckParam, JPocAckResponse>(nameof(GetPocAckDetailsAsync), Params);
        public Task<JBaseResponse> SavePocAckDetailsAsync(JPocAckParam param) => PostAsync<JPocAckParam, JBaseResponse>(nameof(SavePocAckDetailsAsync), param);
        public Task<JDeviceRegisterForClientResponse> RegisterDeviceForClient(JDeviceRegistrationForClientParams Params) => PostAsync<JDeviceRegistrationForClientParams, JDeviceRegisterForClientResponse>(nameof(RegisterDeviceForClient), Params);
        public Task<JAuthenticateRespose> AuthenticateCGForClient(JAuthenticateCGParams Params) => PostAsync<JAuthenticateCGParams, JAuthenticateRespose>(nameof(AuthenticateCGForClient), Params);
        public Task<JAuthenticateRespose> CheckAccessForClient(JAuthenticateCGParams Params) => PostAsync<JAuthenticateCGParams, JAuthenticateRespose>(nameof(CheckAccessForClient), Params);
        public Task<JSurveyQuestionResponse> GetSurveyQuestion(JSurveyQuestionParam Params) => PostAsync<JSurveyQuestionParam, JSurveyQuestionResponse>(nameof(GetSurveyQuestion), Params);
        public Task<JUpdateSurevyQuestionResponse> UpdateSurveyQuestion(JUpdateSurevyQuestionParam Params) => PostAsync<JUpdateSurevyQuestionParam, JUpdateSurevyQuestionResponse>(nameof(UpdateSurveyQuestion), Params);
        public Task<JCompanyLogoResponse> GetCompanyLogo(JCompanyLogoParam Param) => PostAsync<JCompanyLogoParam, JCompanyLogoResponse>(nameof(GetCompanyLogo), Param);
        public Task<JCDSClientResponse> GetCDSClientList(JCDSClientParam Params) => PostAsync<JCDSClientParam, JCDSClientResponse>(nameof(GetCDSClientList), Params);
        public Task<JCDSJobTypeResponse> GetCDSJobTypeList(JCDSJobTypeParam Params) => PostAsync<JCDSJobTypeParam, JCDSJobTypeResponse>(nameof(GetCDSJobTypeList), Params);
        public Task<JCreateCDSScheduleResponse> CreateCDSSchedule(JCreateCDSScheduleParam Params) => PostAsync<JCreateCDSScheduleParam, JCreateCDSScheduleResponse>(nameof(CreateCDSSchedule), Params);
        /// <summary>
        /// Sends and reads exactly the types CreateCDSSchedule uses; only the endpoint differs.
        /// </summary>
        public Task<JCreateCDSScheduleResponse> ValidateAuthCDSSchedule(JCreateCDSScheduleParam Params) => PostAsync<JCreateCDSScheduleParam, JCreateCDSScheduleResponse>(nameof(ValidateAuthCDSSchedule), Params);
        public Task<JCOVIDQuestionResponse> GetCOVIDQuestion(JCOVIDQuestionParam Params) => PostAsync<JCOVIDQuestionParam, JCOVIDQuestionResponse>(nameof(GetCOVIDQuestion), Params);
        /// <summary>
        /// The endpoint is named UpdateCOIVDQuestion exactly as the method is written, since nameof
        /// takes the name verbatim; renaming the method to match GetCOVIDQuestion would change the
        /// URL.
        /// </summary>
        public Task<JUpdateCOVIDQuestionResponse> UpdateCOIVDQuestion(JUpdateCOVIDQuestionParam Params) => PostAsync<JUpdateCOVIDQuestionParam, JUpdateCOVIDQuestionResponse>(nameof(UpdateCOIVDQuestion), Params);
        public Task<JPatientIdentifierResponse> GetPatientIdentifierList(JPatientIdentifierParam Params) => PostAsync<JPatientIdentifierParam, JPatientIdentifierResponse>(nameof(GetPatientIdentifierList), Params);
        public Task<JUpdatepatientIdentifierresponse> UpdatePatientIdentifierList(JUpdatepatientIdentifierParam Params) => PostAsync<JUpdatepatientIdentifierParam, JUpdatepatientIdentifierresponse>(nameof(UpdatePatientIdentifierList), Params);
        public Task<JUpdateVoiceRecordingresponse> SaveVoiceRecording(JUpdateVoiceRecordingParam Params) => PostAsync<JUpdateVoiceRecordingParam, JUpdateVoiceRecordingresponse>(nameof(SaveVoiceRecording), Params);
        public Task<JVoiceRecordingResponse> GetRecordedVoice(JVoiceRecodingParam Params) => PostAsync<JVoiceRecodingParam, JVoiceRecordingResponse>(nameof(GetRecordedVoice), Params);
        public Task<JCaregiverBadgeRespose> GetCaregiverBadgeDetails(JCaregiverBadgeParams Params) => PostAsync<JCaregiverBadgeParams, JCaregiverBadgeRespose>(nameof(GetCaregiverBadgeDetails), Params);
    }
}
