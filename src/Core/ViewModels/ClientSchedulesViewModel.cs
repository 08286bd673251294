/*
 * Shows one client's profile and schedules, whether a CDS schedule may be created, and the
 * client's profile picture. FetchSchedules asks the schedule service for the user's schedule list.
 * When a result comes back, it reloads the client details and then the schedules from the client
 * service by CLIENT_NO, picking today's or all schedules by DaySpan. RefreshCommand runs
 * FetchSchedules and is disabled while IsProcessing is true. FetchSchedules resets IsProcessing
 * whether it succeeds or fails. GetCDSClientList and GetClientProfilePic log their errors and do
 * not rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class ClientSchedulesViewModel : BaseViewModel
    {
        private readonly IClientService _clientService;
        private readonly IDraveToService _draveToService;
        private readonly IScheduleService _scheduleService;
        private int _DaySpan;
        private ClientDetailsItem _ClientDetails;
        private string _ClientProfilePic;
        private List<SchedueleItem> _ClientScheduleList;
        private bool _IsCdsEnable;
        Command refreshCommand;

        public ClientSchedulesViewModel(IClientService clientService, IDraveToService draveToService, IScheduleService scheduleService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _scheduleService = scheduleService;
            _clientService = clientService;
            _draveToService = draveToService;
        }

        public int CLIENT_NO { get; set; }
        // 0 today, 1 all
        public int DaySpan { get { return _DaySpan; } set { SetProperty(ref _DaySpan, value); } }
        public ClientDetailsItem ClientDetails { get { return _ClientDetails; } set { SetProperty(ref _ClientDetails, value); } }
        public string ClientProfilePic { get { return _ClientProfilePic; } set { SetProperty(ref _ClientProfilePic, value); } }
        public List<SchedueleItem> ClientScheduleList { get { return _ClientScheduleList; } set { SetProperty(ref _ClientScheduleList, value); } }
        public bool IsCdsEnable { get { return _IsCdsEnable; } set { SetProperty(ref _IsCdsEnable, value); } }

        public Command RefreshCommand
        {
            get
            {
                // Exceptions are dropped here because FetchSchedules has already logged them
                // before rethrowing.
                return refreshCommand ?? (refreshCommand = new Command(async () => { try { await FetchSchedules(); } catch (Exception) { } }, () => !IsProcessing));
            }
        }

        #region Local
        public async Task GetClientDetailsItem()
        {
            ClientDetails = await _clientService.GetClientProfileAsync(CLIENT_NO);
        }

        public async Task GetClientSchedules()
        {
            // Any DaySpan other than 0 loads all schedules. For example, DaySpan 2 behaves like 1.
            ClientScheduleList = DaySpan == 0 ? await _clientService.GetClientTodaySchedulesAsync(CLIENT_NO) : await _clientService.GetClientAllSchedulesAsync(CLIENT_NO);
        }
        #endregion

        #region API
        public async Task<TResult> FetchSchedules()
        {
            try
            {
                JClientsSchedulesParams par = new JClientsSchedulesParams();
                var user = await GetUserParameters();
                // Only the company id is copied from the user parameters into the request's own
                // UserParams, and the user and client numbers are set separately below.
                par.UserParams.CompanyId = user.CompanyId;
                // In client-centric mode, the caregiver id goes in UserNo and the logged-in user
                // number goes in ClientNo. Otherwise the logged-in user number alone goes in
                // UserNo.
                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    par.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                    par.ClientNo = user.UserNo;
                }
                else
                    par.UserNo = user.UserNo;
                var result = await _scheduleService.GetScheduleListAsync(par);
                // A null result skips the reload, but IsProcessing is still reset and null is
                // returned to the caller.
                if (result != null)
                {
                    await GetClientDetailsItem();
                    await GetClientSchedules();
                }
                IsProcessing = false;
                return result;
            }
            catch (Exception ex)
            {
                IsProcessing = false;
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task GetCDSClientList(int clientNo)
        {
            try
            {
                JCDSClientParam param = new JCDSClientParam();
                var user = await GetUserParameters();
                param.CompanyId = user.CompanyId;
                param.UserParams.CompanyId = user.CompanyId;
                // The user number follows the same rule as in FetchSchedules: the caregiver id in
                // client-centric mode, otherwise the logged-in user.
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                var response = await _draveToService.GetCDSClientList(param);
                // For example, with the setting on and a list that holds ClientNo 42, calling with
                // 42 gives true. If the setting is off, the response or its list is null, or the
                // client is missing from the list, the result is false. An exception leaves
                // IsCdsEnable unchanged.
                IsCdsEnable = Settings.Current.CAN_CREATE_CDS_SCHEDULE && response?.CDSClientList != null && response.CDSClientList.Any(x => x.ClientNo == clientNo);
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }

        public async Task GetClientProfilePic()
        {
            try
            {
                JClientProfilePicParam param = new JClientProfilePicParam { ClientNo = CLIENT_NO };
                // The company comes from the registered client's company in client-centric mode,
                // otherwise from the general company setting.
                param.CompanyId = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_COMPANY_ID : Settings.Current.COMPANY_ID;
                param.UserParams.CompanyId = param.CompanyId;
                // A null response or a non-success code leaves ClientProfilePic unchanged.
                var response = await _draveToService.GetClientProfilePic(param);
                // the page calls this inside Task.Run: notify on the main thread
                if (response != null && response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                    Device.BeginInvokeOnMainThread(() => ClientProfilePic = response.ClientProfilePic);
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }
        #endregion
    }
}
