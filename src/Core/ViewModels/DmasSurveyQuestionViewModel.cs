/*
 * Drives two parallel question flows for one schedule, identified by SCHEDULE_NO: a survey and a
 * COVID declaration. Each flow has a fetch method that sends user and company ids to
 * IScheduleService, and a list method that reads the schedule's questions back into a bindable
 * list. Each also has an update method that hands the selected answer to the service. Its save
 * method reloads the list, serializes only items marked IsDirty to XML and posts that XML through
 * IDraveToService. Fetch methods toggle IsBusy and LoadingMessage, and most failures are logged
 * and turned into false or an unchanged response rather than thrown.
 */
using System;
using System.Collections.Generic;
using DraveTo.Core.Services;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using System.Runtime.CompilerServices;
using DraveTo.Core.Models.JSON;
using System.Linq;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class DmasSurveyQuestionViewModel : BaseViewModel
    {
        #region Private Variables
        private readonly IScheduleService _scheduleservice = null;
        private readonly IDraveToService _DraveToService = null;
        #endregion

        #region Pubic Properties
        public int SCHEDULE_NO { get; set; }
        /// <summary>
        /// Survey answer that UpdateDmasSurevyQuestion passes to the service together with
        /// CovidSelectedItem.
        /// </summary>
        public SurveyQuestionItem SelectedItem { get; set; }

        /// <summary>
        /// Get or Set QuestionList
        /// </summary>
        public List<SurveyQuestionItem> SurveyQuestionList { get; set; }

        public bool IsSurevyAnswerSaveAlert { get; set; }

        #endregion

        #region Constructor
        public DmasSurveyQuestionViewModel(IScheduleService ScheduleService, IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService,
                ILogService logServie)
                : base(nativeService, logServie, configurationService)
        {
            _scheduleservice = ScheduleService;
            _DraveToService = draveToService;
           
        }

        #endregion

        #region Method
        public async Task<bool> GetSurveyQuestionAsync()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Loading ...";

                JUserParams user = await GetUserParameters();

                JSurveyQuestionParam param = new JSurveyQuestionParam();
                param.UserParams.CompanyId = user.CompanyId;
                // Client-centric mode sends the registered client's CG id instead of the user's
                // number; every request built in this class follows the same rule.
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ScheduleNo = SCHEDULE_NO;
                // No result is kept here; the questions are read afterwards through
                // GetSurevyQuestionList.
                await _scheduleservice.GetSurevyQuestionAsync(param);

                LoadingMessage = "";
                IsBusy = false;


                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a null user from GetUserParameters, clears the busy
                // state, is logged and becomes false.
                LoadingMessage = "";
                IsBusy = false;
                Utils.WriteException(ex);
                return false;
            }
        }

        public async Task GetSurevyQuestionList()
        {

            var questionlist = await _scheduleservice.GetSurevyQuestionList(SCHEDULE_NO);
            // An empty result leaves SurveyQuestionList as it was, possibly null, and raises no
            // notification.
            if (questionlist.Count > 0)
            {

                SurveyQuestionList = questionlist;
                OnPropertyChanged("SurveyQuestionList");

            }

        }

        public async Task<bool> UpdateDmasSurevyQuestion(bool isScreeningQuestion = false)
        {
            if (!isScreeningQuestion)
            {
               // The service receives both selected items and the screening flag and decides what
               // to store; its boolean result is returned as is.
               return await _scheduleservice.UpdateSurevyQuestionList(SelectedItem, CovidSelectedItem, SCHEDULE_NO, isScreeningQuestion);
            }
            else
            { 
             return await _scheduleservice.UpdateSurevyQuestionList(SelectedItem, CovidSelectedItem, SCHEDULE_NO, isScreeningQuestion);
            }
        }

        public async Task<bool> SaveDmasSurevyAnswerAsync()
        {
            try
            {

                JUpdateSurevyQuestionParam param = new JUpdateSurevyQuestionParam();
                // Ids come from Settings directly, while the fetch methods use GetUserParameters.
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : Settings.Current.USER_NO;
                param.UserParams.CompanyId = Settings.Current.COMPANY_ID;
                param.ScheduleNo = SCHEDULE_NO;
                JSurevyQuestionXMLData data = new JSurevyQuestionXMLData();
                // Reloads the list and serializes only changed items; an empty string means
                // nothing changed or serialization failed.
                data.XML_DATA = await GetSurevyQuestionXmlData();
                if (data == null || string.IsNullOrEmpty(data.XML_DATA))
                {
                    // Nothing to send counts as success, so the method returns true without a
                    // network call.
                    return true;
                }
                param.FormData = data;
                JUpdateSurevyQuestionResponse response = await _DraveToService.UpdateSurveyQuestion(param);
                // True requires a non-null response with the success code; any other outcome,
                // including a logged exception, falls through to false.
                if (response != null && response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
            return false;
        }
        public async Task<bool> GetReasonInfo()
        {
            try
            {
                int blankreasoncount = 0;
                bool retresult = false;
                if (SurveyQuestionList != null && SurveyQuestionList.Count > 0)
                {
                    // Counts answered questions whose reason is blank while ExpectedInput and
                    // IsReasonFilled disagree. Example: ExpectedInput true, IsReasonFilled false,
                    // Reason empty and AnswerText "Yes" counts as one, so the method returns true.
                    // A question with no answer text never counts.
                    blankreasoncount = SurveyQuestionList.Where(x => (x.ExpectedInput == true && x.IsReasonFilled == false && string.IsNullOrWhiteSpace(x.Reason) && !string.IsNullOrWhiteSpace(x.AnswerText))
                    || (x.ExpectedInput == false && x.IsReasonFilled == true && string.IsNullOrWhiteSpace(x.Reason) && !string.IsNullOrWhiteSpace(x.AnswerText))).ToList().Count;

                    retresult = blankreasoncount > 0;
                }
                // False for a null or empty list and for any exception.
                return retresult;
            }
            catch (Exception)
            {
                return false;
            }
        }


        private async Task<string> GetSurevyQuestionXmlData()
        {
            string data = string.Empty;
            try
            {
                // Refreshes the list first, so dirty flags are read from whatever list
                // GetSurevyQuestionList leaves. If that list is still null, FindAll throws, the
                // error is logged and an empty string is returned.
                await GetSurevyQuestionList();
                List<SurveyQuestionItem> item = SurveyQuestionList.FindAll(x => x.IsDirty == true);
                if (item != null && item.Count > 0)
                {
                    data = XMLSerializer.XMLSerialize(item);
                    // An empty serialization is turned into an exception so that it gets logged;
                    // the method still returns an empty string.
                    if (string.IsNullOrEmpty(data))
                        throw new Exception(string.Format("XML Serialization failed(while syncing survey question- data is empty) "));
                }
                return data;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
            return data;
        }
        #endregion



        #region Covid Declaration
        /// <summary>
        /// COVID answer passed to the service by UpdateCOVIDQuestion and also by
        /// UpdateDmasSurevyQuestion.
        /// </summary>
        public COVIDQuestionItem CovidSelectedItem { get; set; }

        /// <summary>
        /// Get or Set QuestionList
        /// </summary>
        public List<COVIDQuestionItem> COVIDQuestionList { get; set; }

        public bool IsCOIVDAnswerSaveAlert { get; set; }
        public async Task<bool> GetCOIVDQuestionAsync()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Loading ...";

                JUserParams user = await GetUserParameters();

                JCOVIDQuestionParam param = new JCOVIDQuestionParam();
                param.UserParams.CompanyId = user.CompanyId;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ScheduleNo = SCHEDULE_NO;
                // As in the survey fetch, no result is kept; GetCOVIDQuestionList reads the
                // questions back.
                await _scheduleservice.GetCOVIDQuestionAsync(param);

                LoadingMessage = "";
                IsBusy = false;


                return true;
            }
            catch (Exception ex)
            {
                LoadingMessage = "";
                IsBusy = false;
                Utils.WriteException(ex);
                return false;
            }
        }

        public async Task GetCOVIDQuestionList()
        {

            var questionlist = await _scheduleservice.GetCovidQuestionList(SCHEDULE_NO);
            // An empty result keeps the previous COVIDQuestionList and raises no notification.
            if (questionlist.Count > 0)
            {
                COVIDQuestionList = questionlist;
                OnPropertyChanged("COVIDQuestionList");
            }
        }

        public async Task<bool> UpdateCOVIDQuestion()
        {
            return await _scheduleservice.UpdateCovidQuestionList(CovidSelectedItem, SCHEDULE_NO);
        }

        public bool IsAllAnswered { get; set; }

        /// <summary>
        /// Contains no await, so it completes synchronously. True only when the list exists, is
        /// non-empty and every item has a non-blank FormatedAnswer. For example, 4 answered out of
        /// 5 gives 4 != 5 and returns false.
        /// </summary>
        public async Task<bool> IsAllQuestionAnswered()
        {
            try
            {
                if (COVIDQuestionList != null)
                {
                    if (COVIDQuestionList.Count > 0)
                    {
                        List<COVIDQuestionItem> item = COVIDQuestionList.FindAll(x => x.FormatedAnswer != null && !string.IsNullOrWhiteSpace(x.FormatedAnswer)).ToList();
                        if (item.Count == COVIDQuestionList.Count)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }

        public async Task<JUpdateCOVIDQuestionResponse> SaveCOVIDQUestionAnswerAsync()
        {
            // Starts as an empty response so the no-changes path returns an object; the result can
            // still be null if the service returns null.
            JUpdateCOVIDQuestionResponse resp = new JUpdateCOVIDQuestionResponse();
            try
            {
                JUpdateCOVIDQuestionParam param = new JUpdateCOVIDQuestionParam();
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : Settings.Current.USER_NO;
                param.UserParams.CompanyId = Settings.Current.COMPANY_ID;
                param.ScheduleNo = SCHEDULE_NO;
                JCOVIDQuestionXMLData data = new JCOVIDQuestionXMLData();
                data.XML_DATA = await GetCOVIDQuestionXmlData();
                if (data == null || string.IsNullOrEmpty(data.XML_DATA))
                {
                   // With no dirty COVID items, the empty response is returned and nothing is
                   // posted.
                   return resp;
                }
                param.FormData = data;
                resp = await _DraveToService.UpdateCOIVDQuestion(param);
                if (resp != null && resp.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    // On success the questions are fetched again, which toggles IsBusy and
                    // LoadingMessage once more before the response is returned.
                    await GetCOIVDQuestionAsync();
                    return resp;
                }
            }
            catch (Exception ex)
            {
                // A failure after the service call returns that call's response; a failure before
                // it returns the empty one.
                Utils.WriteException(ex);
            }
            return resp;
        }


        private async Task<string> GetCOVIDQuestionXmlData()
        {
            string data = string.Empty;
            try
            {
                // Same flow as GetSurevyQuestionXmlData: reload, keep only IsDirty items,
                // serialize, and return an empty string on any logged failure.
                await GetCOVIDQuestionList();
                List<COVIDQuestionItem> item = COVIDQuestionList.FindAll(x => x.IsDirty == true);
                if (item != null && item.Count > 0)
                {
                    data = XMLSerializer.XMLSerialize(item);
                    if (string.IsNullOrEmpty(data))
                        throw new Exception(string.Format("XML Serialization failed(while syncing survey question- data is empty) "));
                }
                return data;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
            return data;
        }

        public async Task<bool> GetCovidReasonInfo()
        {
            try
            {
                return false;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }
        #endregion

    }
}
