namespace DraveTo.Core.Infras
{
    /// <summary>
    /// Neither the message nor the title may contain the bar itself.
    /// </summary>
    public static class Constants_Splitter
    {
        // separates message and title in an exception's text ("message|title")
        public const char MessageSplitter = '|';
    }
}
