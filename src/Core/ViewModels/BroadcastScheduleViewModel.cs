/*
 * Loads the signed-in user's broadcast schedules from the schedule service, exposes them with an
 * empty-list flag for binding, and sends the user's interest answer for one schedule back to the
 * service. GetBroadcastschedule sets IsProcessing around the load, and RefreshCommand's
 * can-execute check reads that flag. Both service calls take the company id and user number
 * returned by GetUserParameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using DraveTo.Core.Services;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Models.DataModels;

namespace DraveTo.Core.ViewModels
{
    public class  BroadcastScheduleViewModel : BaseViewModel
    {
        private readonly IBroadcastScheduleService _BroadcastScheduleervice;
        public BroadcastScheduleViewModel(IBroadcastScheduleService BroadcastScheduleervice, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
			_BroadcastScheduleervice = BroadcastScheduleervice;
        }
        public List<BroadcastSchedule> BroadcastSchedulelist { get; set; }

        bool _IsScheduleListEmpty;
        public bool IsScheduleListEmpty
        {
            get
            {
                return _IsScheduleListEmpty;
            }
            set
            {
                _IsScheduleListEmpty = value;
                OnPropertyChanged("IsScheduleListEmpty");
            }
        }
        public async Task<bool> GetBroadcastschedule()
        {
            IsProcessing = true;
            var param = await GetUserParameters();

            var userParams = new JUserParams();
            userParams.CompanyId = param.CompanyId;
            userParams.UserNo = param.UserNo;

            BroadcastSchedulelist = await _BroadcastScheduleervice.GetBroadcastScheduleList(userParams);

            // Raised after the list is assigned so the empty flag is true exactly when zero
            // schedules came back. A null list throws on Count and leaves IsProcessing set;
            // RefreshCommand's catch clears it, but a direct caller gets the exception with the
            // flag still true.
            IsScheduleListEmpty = BroadcastSchedulelist.Count > 0 ? false : true;
            OnPropertyChanged("BroadcastSchedulelist");
            IsProcessing = false;
            return true;
        }
        Command refreshCommand;
        public Command RefreshCommand
        {
            get
            {
                // Built once and cached. The action swallows any exception and clears
                // IsProcessing, so a failed refresh does not leave the flag set.
                return refreshCommand ?? (refreshCommand = new Command(async () => { try { await GetBroadcastschedule(); } catch (Exception) { IsProcessing = false; } }, () =>
                {
                    return !IsProcessing;
                }));
            }
        }

        /// <summary>
        /// Sends the selected item's ScheduleID and IsInterested answer with the user's ids. It
        /// returns true once the service call completes, and any exception reaches the caller.
        /// </summary>
        public async Task<bool> AcknowledgeBroadcastSchedule(BroadcastSchedule itemselcted)
        {
            var userdata = await GetUserParameters();
            JAcknowledgeBroadcastscheduleParam param = new JAcknowledgeBroadcastscheduleParam();
            param.ScheduleID = itemselcted.ScheduleID;
            param.IsInterested = itemselcted.IsInterested;         
            param.UserParams.CompanyId = userdata.CompanyId;
            param.UserParams.UserNo = userdata.UserNo;
            await _BroadcastScheduleervice.AcknowledgeBroadcastSchedule(param);
            return true;
        }
    }
}
