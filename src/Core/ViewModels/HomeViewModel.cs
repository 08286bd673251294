using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Infras;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
	/// <summary>
	/// Home page view model: the feature menu, the company name and logo, and the unread message
	/// counter.
	/// </summary>
	public class HomeViewModel : BaseViewModel
    {
        private readonly ISetupService _setupService;
        private readonly IDashboardService _dashboardService;
		private readonly IUserAccountService _userAccountService;
        private readonly IDraveToService _draveToService = null;

		public HomeViewModel(ISetupService setupService, IDashboardService dashboardService, IDraveToService draveToService
			, IUserAccountService userAccountService, INativeService nativeService, ILogService logService, IConfigurationService configurationService)
			:base(nativeService, logService, configurationService)
        {
        	_setupService = setupService;
	        _dashboardService = dashboardService;
			Title = Constants.APPLICATION_NAME;
			Icon = "IconCaregiver.png";
            ShowHome = true;
            _userAccountService = userAccountService;
            _draveToService = draveToService;
        }

        private bool _showHome = false;

        public bool ShowHome
        {
            get { return _showHome; }
            set
            {
                _showHome = value;
                OnPropertyChanged(nameof(ShowHome));
            }
        }

        /// <summary>
        /// Reads the setting on every get. Bindings only refresh when a change notification is
        /// raised for this property.
        /// </summary>
        public bool IsCounterVisible { get { return ((Core.Utility.Settings.Current.UNREAD_MESSAGE_COUNT == 0) ? false : true); } }

        public string UnreadMessageCountTxt
        {
            get
            {
                // Pads to two digits: a count of 3 gives "03" and 12 gives "12". A count of zero
                // or less gives an empty string.
                return (Core.Utility.Settings.Current.UNREAD_MESSAGE_COUNT > 0) ? (Settings.Current.UNREAD_MESSAGE_COUNT >= 10 ? Settings.Current.UNREAD_MESSAGE_COUNT + "" : "0" + Settings.Current.UNREAD_MESSAGE_COUNT) : "";
            }
        }

        private string _CompanyName;
        /// <summary>
        /// The getter always wraps the stored name in parentheses. "X" shows as "(X)", and an unset
        /// name shows as "()".
        /// </summary>
        public string CompanyName { get { return $"({_CompanyName})"; }  set { _CompanyName = value; OnPropertyChanged(nameof(CompanyName)); } }

        private string _CompanyLogoImage;
        public string CompanyLogoImage { get { return _CompanyLogoImage; } set { _CompanyLogoImage = value; OnPropertyChanged(nameof(CompanyLogoImage)); } }

        private string _CompanyLogo;
        public string CompanyLogo
        {
            get { return _CompanyLogo; }
            set
            {
                SetProperty(ref _CompanyLogo, value);
            }
        }

        public Task<DeviceStatus> GetDeviceStatusAsync()
        {
            try
            {
                return _setupService.GetDeviceStatusAsync();
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// In client-centric mode the user's own number goes out as CLIENT_ID. UserNo is replaced
        /// by the registered caregiver id. When no user parameters exist, an empty request is still
        /// sent.
        /// </summary>
        public async Task<TResult> GetUserInfo()
        {
            try
            {
                JUserInfoParams par = new JUserInfoParams();
                JUserParams user = await GetUserParameters();
                if (user != null)
                {
                        if (Settings.Current.IS_CLIENT_CENTRIC())
                        {
                            par.UserParams = user;
                            // par.UserParams and user are the same object. CLIENT_ID must be read
                            // before the next line overwrites UserNo.
                            par.CLIENT_ID = user.UserNo;
                            par.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                        }
                        else
                        {
                            par.UserParams = user;
                        }
                }
                return await _setupService.GetUserInfo(par);
                
            }
            catch (Exception ex) { throw ex; }


        }
        /// <summary>
        /// The logo depends on IS_HOMEWATCH_USER. Returns true whenever neither config load throws.
        /// </summary>
        public async Task<Boolean> SetUser()
        {
            try{
                    var user =  await configurationService.GetUserConfig();
                    var company = await configurationService.GetCompanyConfig();
                    CompanyName = company.COMPANY_NAME;
                    if (user.IS_HOMEWATCH_USER)
                        CompanyLogoImage = "_ic_welviRio_logo.png";
                    else
                        CompanyLogoImage = "_ic_braremex_logo_small.png";

                    OnPropertyChanged(nameof(CompanyLogoImage));
            }
            catch (Exception ee) { throw ee;  }
            return true;
        }
        /// <summary>
        /// In client-centric mode the audit reports the caregiver's login id instead of the user's
        /// own ID. The activation token is sent as text in IMEI_No.
        /// </summary>
        public async Task<bool> UpdateLogoutAudit()
        {
            try
            {
                JUserInfoParams par = new JUserInfoParams();
                JUserParams user = await GetUserParameters();
                if (user != null)
                {
                    par.UserParams.CompanyId = user.CompanyId;
                        par.UserParams.IMEI_No = Convert.ToString(user.ActivationToken);
                    par.UserParams.UserID = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_LOGINID : user.UserID;
                }
                    return await _setupService.UpdateLogoutAudit(par);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<List<UserItem>> GetUserList()
        {
            try
            {

                return await _userAccountService.GetUsersList();
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }
		public List<HomePageItem> MenuItems { get; set; }
        /// <summary>
        /// it will display the avaialable  features
        /// </summary>
        public void SetHomeViewItem()
        {
            try
            {
                // The list is rebuilt on every call. Order: profile or clients, Schedules, then
                // Messages and Open Schedules only when not client-centric, then Settings.
                MenuItems = new List<HomePageItem>();


                    if (Settings.Current.IS_CLIENT_CENTRIC())
                    {
                            MenuItems.Add(new HomePageItem() { Name = "Client Profile", ImageName = "ic_patient_profile.png" });
                    }
                    else
                    {
                            MenuItems.Add(new HomePageItem() { Name = "Clients", ImageName = "ic_clients_menu.png" });
                    }
                MenuItems.Add(new HomePageItem() { Name = "Schedules", ImageName = "ic_schedules_menu.png" });
                if (!Settings.Current.IS_CLIENT_CENTRIC())
                {
                        // The count is padded inside parentheses: 5 gives "(05)" and 12 gives
                        // "(12)".
                        MenuItems.Add(new HomePageItem() { Name = "Messages", ImageName = "ic_messages_menu.png", COunt =$"({(Settings.Current.UNREAD_MESSAGE_COUNT < 10 ? "0" + Settings.Current.UNREAD_MESSAGE_COUNT : Settings.Current.UNREAD_MESSAGE_COUNT+"") })" });
                        MenuItems.Add(new HomePageItem() { Name = "Open Schedules", ImageName = "ic_open_schedule_menu.png" });
                       
                }
                MenuItems.Add(new HomePageItem() { Name = "Settings", ImageName = "ic_settings_menu.png" });

                // MenuItems is a plain auto-property, so the change has to be announced here or
                // bound views keep the old list.
                OnPropertyChanged("MenuItems");
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown. The home page still opens with whatever
                // items were added.
                Utils.WriteException(e);
            }
        }

        /// <summary>
        /// Uses the registered client's company in client-centric mode and the user's own company
        /// otherwise. The logo is replaced only on a SUCCESS response. Any other result keeps the
        /// current logo.
        /// </summary>
        public async Task GetCompanyLogo()
        {
            try
            {
                JCompanyLogoParam param = new JCompanyLogoParam();
                if (Core.Utility.Settings.Current.IS_CLIENT_CENTRIC())
                {
                    param.CompanyId = Core.Utility.Settings.Current.REG_CLIENT_COMPANY_ID;
                    param.UserParams.CompanyId = Core.Utility.Settings.Current.REG_CLIENT_COMPANY_ID;                    
                }
                else
                {
                    param.CompanyId = Core.Utility.Settings.Current.COMPANY_ID;
                    param.UserParams.CompanyId = Core.Utility.Settings.Current.COMPANY_ID;
                }

                    
                var response = await _draveToService.GetCompanyLogo(param);
                if (response != null)
                {
                    if (response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                    {
                        this.CompanyLogo = response.CompanyLogo;
                        OnPropertyChanged(nameof(CompanyLogo));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
