/*
 * Loads the company configuration for the settings screen and exposes the app version and update
 * flag, both read straight from Settings.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Infras;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System;
using System.Threading.Tasks;

namespace DraveTo.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        readonly IConfigurationService _configurationService;
        public SettingsViewModel(ISetupService setupService, IDashboardService dashboardService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _configurationService = configurationService;
        }
        public CompanyConfig CompanyConfig { get; set; }
        /// <summary>
        /// The value is read from Settings on every get and raises no change notice, so a binding
        /// updates only when it reads again.
        /// </summary>
        public bool IsAppUpdateAvailable
        {
             get { return Settings.Current.IS_NEW_VERSION_AVAILABLE;  } 
        }
        public string CurrentVersion
        {
            get { return $"{Settings.Current.CUR_APP_VERSION}"; }
        }
        public async Task FetchSettings()
        {
            try
            {

                // A second call while one is running returns at once without loading.
                if (IsBusy)
                    return;
                IsBusy = true;
                
                      // CompanyConfig is an auto-property, so this assignment alone raises no
                      // change notice.
                      CompanyConfig = await _configurationService.GetCompanyConfig();

                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                Utils.WriteException(ex);
            }
        }
    }
}
