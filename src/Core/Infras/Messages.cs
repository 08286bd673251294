/*
 * Maps an error code to the text shown to the user; the exception type built from a code takes its
 * message from here. Codes 2000, 2001, 2002, 2004, 2008 and 2009 have their own text.
 */
namespace DraveTo.Core.Infras
{
    /// <summary>
    /// User-facing texts of the error codes (BrareMexException and the permission alerts)
    /// </summary>
    public static class Messages
    {
        public static string GetMessage(int code)
        {
            switch (code)
            {
                case 2000: return "An unexpected error occurred. Please try again.";
                case 2001: return "No data was received from the server. Please try again.";
                case 2002: return "No internet connection. Please check your network settings and try again.";
                case 2004: return "User details were not found. Please register or log in again.";
                case 2008: return "Location service is turned off. Please turn on location to continue.";
                case 2009: return "Storage and camera permissions are needed. Please allow them in the app settings.";
                // Any other code, including 0 (ErrorCodes.Unknown) and unlisted codes such as
                // 2003, gets this generic text.
                default: return "Something went wrong. Please try again.";
            }
        }
    }
}
