/*
 * Loads the client list for the signed-in user. FetchClients sends a schedule-info request with
 * ids chosen by client-centric mode and, when a result comes back, calls GetClients to read the
 * client list and notify bindings. RefreshCommand runs FetchClients and discards any exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class ClientListViewModel : BaseViewModel
    {
        readonly IClientService _clientService;

        public ClientListViewModel(IClientService ClientService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _clientService = ClientService;
        }

        public List<ClientItem> ClientList { get; set; }

        /// <summary>
        /// Has no error handling of its own, so service exceptions reach the caller. Inside
        /// FetchClients they go to that method's catch.
        /// </summary>
        public async Task<bool> GetClients()
        {
            ClientList = await _clientService.GetClientListAsync();
            OnPropertyChanged("ClientList");
            return true;
        }

        public async Task<TResult> FetchClients()
        {
            try
            {
                LoadingMessage = "Loading...";
                JClientsSchedulesParams par = new JClientsSchedulesParams();
                var user = await GetUserParameters();
                // If no user parameters come back, the request is sent with its default ids.
                if (user != null)
                {
                    // In client-centric mode the roles swap: UserNo is the registered caregiver id
                    // from settings, and the user's own number is sent as ClientNo.
                    if (Settings.Current.IS_CLIENT_CENTRIC())
                    {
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

                TResult result = await _clientService.GetClientScheduleInfo(par);
                // A null result skips the reload, so ClientList keeps its earlier contents.
                if (result != null)
                    await GetClients();

                LoadingMessage = string.Empty;
                IsProcessing = false;
                return result;
            }
            catch (Exception ex)
            {
                LoadingMessage = "";
                IsProcessing = false;
                Utils.WriteException(ex);
                // The exception is logged and then rethrown to the caller after the loading state
                // is cleared.
                throw ex;
            }
        }

        Command refreshCommand;
        public Command RefreshCommand
        {
            get
            {
                // Built once and cached. Any exception is discarded here, so a failed fetch shows
                // up only through the log written in FetchClients.
                return refreshCommand ?? (refreshCommand = new Command(async () => { try { await FetchClients(); } catch (Exception) { } }, () =>
                {
                    return !IsProcessing;
                }));
            }
        }
    }
}
