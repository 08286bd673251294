/*
 * Declares a subset of the platform calls in the core INativeService: device info, network check,
 * OS version, Google Maps availability and map opening.
 */
using DraveTo.Core.Models.JSON;

namespace DraveTo.Forms.NativeServices.INativeService
{
    public interface INative
    {
        JDeviceInfo GetDeviceInfo();
        bool IsNetworkAvailable();
        string getOSversion();
        bool hasGoogleMap();
        bool OpenMapLocation(string Location, bool UseGoogleMap);
    }
}
