/*
 * Exposes two async SQLite connections to derived services. Each property read fetches its
 * connection from Database again and passes no cancellation token.
 */
using SQLite;

using System.Threading;


using DraveTo.Core.Models;

using DraveTo.Core.Models.DataModels;

using DraveTo.Core.DL;

using DraveTo.Core.Models.JSON;



namespace DraveTo.Core.SL

{
    /// <summary>

    /// Base class giving access to the sqlite connections

    /// </summary>

    public class SqliteService

    {

        public SqliteService()

        {



        }



        /// <summary>
        /// This is not cached here, so each access gets whatever connection Database.GetConnection
        /// returns at that moment.
        /// </summary>
        public SQLiteAsyncConnection _db
        {
            get { return Database.GetConnection(System.Threading.CancellationToken.None); }
        }
        public SQLiteAsyncConnection _Masterdb
        {
            get { return Database.GetConnectionToMaster(System.Threading.CancellationToken.None); }
        }

    }

}
