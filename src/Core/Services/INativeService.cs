/*
 * Declares the platform-specific operations the core layer calls: device and network information,
 * map launching, redirects to settings and the store, PDF display and image resizing.
 */
using DraveTo.Core.Models.JSON;

namespace DraveTo.Core.Services
{
    public interface INativeService
    {
        int GetPlatformContext();
        JDeviceInfo GetDeviceInfo();
        bool IsNetworkAvailable();
        string GetOSversion();
        bool HasGoogleMap();
        /// <summary>
        /// The bool result reports whether a map could be opened. UseGoogleMap lets the caller pick
        /// the map app, for example after checking HasGoogleMap.
        /// </summary>
        bool OpenMapLocation(string Location, bool UseGoogleMap);
        void ReDirectToSettings();
        void GetAppVersion();
        void ReDirectToStore();
        /// <summary>
        /// Takes both a file path and the PDF bytes.
        /// </summary>
        void OpenPocSnapshot(string filePath, byte[] PocPdfByte);
        byte[] ResizeImage(byte[] imageData, float width, float height);
        void ReDirectToappSettings();
    }
}
