/*
 * Loads the data shown for one client, identified by CLIENT_NO, and exposes it as bindable
 * properties: the profile with company configuration, the profile picture, directions, shift
 * notes, the POC type document and schedule info. Each loader calls a service and then raises
 * property-changed notifications, so CLIENT_NO must be set before any of them runs. Most loaders
 * build request parameters from GetUserParameters or Settings. In client-centric mode they send
 * the registered client's CG id instead of the user's own number. IsProcessing is shared between
 * GetClientShiftNotes and RefreshCommand, whose can-execute check reads it.
 */
using System;
using DraveTo.Core.Services;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using DraveTo.Core.Models.JSON;
using Xamarin.Forms;
using DraveTo.Core.Utility;
using DraveTo.Core.BL.BusinessEntities;

namespace DraveTo.Core.ViewModels
{
    public class ClientProfileViewModel : BaseViewModel
    {
        #region Private Variables
        public readonly IClientService _clientservice = null;
        private readonly IDraveToService _draveToService = null;
        private string _DirectionDesc;
        private string _ClientProfielPic;
        private string _ShiftDesc;
        /// <summary>
        /// Backing value for ShiftNotesBY; GetClientShiftNotes passes it to the service on every
        /// refresh, so set it before running RefreshCommand.
        /// </summary>
        private int _ShiftNotesBY;
        #endregion

        #region Properties
        public int CLIENT_NO { get; set; }
        public string DirectionDesc
        {
            get
            {
                // Substitutes a fixed message when nothing is stored, so a null or empty direction
                // from GetClientDirection still shows text.
                return string.IsNullOrEmpty(_DirectionDesc) ? "No direction available..." : _DirectionDesc;
            }
            set
            {
                _DirectionDesc = value;
                OnPropertyChanged("DirectionDesc");
            }
        }

        public ClientDetailsItem ClientProfile { get; set; }

        /// <summary>
        /// Get or Set ClientProfielPic
        /// </summary>
        public string ClientProfielPic
        {
            get => _ClientProfielPic;
            set
            {
                SetProperty(ref _ClientProfielPic, value);
            }
        }

        public bool HasAdditionalAdres
        {
            // Computed from ClientProfile with no backing field, so bindings see a new value only
            // when GetClientProfileItem raises HasAdditionalAdres; false until a profile with at
            // least one address is loaded.
            get => ClientProfile != null && ClientProfile.ClientAddress != null && ClientProfile.ClientAddress.Count > 0 ? true : false;
        }
        public bool HasAdresNotes
        {
            // True only for a loaded profile whose ADRES_NOTES holds at least one character; like
            // HasAdditionalAdres it is refreshed only by the notification in GetClientProfileItem.
            get => ClientProfile != null && ClientProfile.ADRES_NOTES != null && !string.IsNullOrEmpty(ClientProfile.ADRES_NOTES) ? true : false;
        }
        public string ShiftDesc
        {
            get
            {
                // Same rule as DirectionDesc: a null or empty value shows the fixed message.
                return string.IsNullOrEmpty(_ShiftDesc) ? "No Shift notes available..." : _ShiftDesc;
            }
            set
            {
                _ShiftDesc = value;
                OnPropertyChanged("ShiftDesc");
            }
        }

        /// <summary>
        /// Client Shift Note List
        /// </summary>
        public List<ClientShiftNotesItem> ClientShiftNoteList { get; set; }


        /// <summary>
        /// Shift Notes By
        /// </summary>
        public int ShiftNotesBY
        {
            get => _ShiftNotesBY;
            set
            {
                SetProperty(ref _ShiftNotesBY, value);
            }
        }

        /// <summary>
        /// Company Config
        /// </summary>
        public CompanyConfig CompanyConfig { get; set; }
        #endregion

        #region Constructor
        public ClientProfileViewModel(IClientService ClientService, IDraveToService draveToService,
            INativeService nativeService, IConfigurationService configurationService,
            ILogService logServie)
            : base(nativeService, logServie, configurationService)
        {
            _clientservice = ClientService;
            _draveToService = draveToService;
        }

        #endregion

        #region Command

        Command refreshCommand;
        /// <summary>
        /// Gets the command that loads the client's shift notes.
        /// </summary>
        public Command RefreshCommand
        {
            get
            {
                // Created on first access and reused afterwards. The async lambda catches and
                // drops every exception, so a failed load leaves ClientShiftNoteList as it was.
                // The can-execute delegate blocks the command while IsProcessing is true.
                return refreshCommand ?? (refreshCommand = new Command(async () => { try { await GetClientShiftNotes(); } catch (Exception) { } }, () =>
                {
                    return !IsProcessing;
                }));
            }
        }

        #endregion

        #region Public Method


        public async Task<bool> GetClientProfileItem()
        {
            try
            {
                // A default CancellationToken can never be cancelled, so the service call runs to
                // completion.
                CancellationToken cancellationToken = new CancellationToken();
                ClientProfile = await _clientservice.GetClientProfileAsync(CLIENT_NO, cancellationToken);
                // Loaded after the profile; if the profile request throws, CompanyConfig keeps its
                // earlier value and no notifications are raised.
                CompanyConfig = await configurationService.GetCompanyConfig();
                // Raised by hand because ClientProfile and CompanyConfig are plain auto-properties
                // and the two Has flags are computed from ClientProfile.
                OnPropertyChanged("ClientProfile");
                OnPropertyChanged("HasAdditionalAdres");
                OnPropertyChanged("HasAdresNotes");
                OnPropertyChanged("ClientAdditionalAdres");
                OnPropertyChanged("CompanyConfig");
                return true;
            }
            catch (Exception ex)
            {
                // Every failure goes to the caller, so the method either returns true or throws.
                throw ex;
            }
        }

