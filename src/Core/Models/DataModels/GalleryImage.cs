using System.IO;
using Xamarin.Forms;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A client photo: the bytes from the server or the camera, and the source the image views show
    /// </summary>
    public class GalleryImage : BaseModel
    {
        public int ImageId { get; set; }
        public byte[] OrgImage { get; set; }
        public string PhotoTakenDate { get; set; }
        public string ClientPhotoDate { get; set; }
        public string FileName { get; set; }
        // a placeholder shown while no photo has been taken or picked
        public bool IsOfflineImage { get; set; }

        private string _Comment;
        public string Comment { get => _Comment; set { _Comment = value; OnPropertyChanged(); } }

        private ImageSource _Source;
        public ImageSource Source
        {
            // A source that was set explicitly wins, and setting it back to null returns to the
            // bytes. Otherwise each read builds a new source whose factory opens a fresh
            // MemoryStream. With no bytes the result is null.
            get => _Source ?? (OrgImage == null ? null : ImageSource.FromStream(() => new MemoryStream(OrgImage)));
            set { _Source = value; OnPropertyChanged(); }
        }
    }
}
