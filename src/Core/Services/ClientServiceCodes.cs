namespace DraveTo.Core.Services
{
    /// <summary>
    /// Raised by ClientService when the web API returns a null response.
    /// </summary>
    public enum CalrarelErrorCode
    {
        InvalidResponse = 2001
    }

    // the shift-notes filter (ClientProfileViewModel.ShiftNotesBY): 0 mine, 1 others, anything else all
    public static class ShiftNotes_FilterType
    {
        public const int BY_ME = 0;
        public const int BY_OTHERS = 1;
    }
}
