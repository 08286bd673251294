/*
 * Reads and saves the free-text shift note of one schedule. The caller sets SCHEDULE_NO first.
 * FetchShiftnote loads the note into SHIFT_NOTE_DESC for binding, and UpdateShiftNote sends the
 * edited text back and sets the refresh flag in Settings when the save succeeds.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System;
using System.Threading.Tasks;

namespace DraveTo.Core.ViewModels
{
    public class ShiftNoteViewModel : BaseViewModel
    {
        private readonly IScheduleService _scheduleService;
        string _SHIFT_NOTE_DESC;
        public ShiftNoteViewModel(IScheduleService ScheduleService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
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
        /// <summary>
        /// The setter raises a change notice on every set, even when the value is unchanged.
        /// </summary>
        public string SHIFT_NOTE_DESC
        {
            get { return _SHIFT_NOTE_DESC; }
            set
            {
                _SHIFT_NOTE_DESC = value;
                OnPropertyChanged("SHIFT_NOTE_DESC");
            }
        }

        public async Task FetchShiftnote()
        {
            try
            {


                if (IsBusy)
                    return;
                IsBusy = true;
                var user = await GetUserParameters();
                JscheduleDetailsInfoParam par = new JscheduleDetailsInfoParam();
                // When no user is returned, the request goes out without schedule or user fields.
                if (user != null)
                {
                    par.ScheduleId = SCHEDULE_NO;
                    // Check is Client mode enabled then pass clientno and if no client mode pass userno
                    par.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                    par.UserParams.CompanyId = user.CompanyId;
                }
                var result = await _scheduleService.GetShiftNote(par);
                SHIFT_NOTE_DESC = result;
                // IsBusy stays true for another half second after the note arrives before it is
                // cleared.
                await Task.Delay(500);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // IsBusy is cleared before the exception is logged and rethrown, so a later call
                // is not blocked by the guard.
                IsBusy = false;
                Utils.WriteException(ex);
                throw;
            }
        }
        public async Task<TResult> UpdateShiftNote()
        {
            var user = await GetUserParameters();
            JSaveShiftNoteParam param = new JSaveShiftNoteParam();
            if (user != null)
            {
                param.UserParams.CompanyId = user.CompanyId;
                param.ScheduleNo = SCHEDULE_NO;
                // Null or empty text is sent as is; other text is trimmed, so "  Fed lunch  " is
                // saved as "Fed lunch".
                param.ShiftNote = string.IsNullOrEmpty(SHIFT_NOTE_DESC) ? SHIFT_NOTE_DESC : SHIFT_NOTE_DESC.Trim();
            }
           
            var result = await _scheduleService.UpdateShiftNoteAsync(param);
            // There is no try block here, so service exceptions reach the caller. Only a SUCCESS
            // code sets IS_REFRESH_REQUIRED.
            if (result.Code == (int)ServiceResponseCode.SUCCESS)
            {
                Settings.Current.IS_REFRESH_REQUIRED = true;
            }
            return result;
        }
    }
}
