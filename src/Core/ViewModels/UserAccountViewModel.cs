/*
 * Loads the locally stored user accounts into UsersList for a list screen. The list is refreshed
 * through RefreshCommand, and IsProcessing tracks the load.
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
    public class UserAccountViewModel : BaseViewModel
    {
        private readonly IUserAccountService _UserAccountService;
        Command _refreshCommand;

        public List<UserItem> UsersList { get; set; }
        public UserAccountViewModel(INativeService nativeService, IConfigurationService configurationService, ILogService logServie, IUserAccountService userAccountService) : base(nativeService, logServie, configurationService)
        {
            _UserAccountService = userAccountService;
        }
        /// <summary>
        /// The command is built on first read and reused; it can run only while IsProcessing is
        /// false.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                return _refreshCommand
                    ?? (_refreshCommand = new Command(async () => await FetchUsers(),
                                        () => { return !IsProcessing; }));
            }
        }
        public async Task<TResult> FetchUsers()
        {
            try
            {
                IsProcessing = true;
                // UsersList is an auto-property, so replacing it raises no change notice.
                UsersList = await _UserAccountService.GetUsersList();
                LoadingMessage = string.Empty;
                IsProcessing = false;
              
            }
            catch (Exception ex)
            {
                IsProcessing = false;
                LoadingMessage = "";
                Utils.WriteException(ex);
            }
            // Returns null on success and on failure alike; errors are only logged.
            return null;
        }
    }
}
