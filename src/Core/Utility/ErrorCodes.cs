namespace DraveTo.Core.Utility
{
    // Codes passed to BrareMexException; each value has its text in Messages.GetMessage

    public enum ErrorCodes
    {
        Unknown = 0
    }

    public enum ApplicationExceptionTypes
    {
        UnKnownException = 2000
    }

    public enum ExceptionType
    {
        NoData = 2001,
        NoInternet = 2002
    }

    /// <summary>
    /// NULLRESPONSE shares 2001 with ExceptionType.NoData, so both show the same message.
    /// </summary>
    public enum BrareMexResonseCode
    {
        SUCCESS = 1,
        NULLRESPONSE = 2001
    }

    public enum ErrorCode
    {
        NotFound = 2004
    }
}
