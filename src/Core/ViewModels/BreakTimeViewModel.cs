/*
 * Shows, adds and deletes break times for one schedule through the schedule service, and holds the
 * flags and text values a break-time screen binds to. Each property backed by a field raises
 * change notification on set. fetchBreakTime asks the service for the schedule's breaks and, on
 * success, reloads BreakTimeList with GetBreakTime and copies a start and end time into
 * BreakTimeData. AddBreakTime and DeleteBreakTime both send the schedule and user parameters. On a
 * SUCCESS response they set the app-wide refresh flag and call fetchBreakTime, so the list and
 * BreakTimeData reflect the change. SCHEDULE_NO must be set before any of these calls.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class BreakTimeViewModel : BaseViewModel
    {

        private readonly IScheduleService _scheduleService;

        /// <summary>
        /// Any exception while storing the service is logged rather than thrown.
        /// </summary>
        public BreakTimeViewModel(IScheduleService ScheduleService, INativeService nativeService,
            IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            try
            {
                _scheduleService = ScheduleService;
             
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        
        }

        public int SCHEDULE_NO { get; set; }
        public bool CAN_EDIT { get; set; }
        public List<BreakTime> BreakTimeList { get; set; }
        public BreakTime BreakTimeData { get; set; }
        public bool IS_AUTO_TIME { get; set; }

        private bool _IS_ENABLE;
        public bool IS_ENABLE
        {
            get => _IS_ENABLE;
            set
            {
                _IS_ENABLE = value;
                OnPropertyChanged("IS_ENABLE");
            }
        }

        private bool _IS_STK_VISIBLE;
        public bool IS_STK_VISIBLE
        {
            get => _IS_STK_VISIBLE;
            set
            {
                _IS_STK_VISIBLE = value;
                OnPropertyChanged("IS_STK_VISIBLE");
            }
        }


        private bool _IS_BTN_VISIBLE;
        public bool IS_BTN_VISIBLE
        {
            get => _IS_BTN_VISIBLE;
            set
            {
                _IS_BTN_VISIBLE = value;
                OnPropertyChanged("IS_BTN_VISIBLE");
            }
        }

        private bool _IS_TOOL_VISIBLE;
        public bool IS_TOOL_VISIBLE
        {
            get => _IS_TOOL_VISIBLE;
            set
            {
                _IS_TOOL_VISIBLE = value;
                OnPropertyChanged("IS_TOOL_VISIBLE");
            }
        }
        private string _START_BREAK_TIME;
        public string START_BREAK_TIME
        {
            get => _START_BREAK_TIME;
            set
            {
                _START_BREAK_TIME = value;
                OnPropertyChanged("START_BREAK_TIME");
            }
        }

        private string _END_BREAK_TIME;
        public string END_BREAK_TIME
        {
            get => _END_BREAK_TIME;
            set
            {
                _END_BREAK_TIME = value;
                OnPropertyChanged("END_BREAK_TIME");
            }
        }

        /// <summary>
        /// AddBreakTime sends this as BreakTimeType, so it must be set before that call.
        /// </summary>
        private int _BREAK_TIME_TYPE;
        public int BREAK_TIME_TYPE
        {
            get => _BREAK_TIME_TYPE;
            set
            {
                _BREAK_TIME_TYPE = value;
                OnPropertyChanged("BREAK_TIME_TYPE");
            }
        }

        /// <summary>
        /// Returns the service result whatever its code, or null after logging an exception. The
        /// user number is REG_CLIENT_CG_ID in client-centric mode and the user's own UserNo
        /// otherwise.
        /// </summary>
        public async Task<TResult> fetchBreakTime()
        {
            try
            {

                JUserParams user = await GetUserParameters();
                JGetBreakTimeParam param = new JGetBreakTimeParam();
                // param was just created, so only the user check can skip this block; without a
                // user the request carries default values.
                if (user != null && param != null)
                {
                    param.UserParams.CompanyId = user.CompanyId;
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                }

                TResult result = await _scheduleService.GetBreakTime(param);
                if(result.Code == (int)ServiceResponseCode.SUCCESS)
                {
                    await GetBreakTime();
                    // The loop overwrites the same two fields on each pass, so BreakTimeData ends
                    // with the start and end of the last entry. Breaks of 10:00 to 10:15 and 13:00
                    // to 13:30 leave it holding 13:00 and 13:30. An empty list leaves a new
                    // BreakTime with default values, and a null list leaves BreakTimeData
                    // unchanged.
                    if (BreakTimeList != null) {
                        BreakTimeData = new BreakTime();
                        foreach (BreakTime bkItem in BreakTimeList)
                        {
                            BreakTimeData.BreakStartTime = bkItem.BreakStartTime;
                            BreakTimeData.BreakEndTime = bkItem.BreakEndTime;
                        }
                    }
                }
                


                return result;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Reads the schedule's breaks from the service by SCHEDULE_NO. If that call throws, it
        /// logs, returns false and leaves BreakTimeList as it was.
        /// </summary>
        public async Task<Boolean> GetBreakTime()
        {
            try
            {
                BreakTimeList = await _scheduleService.GetBreakTimeAsync(SCHEDULE_NO);
                OnPropertyChanged("BreakTimeList");

                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
            
        }

        /// <summary>
        /// Both times default to null and are passed on as given, together with BREAK_TIME_TYPE.
        /// The response's error block is mapped into a new TResult, so callers see its code and
        /// message on both success and failure. Null comes back only after a logged exception.
        /// </summary>
        public async Task<TResult> AddBreakTime(string StartTime= null, string EndTime= null)
        {
            try
            {

                JUserParams user = await GetUserParameters();
                JSaveBreakTimeParam param = new JSaveBreakTimeParam();
                if(user != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;

                    param.BreakStartTime = StartTime;
                    param.BreakEndTime = EndTime;
                    param.BreakTimeType = BREAK_TIME_TYPE;
                }
                JBaseResponse result = await _scheduleService.UpdateBreakTime(param);
                if(result.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    // The refresh runs before the result is built, so the screen data is already
                    // reloaded when the caller receives the code.
                    await fetchBreakTime();
                }

                TResult ret = new TResult();
                ret.Code = result.Error.ResponseCode;
                ret.Message = result.Error.Message;
                return ret;
            } 
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Reuses the fetch request type to name the schedule and user whose break is deleted.
        /// Returns true only for a SUCCESS response; an exception is logged and gives false.
        /// </summary>
        public async Task<bool> DeleteBreakTime()
        {
            try
            {
             
                JUserParams user = await GetUserParameters();
                JGetBreakTimeParam param = new JGetBreakTimeParam();
                if (user != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                }
                JBaseResponse result = await _scheduleService.DeleteBreakTime(param);
            
                if (result.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    await fetchBreakTime();
                }

                return result.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                return false;
            }
        }
    }
}
