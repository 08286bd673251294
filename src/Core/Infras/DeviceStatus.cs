/*
 * Device registration state: NOT_REGISTERED is -1, then LOGGED_OUT 0 and ACTIVE 1.
 */
namespace DraveTo.Core.Infras
{
    public enum DeviceStatus
    {   
        NOT_REGISTERED = -1,
        LOGGED_OUT,
        ACTIVE
    }
}
