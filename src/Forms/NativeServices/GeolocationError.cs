/*
 * Distinguishes the two geolocation failure kinds: no position available, and access not
 * authorized.
 */
namespace DraveTo.Forms.NativeServices
{
    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }
}
