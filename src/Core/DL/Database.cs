using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using SQLite;

namespace DraveTo.Core.DL
{
    /// <summary>
    /// Opens the sqlite files in the personal folder: the master one (registered caregivers) and the one of the
    /// current caregiver or client (Utils.ReferenceDb). Connections are cached per file; the first open creates the tables.
    /// </summary>
    public static class Database
    {
        // every table the services use; each file gets all of them, since before login the user tables are read from the master file
        static readonly Type[] Tables =
        {
            typeof(UserAccount), typeof(UserConfig), typeof(CompanyConfig), typeof(AppConfig), typeof(ClientsInfo),
            typeof(ClientAddress), typeof(ScheduleInfo), typeof(ScheduleAideTask), typeof(BreakTimeInfo), typeof(MessageInfo),
            typeof(DraftMessage1), typeof(ExceptionInfo), typeof(VitalBP), typeof(VitalBloodGulcose), typeof(VitalO2Sat),
            typeof(VitalPulse), typeof(VitalTemp), typeof(VitalWeight), typeof(DmasSurveyQuestion), typeof(COVIDScreeningQuestion),
            typeof(PatientIdentifier1), typeof(AudioRecording), typeof(ClientPhotoInfo), typeof(USER), typeof(APPLICATION)
        };

        /// <summary>
        /// Keyed by full path and guarded by locking this dictionary. Entries are only ever added,
        /// so each file's connection stays open for the life of the process.
        /// </summary>
        static readonly Dictionary<string, SQLiteAsyncConnection> Connections = new Dictionary<string, SQLiteAsyncConnection>();

        public static SQLiteAsyncConnection GetConnection(CancellationToken cancellationToken)
        {
            // When no reference database is set, Open falls back to the master file.
            return Open(Utils.ReferenceDb(cancellationToken));
        }

        public static SQLiteAsyncConnection GetConnectionToMaster(CancellationToken cancellationToken)
        {
            return Open(Constants.MasterDatabaseName);
        }

        /// <summary>
        /// Opens (and so creates) the current user's database
        /// </summary>
        public static Task InitDatabase()
        {
            // Only the side effect matters here: the first open of a file creates its tables, and
            // the connection stays cached.
            GetConnection(CancellationToken.None);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Deletes every row of the entity's table (called inside RunInTransactionAsync)
        /// </summary>
        public static void ClearTableData(SQLiteConnection connection, Type entity)
        {
            // The table name comes from the mapping, so a [Table] name is honoured. It is quoted
            // so odd names still work.
            connection.Execute($"DELETE FROM \"{connection.GetMapping(entity).TableName}\"");
        }

        static SQLiteAsyncConnection Open(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                fileName = Constants.MasterDatabaseName;
            // The Create option makes the personal folder if it is missing, so the first open on a
            // fresh install works.
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), fileName);
            lock (Connections)
            {
                if (!Connections.TryGetValue(path, out var connection))
                {
                    // A short-lived synchronous connection runs CreateTable for every type once
                    // per file per process. CreateTable adds missing tables and columns to an
                    // existing file. The async connection is cached only after this, inside the
                    // lock, so no caller gets a file without tables.
                    using (var db = new SQLiteConnection(path))
                        foreach (var table in Tables)
                            db.CreateTable(table);
                    Connections[path] = connection = new SQLiteAsyncConnection(path);
                }
                return connection;
            }
        }
    }
}
