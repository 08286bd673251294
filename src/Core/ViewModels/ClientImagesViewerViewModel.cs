/*
 * Shows a client's photos for one schedule and lets the user take and send a new photo.
 * GetClientImages loads the list from the schedule service, numbers each image from 1 and marks it
 * as already on the server, then shows the first image. PreviewImageCommand later finds an image
 * by that number. CameraCommand takes a photo, copies it into memory, shows it as an unsaved image
 * and sets both unsaved flags. SaveImagedata resizes and Base64-encodes the shown bytes, sends
 * them, and clears the flags only when the server answers with the success code. ShowImage is the
 * one path that updates the preview fields.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class ClientImagesViewerViewModel : BaseViewModel
    {
        private readonly IScheduleService _scheduleService;
        private bool _CAN_TAKE_PHOTO, _CansendImage;
        private string _PhotoTakenDate;
        /// <summary>
        /// Starts as an empty image marked as already on the server, so before anything loads, the
        /// shown image counts as read-only.
        /// </summary>
        private GalleryImage _ClientImageGallry = new GalleryImage { IsOfflineImage = true };
        private ImageSource _PreviewImage;
        private ObservableCollection<GalleryImage> _Images;
        Command previewImageCommand, cameraCommand;

        public ClientImagesViewerViewModel(IScheduleService scheduleService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _scheduleService = scheduleService;
        }

        public int CLIENT_NO { get; set; }
        public int Schedule_No { get; set; }
        public bool CAN_TAKE_PHOTO { get { return _CAN_TAKE_PHOTO; } set { SetProperty(ref _CAN_TAKE_PHOTO, value); } }
        public bool CansendImage { get { return _CansendImage; } set { SetProperty(ref _CansendImage, value); } }
        public string PhotoTakenDate { get { return _PhotoTakenDate; } set { SetProperty(ref _PhotoTakenDate, value); } }
        // the shown image; IsOfflineImage marks one already on the server (read-only), a new photo has it false
        public GalleryImage ClientImageGallry { get { return _ClientImageGallry; } set { SetProperty(ref _ClientImageGallry, value); } }
        public ImageSource PreviewImage { get { return _PreviewImage; } set { SetProperty(ref _PreviewImage, value); } }
        public ObservableCollection<GalleryImage> Images { get { return _Images; } set { SetProperty(ref _Images, value); } }
        // both true while a newly taken photo waits to be sent (the page tests HasUnsavedPhoto before saving)
        public bool IsTaskSaveAlert { get; set; }
        public bool HasUnsavedPhoto { get; set; }

        public ICommand PreviewImageCommand
        {
            // The command parameter is matched against ImageId with object.Equals, so it must be a
            // boxed int that equals a number given out in GetClientImages. A string "2" never
            // matches an int 2, so ShowImage receives null and returns. A null Images also ends in
            // a no-op.
            get { return previewImageCommand ?? (previewImageCommand = new Command(id => ShowImage(Images?.FirstOrDefault(x => Equals(x.ImageId, id))))); }
        }

        public ICommand CameraCommand
        {
            // The command is built once and reused. Its can-execute check is the same camera test
            // that ExecuteCameraCommand repeats after initializing the plugin.
            get { return cameraCommand ?? (cameraCommand = new Command(async () => await ExecuteCameraCommand(), CanExecuteCameraCommand)); }
        }

        /// <summary>
        /// Any image passed here enables sending (CansendImage), whether it came from the server or
        /// from the camera. A null image leaves the current preview as it was.
        /// </summary>
        void ShowImage(GalleryImage image)
        {
            if (image == null)
                return;
            ClientImageGallry = image;
            PreviewImage = image.Source;
            PhotoTakenDate = image.PhotoTakenDate;
            CansendImage = true;
        }

        #region Local
        public bool CanExecuteCameraCommand()
        {
            return CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported;
        }

        public async Task ExecuteCameraCommand()
        {
            try
            {
                // The media plugin is initialized before the camera is checked again, so the
                // command still stops cleanly when the camera turns out to be unavailable.
                await CrossMedia.Current.Initialize();
                if (!CanExecuteCameraCommand())
                    return;
                // As an example, client 42 gets a file named Client_42_ followed by the 14-digit
                // local timestamp and .jpg. A null result, for instance when the user backs out of
                // the camera, ends the command with nothing shown.
                var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "ClientPhotos",
                    Name = $"Client_{CLIENT_NO}_{DateTime.Now:yyyyMMddHHmmss}.jpg"
                });
                if (file == null)
                    return;
                byte[] bytes;
                // The photo is copied into a byte array so the bytes stay usable after the media
                // file is disposed below.
                using (var stream = file.GetStream())
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    bytes = ms.ToArray();
                }
                // The taken date is stored to the minute, and IsOfflineImage false marks the image
                // as new and not yet on the server.
                var image = new GalleryImage
                {
                    OrgImage = bytes,
                    FileName = Path.GetFileName(file.Path),
                    PhotoTakenDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm"),
                    IsOfflineImage = false
                };
                file.Dispose();
                ShowImage(image);
                IsTaskSaveAlert = HasUnsavedPhoto = true;
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so the awaiting caller still sees the
                // failure.
                Utils.WriteException(ex);
                throw ex;
            }
        }
        #endregion

        #region API
        public async Task GetClientImages()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Loading pictures...";
                JclientPhotoParam param = new JclientPhotoParam { ClientNo = CLIENT_NO, ScheduleNo = Schedule_No, IsScheduleReq = true };
                param.UserParams = await GetUserParameters();
                var list = await _scheduleService.GetClientPhotoAsync(param);
                // Ids restart at 1 on every load, so they are positions in this list and not
                // server identifiers. Ids from an earlier collection stop matching after a reload.
                int id = 0;
                foreach (var image in list)
                {
                    image.ImageId = ++id;
                    image.IsOfflineImage = true;
                }
                // The collection is replaced rather than cleared, so the Images setter raises a
                // single change. An empty list gives an empty collection, and ShowImage(null)
                // below then leaves the preview unchanged.
                Images = new ObservableCollection<GalleryImage>(list);
                ShowImage(list.FirstOrDefault());
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, so the busy indicator never stays on.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }

        public async Task<bool> SaveImagedata(GalleryImage image)
        {
            try
            {
                // The upload takes its file name, comment and date from the image passed in, plus
                // the client and schedule numbers set on this view model.
                JclientPhotoParam param = new JclientPhotoParam
                {
                    ClientNo = CLIENT_NO,
                    ScheduleNo = Schedule_No,
                    IsScheduleReq = true,
                    File_name = image.FileName,
                    Comments = image.Comment,
                    PhotoTakenDate = image.PhotoTakenDate,
                    Base64Imagestring = Convert.ToBase64String(nativeService.ResizeImage(image.OrgImage, 800, 600))
                };
                param.UserParams = await GetUserParameters();
                // In client-centric mode, the user number in the request is replaced by the
                // registered caregiver id held in settings.
                if (Settings.Current.IS_CLIENT_CENTRIC())
                    param.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                var response = await _scheduleService.SaveClientPhoto(param);
                // Any response code other than success returns false and leaves both unsaved flags
                // set, so the page can try again. On success, the settings flag asks for a
                // refresh.
                bool saved = response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS;
                if (saved)
                {
                    IsTaskSaveAlert = HasUnsavedPhoto = false;
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                }
                return saved;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
            finally
            {
                // IsBusy and IsLoading are cleared in every outcome, including when the encoding
                // or the request throws.
                IsBusy = false;
                IsLoading = false;
            }
        }
        #endregion
    }
}