        /// <summary>
        /// Fetches the client schedule info.
        /// </summary>
        /// <returns>The client schedule info.</returns>
        public async Task<TResult> FetchClientDetails()
        {
            try
            {
                LoadingMessage = "Loading...";

                // If GetUserParameters returns null, the request goes out with its fields as
                // constructed, without user or company values.
                JClientsSchedulesParams par = new JClientsSchedulesParams();
                var user = await GetUserParameters();
                if (user != null)
                {
                    // Client-centric mode sends the registered client's CG id as UserNo and puts
                    // the signed-in user's number in ClientNo. Otherwise the user's own number is
                    // the UserNo and ClientNo is left unset.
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
                var result = await _clientservice.GetClientScheduleInfo(par);
                LoadingMessage = string.Empty;
                // This method only clears IsProcessing on success and never sets it to true.
                IsProcessing = false;
                return result;
            }
            catch (Exception ex)
            {
                // Clears the loading text and logs before rethrowing; IsProcessing is not touched
                // on this path.
                LoadingMessage = "";
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Method to  Get ClientProfilePic
        /// </summary>
        /// <returns></returns>
        public async Task GetClientProfilePic()
        {
            try
            {

                JClientProfilePicParam param = new JClientProfilePicParam();
                {
                    // Uses this view model's CLIENT_NO and takes company ids straight from
                    // Settings rather than from GetUserParameters.
                    param.ClientNo = CLIENT_NO;
                    if (Settings.Current.IS_CLIENT_CENTRIC())
                    {
                        param.CompanyId = Settings.Current.REG_CLIENT_COMPANY_ID;
                        param.UserParams.CompanyId = Settings.Current.REG_CLIENT_COMPANY_ID;
                    }
                    else
                    {
                        param.CompanyId = Settings.Current.COMPANY_ID;
                        param.UserParams.CompanyId = Settings.Current.COMPANY_ID;
                    }
                }

                JClientProfilePicResponse response = await _draveToService.GetClientProfilePic(param);
                // Only a non-null response carrying the success code replaces the picture; any
                // other response leaves ClientProfielPic unchanged.
                if (response != null && response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    ClientProfielPic = response.ClientProfilePic;
                    OnPropertyChanged("ClientProfielPic");

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Get Client Direction
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetClientDirection()
        {
            try
            {
                CancellationToken cancellationToken = new CancellationToken();
                // A null or empty direction is accepted and shown through the DirectionDesc fixed
                // message.
                DirectionDesc = await _clientservice.GetClientDirection(CLIENT_NO, cancellationToken);
                OnPropertyChanged("DirectionDesc");
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The client comes from the ClientNo argument, not CLIENT_NO, and is 0 when omitted; only
        /// the company id from GetUserParameters is sent, and the response is returned without
        /// checking its code.
        /// </summary>
        public async Task<JPocTypeResponse> GetPocTypePdf(int ClientNo = 0)
        {
            try
            {
                JUserParams user = await GetUserParameters();

                JPocTypeParam param = new JPocTypeParam();
                param.UserParams.CompanyId = user.CompanyId;
                param.ClientNo = ClientNo;

                JPocTypeResponse response = await _clientservice.GetPocTypePdf(param);

                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Get Shift Notes
        /// </summary>
        /// <returns></returns>
        public async Task GetClientShiftNotes()
        {
            try
            {
                JShiftNotesParam param = new JShiftNotesParam();
                param.ClientNo = CLIENT_NO;
                var user = await GetUserParameters();
                if (user != null)
                {

                    // Client-centric mode swaps only UserParams.UserNo for the registered CG id;
                    // both company id fields come from the user parameters either way.
                    if (Settings.Current.IS_CLIENT_CENTRIC())
                    {
                        param.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                        param.UserParams.CompanyId = user.CompanyId;
                        param.CompanyId = user.CompanyId;
                    }
                    else
                    {
                        param.UserParams.UserNo = user.UserNo;
                        param.UserParams.CompanyId = user.CompanyId;
                        param.CompanyId = user.CompanyId;
                    }
                }
                // Set only around the service call, after the parameters are built, so
                // RefreshCommand is blocked while the list downloads.
                IsProcessing = true;
                CancellationToken cancellationToken = new CancellationToken();
                // The returned list replaces the previous one as a whole.
                ClientShiftNoteList = await _clientservice.GetClientShiftNoteListAsync(param, _ShiftNotesBY, cancellationToken);
                OnPropertyChanged("ClientShiftNoteList");
                LoadingMessage = string.Empty;
                IsProcessing = false;
            }
            catch (Exception ex)
            {
                // Reset before rethrowing so RefreshCommand can run again after a failed load.
                IsProcessing = false;
                throw ex;
            }
        }
        #endregion
    }
}
