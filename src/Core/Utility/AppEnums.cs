namespace DraveTo.Core.Utility
{
    public enum ServiceResponseCode
    {
        SUCCESS = 1
    }

    // compared with an int through Equals, so plain ints
    public static class TResponseCode
    {
        public const int AccessGranted = 1;
    }

    // the values INativeService.GetDeviceInfo().Context reports (Android = 1)
    public enum DevicePlatformClass
    {
        android = 1,
        ios = 2
    }

    public enum EnumMessageType
    {
        InboxMessage = 1,
        OutboxMessage = 2,
        DraftMessage = 3
    }

    /// <summary>
    /// NotStarted is 0, so an unset or default value reads as not started.
    /// </summary>
    public enum EnumTaskStatus
    {
        NotStarted = 0,
        Yes = 1,
        No = 2
    }
}
