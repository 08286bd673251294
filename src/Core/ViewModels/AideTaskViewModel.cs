/*
 * Loads the task list of one schedule, tracks whether it is empty, checks mandatory and declined
 * tasks, and sends task statuses back to the schedule service. FetchAideTaskList first calls
 * GetAideTaskAsync with the schedule and company, then reads the list for SCHEDULE_NO through
 * GetAideTask. The check methods, UpdateTasks and UpdateTaskListAsyn all use AideTaskList, so they
 * assume a fetch has filled it. UpdateTasks reports progress through LoadingMessage; on success it
 * also sets the app-wide refresh flag and calls DeleteAideTaskAsync.
 */
using System;
using System.Collections.Generic;
using DraveTo.Core.Models.DataModels;
using System.Threading.Tasks;
using DraveTo.Core.Services;
using Xamarin.Forms;
using System.Linq;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class AideTaskViewModel : BaseViewModel
    {
        private readonly IScheduleService _scheduleservice = null;
        public AideTaskViewModel(IScheduleService ScheduleService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            _scheduleservice = ScheduleService;
        }
        public int SCHEDULE_NO { get; set; }
        public List<AideTaskItem> AideTaskList { get; set; }
        public bool Can_Save_Enable { get; set; }
        public string CheckOutTime { get; set; }
        public bool IsFutureDaySchedule { get; set; }
        public AideTaskItem AideTaskSelected { get; set; }
        public bool IsTaskSaveAlert { get; set; }
        public string SaveMessage { get; set; }
        private bool _IsTaskEmpty;
        /// <summary>
        /// Raises change notification on set, so bindings update when a fetched list turns out
        /// empty.
        /// </summary>
        public bool IsTaskEmpty
        {
            get => _IsTaskEmpty;
            set
            {
                _IsTaskEmpty = value;
                OnPropertyChanged("IsTaskEmpty");
            }
        }
        public string IS_TASK_DONE { get; set; }
        public bool IsAllScreeningQuestionNotAnswred { get; set; }

        /// <summary>
        /// Stores the result of IsAllQuestionNotANswered in IsAllScreeningQuestionNotAnswred and
        /// always returns true. Exceptions from the service are not caught here.
        /// </summary>
        public async Task<bool> IsAllScreeningQuestionAnswered()
        {
            IsAllScreeningQuestionNotAnswred = await _scheduleservice.IsAllQuestionNotANswered(SCHEDULE_NO);
            return true;
        }

        Command refreshCommand;
        /// <summary>
        /// Created lazily and reused afterwards; it can execute only while IsProcessing is false.
        /// </summary>
        public Command RefreshCommand => refreshCommand ??
                (refreshCommand = new Command(async () => await FetchAideTaskList(), () => !IsProcessing));
        /// <summary>
        /// Returns the result of GetAideTaskAsync, or null after logging an exception. IsTaskEmpty
        /// becomes true when the reloaded list has zero items; a null list makes Count throw, which
        /// lands in the catch.
        /// </summary>
        public async Task<TResult> FetchAideTaskList()
        {
            try
            {
                JAideTaskParam Params = new JAideTaskParam();
                JUserParams user = await GetUserParameters();
                if (user != null)
                {
                    Params.ScheduleId = SCHEDULE_NO;
                    Params.UserParams.CompanyId = user.CompanyId;
                }

                TResult result = await _scheduleservice.GetAideTaskAsync(Params);
                // IsProcessing is cleared on both the success path and the failure path.
                IsProcessing = false;
                await GetAideTask();
                int taskCount = AideTaskList.Count();
                IsTaskEmpty = taskCount>0?false:true;
                return result;

            }
            catch (Exception ex)
            {
                IsProcessing = false;
                Utils.WriteException(ex);
                return null;
            }
        }
        public async Task<bool> GetAideTask()
        {
            AideTaskList = await _scheduleservice.GetAideTaskList(SCHEDULE_NO);
            OnPropertyChanged("AideTaskList");
            return true;
        }
        /// <summary>
        /// Returns true only when the service answers with SUCCESS; any exception is logged and
        /// yields false. LoadingMessage is cleared in finally on every path.
        /// </summary>
        public async Task<bool> UpdateTasks()
        {
            bool IsSucess = false;
            LoadingMessage = "Saving task list";
            try
            {
                JUserParams user = await GetUserParameters();
                JSaveAideTaskParam Params = new JSaveAideTaskParam();
                List<JAideTask> JaidetaskList = new List<JAideTask>();
                foreach (AideTaskItem item in AideTaskList)
                {
                    JaidetaskList.Add(new JAideTask
                    {
                        TaskId = item.TASK_ID,
                        TaskNo = item.TASK_INDEX,
                        TaskName = item.TASK_NAME_DESC,
                        TaskStatus = item.TASK_STATUS,
                        TaskDeclineReason = item.TASK_DECLINE_REASON
                    });

                }
                // Counts tasks answered Yes or No. IsTaskCompleted is set only when this count
                // equals the whole list count: 3 tasks with 2 Yes and 1 NotStarted give 2, so the
                // flag keeps its default.
                int Taskdonecount = AideTaskList.Where(x => x.TASK_STATUS == (int)EnumTaskStatus.No || x.TASK_STATUS == (int)EnumTaskStatus.Yes).Count();
                if (user != null)
                {
                    Params.UserParams.CompanyId = user.CompanyId;
                    Params.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo ;
                    Params.ScheduleNo = SCHEDULE_NO;
                    Params.AideTaskList = JaidetaskList;
                    if (AideTaskList != null && AideTaskList.Count == Taskdonecount)
                        Params.IsTaskCompleted = true;
                }
                TResult result = await _scheduleservice.UpdateAideTask(Params);
                SaveMessage = result.Message;

                // if sucess then delete in database
                if (result.Code == (int)ServiceResponseCode.SUCCESS)
                {
                    IsSucess = true;
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    LoadingMessage = "Task saved successfully.";
                    // The success message stays set for half a second before the delete call runs
                    // and the message is cleared.
                    await Task.Delay(500);
                    await _scheduleservice.DeleteAideTaskAsync();
                }
                LoadingMessage = "";
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
            finally
            {
                LoadingMessage = "";
            }
            return IsSucess;
        }

        /// <summary>
        /// True when any mandatory task is still NotStarted. Exceptions, such as one from a null
        /// list, are rethrown to the caller.
        /// </summary>
        public bool GetMandatotyTaskNotDone()
        {

            try
            {
                int count = AideTaskList.Where(x => x.TASK_STATUS == (int)EnumTaskStatus.NotStarted && x.IS_TASK_MANDATORY == true).Count();
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// With no selection this returns false at once. Otherwise it copies the decline reason of
        /// the first task with TASK_INDEX above 0 onto the selected task, then reports whether any
        /// task is marked No. If no such task exists, FirstOrDefault yields null, the property
        /// access throws, and the method logs and returns false.
        /// </summary>
        public bool GetDeclinedTask()
        {
            try
            {
                if (AideTaskSelected == null) return false;
                AideTaskSelected.TASK_DECLINE_REASON = AideTaskList.Where(x => x.TASK_INDEX > 0).FirstOrDefault().TASK_DECLINE_REASON;
                int count = AideTaskList.Where(x => x.TASK_STATUS == (int)EnumTaskStatus.No).Count();
                return count > 0 ? true : false;

            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Passes the current in-memory list to UpdateAideTaskAsync and returns its result;
        /// exceptions reach the caller.
        /// </summary>
        public async Task<bool> UpdateTaskListAsyn()
        {
            try
            {
                return await _scheduleservice.UpdateAideTaskAsync(AideTaskList);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
    }
}
