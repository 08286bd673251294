namespace DraveTo.Core.Infras
{
    /// <summary>
    /// App-wide names. The database names are file names inside the personal folder.
    /// </summary>
    public static class Constants
    {
        public const string APPLICATION_NAME = "DraveTo";

        // schedule dates as the server sends them, e.g. "3/7/2025"
        public const string DateFormat = "M/d/yyyy";

        // master database: the registered caregivers (UserAccount); each caregiver's data is in its own file
        public const string MasterDatabaseName = "Braremex_Master.sqlite";

        // the database of the app's earlier versions
        public const string LocalDatabaseName = "Braremex.sqlite";

        // set when a page signs the user out on session timeout, so the login page can say why
        public static bool showSessionOutMessage;
    }
}
