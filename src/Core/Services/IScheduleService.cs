/*
 * Declares schedule operations, which come in two layers. TResult-returning methods take
 * J-prefixed request types, with names matching IDraveToService calls. Local methods take a
 * schedule number and return business entities or bool. Mileage, destination, aide tasks, break
 * times, survey and COVID questions, patient identifiers and audio are all keyed per schedule
 * number.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    /// <summary>
    /// Implementations must also satisfy the ViewModels and BusinessEntities types used in these
    /// signatures, so moving or renaming those types breaks this contract.
    /// </summary>
    public interface IScheduleService
    {
        /// <summary>
        /// These two return TResult, whereas the overloads further down return typed lists or
        /// ScheduleDetails without a request object.
        /// </summary>
        Task<TResult> GetScheduleListAsync(JClientsSchedulesParams Params);
        Task<TResult> GetScheduleDetailsInfoAsync(JscheduleDetailsInfoParam Params);
        /// <summary>
        /// The four list reads return the same List&lt;SchedueleItem&gt; shape and differ only by
        /// name: all, today's, previous and upcoming schedules.
        /// </summary>
        Task<List<SchedueleItem>> GetScheduleList(CancellationToken cancellationToken = default);
        Task<List<SchedueleItem>> GetTodaysScheduleAsync(CancellationToken cancellationToken = default);
        Task<List<SchedueleItem>> GetPreviousScheduleAsync(CancellationToken cancellationToken = default);
        Task<List<SchedueleItem>> GetUpcomingScheduleAsync(CancellationToken cancellationToken = default);
        Task<ScheduleDetails> GetScheduleDetailsInfo(int ScheduleNo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Check-in and check-out return the raw JSchedulesUpdateResponse here, while
        /// UpdateCheckInStatusAsync and UpdateCheckOutStatusAsync return bool.
        /// </summary>
        Task<JSchedulesUpdateResponse> UpdateCheckInAsync(JScheduleUpdateParams Params);
        Task<JSchedulesUpdateResponse> UpdateCheckOutAsync(JScheduleUpdateParams Params);
        Task<TResult> GetAideTaskAsync(JAideTaskParam Params);
        Task<List<AideTaskItem>> GetAideTaskList(int ScheduleNo, CancellationToken cancellationToken = default);
        Task<TResult> UpdateAideTask(JSaveAideTaskParam Params);
        /// <summary>
        /// UpdateAideTaskAsync takes a whole list, while DeleteAideTaskAsync takes no schedule
        /// number and so is not scoped to one schedule by its signature.
        /// </summary>
        Task<bool> UpdateAideTaskAsync(List<AideTaskItem> items, CancellationToken cancellationToken = default);
        Task<int> DeleteAideTaskAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Mileage is passed as a float alongside the destination string, both keyed by ScheduleNo.
        /// </summary>
        Task<bool> UpdateMileageAsync(int ScheduleNo, float Mileage, string Destinationval, CancellationToken cancellationToken = default);
        /// <summary>
        /// status defaults to 0 and the time string to null, so a caller may pass only the schedule
        /// number.
        /// </summary>
        Task<bool> UpdateCheckInStatusAsync(int ScheduleNo, int status = 0, string Checkintime = null, CancellationToken cancellationToken = default);
        Task<bool> UpdateCheckOutStatusAsync(int ScheduleNo, int status = 0, string Checkouttime = null, CancellationToken cancellationToken = default);
        Task<bool> UpdateDestinationAsync(int ScheduleNo, string Destination, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the remote counterpart of UpdateMileageAsync and UpdateDestinationAsync, taking
        /// one JSaveMileageDestinationParam.
        /// </summary>
        Task<TResult> UpdateMileageDestination(JSaveMileageDestinationParam Param);
        Task<SignatureItems> GetSignatureAsync(JSignatureParam Param);
        Task<TResult> SaveSignatureAsync(JSignatureParam Param);
        Task<TResult> UpdateShiftNoteAsync(JSaveShiftNoteParam Param);
        Task<List<BreakTime>> GetBreakTimeAsync(int ScheduleNo, CancellationToken cancellationToken = default);
        Task<TResult> GetBreakTime(JGetBreakTimeParam Param);
        Task<JBaseResponse> UpdateBreakTime(JSaveBreakTimeParam Param);
        Task<JBaseResponse> DeleteBreakTime(JGetBreakTimeParam Param);
        Task<List<ADLIADLItems>> GetAdlIadlsDetails(JGetADLIADLParam Param);
        Task<JBaseResponse> SaveAdlIadltems(JSaveADLIADLParam Param);
        Task<string> GetShiftNote(JscheduleDetailsInfoParam Params);
        Task<TResult> SaveCaregiverAcknowledgement(JCaregiverAckParam Param);
        Task<List<GalleryImage>> GetClientPhotoAsync(JclientPhotoParam param, CancellationToken cancellationToken = default);
        Task<JBaseResponse> SaveClientPhoto(JclientPhotoParam Param);
        Task<TResult> GetSurevyQuestionAsync(JSurveyQuestionParam Params);
        Task<List<SurveyQuestionItem>> GetSurevyQuestionList(int ScheduleNo, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes both a survey item and a COVID item. isScreeningQuestion tells the implementation
        /// which of the two the caller means.
        /// </summary>
        Task<bool> UpdateSurevyQuestionList(SurveyQuestionItem item, COVIDQuestionItem cOVIDQuestionItem, int scheduleNo, bool isScreeningQuestion, CancellationToken cancellationToken = default);
        Task<TResult> GetCOVIDQuestionAsync(JCOVIDQuestionParam Params);
        Task<List<COVIDQuestionItem>> GetCovidQuestionList(int ScheduleNo);
        Task<bool> UpdateCovidQuestionList(COVIDQuestionItem item, int scheduleNo);
        /// <summary>
        /// Returns a bool for the given schedule number.
        /// </summary>
        Task<bool> IsAllQuestionNotANswered(int scheduleNo);
        Task<List<PatientIdentifierItem>> GetPatientIdentifierList(int scheduleNO);
        Task<bool> UpdatePatientIdentifierList(PatientIdentifierItem item, int scheduleNo);
        /// <summary>
        /// Saves a whole ObservableCollection, while UpdatePatientIdentifierList above takes a
        /// single item.
        /// </summary>
        Task<bool> SavePatientIdentifierList(ObservableCollection<PatientIdentifierItem> list, int scheduleNo);
        Task<bool> SaveAudioFilePath(int scheduleNO, AudioRecording audioDetails);
        Task<JVoiceRecordingResponse> GetRecordedAudioAsync(JVoiceRecodingParam Params);
    }
}
