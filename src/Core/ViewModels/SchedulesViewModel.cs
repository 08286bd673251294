/*
 * Loads a caregiver's or client's schedule list and exposes one slice of it for binding.
 * FetchSchedules, usually run through RefreshCommand, builds request parameters from the current
 * user and the client mode, then asks the schedule service for the list. GetSchedules then reads
 * the previous, today's or upcoming slice chosen by DaySpan. IsProcessing and LoadingMessage from
 * the base class track the fetch, and IsProcessing also gates the command.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class SchedulesViewModel : BaseViewModel
    {
        private readonly IScheduleService _scheduleService;
        /// <summary>
        /// 0 = previous, 1 = today, 2 = upcoming; see GetSchedules.
        /// </summary>
        private int _DaySpan;
        Command _refreshCommand;
        public SchedulesViewModel(IScheduleService ScheduleService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _scheduleService = ScheduleService;
            // The view model starts on today's schedules.
            DaySpan = 1;
        }
        public int DaySpan
        {
            get { return _DaySpan; }
            set { SetProperty(ref _DaySpan, value); }
        }
        public List<SchedueleItem> SchedulesList { get; set; }

        /// <summary>
        /// The command is created on first read and reused. It can run only while IsProcessing is
        /// false, and the task returned by FetchSchedules is discarded.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return _refreshCommand
                    ?? (_refreshCommand = new Command(async () => await FetchSchedules(),
                                        () => { return !IsProcessing; }));
            }
        }
        public async Task GetSchedules()
        {
            try
            {
                // Any other span, such as 3, matches no case, so SchedulesList stays as it was
                // while the change notice below still fires.
                switch (_DaySpan)
                {
                    case 0: SchedulesList = await _scheduleService.GetPreviousScheduleAsync(); break;
                    case 1: SchedulesList = await _scheduleService.GetTodaysScheduleAsync(); break;
                    case 2: SchedulesList = await _scheduleService.GetUpcomingScheduleAsync(); break;
                }
                // SchedulesList is an auto-property, so bindings see the new list only through
                // this explicit notice.
                OnPropertyChanged("SchedulesList");

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<TResult> FetchSchedules()
        {
            try
            {
                IsProcessing = true;
                var par = new Core.Models.JSON.JClientsSchedulesParams();
                var user = await GetUserParameters();
                if (user != null)
                {
                    // Check is Client mode enabled then pass clientno and if no client mode pass userno
                    if (Settings.Current.IS_CLIENT_CENTRIC())
                    {
                        // In client mode the registered client id goes in UserNo and the signed-in
                        // user's number moves to ClientNo.
                        par.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                        par.UserParams.CompanyId = user.CompanyId;
                        par.ClientNo = user.UserNo;

                       
                    }
                    else
                    {
                        par.UserNo = user.UserNo;
                        par.UserParams.CompanyId = user.CompanyId;
                    }
                  
                }
                var result = await _scheduleService.GetScheduleListAsync(par);

                // A null result skips the slice reload, but the busy state is still cleared and
                // the null is returned.
                if (result != null)
                    await GetSchedules();
                LoadingMessage = string.Empty;
                IsProcessing = false;
                return result;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as null rather than thrown.
                IsProcessing = false;
                LoadingMessage = "";
                Utils.WriteException(ex);
            }
            return null;
        }

    }
}
