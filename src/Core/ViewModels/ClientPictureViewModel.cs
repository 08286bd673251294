/*
 * Loads the photos of the client in CLIENT_NO from the client service into Images. Only the client
 * number and the user parameters go into the request, and no schedule number.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    // Client pictures (ClientPicturePage): a read-only gallery of the client's photos
    public class ClientPictureViewModel : BaseViewModel
    {
        private readonly IClientService _clientService;
        private ObservableCollection<GalleryImage> _Images;

        public ClientPictureViewModel(IClientService clientService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _clientService = clientService;
        }

        public int CLIENT_NO { get; set; }
        public ObservableCollection<GalleryImage> Images { get { return _Images; } set { SetProperty(ref _Images, value); } }

        #region API
        /// <summary>
        /// Returns true when loading succeeds. On failure it clears the loading message and
        /// rethrows, so it never returns false. IsBusy is not touched here, which leaves the page
        /// in charge of any busy indicator.
        /// </summary>
        public async Task<bool> GetClientImages()
        {
            try
            {
                LoadingMessage = "Loading pictures...";
                JclientPhotoParam param = new JclientPhotoParam { ClientNo = CLIENT_NO };
                param.UserParams = await GetUserParameters();
                var list = await _clientService.GetClientPhotoAsync(param);
                // A new collection replaces the old one, so the page gets one change notification
                // for Images.
                Images = new ObservableCollection<GalleryImage>(list);
                LoadingMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                LoadingMessage = string.Empty;
                Utils.WriteException(ex);
                throw ex;
            }
        }
        #endregion
    }
}
