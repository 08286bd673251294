/*
 * Logs one error per row with module, function name, description and time; SQLite assigns ID on
 * insert.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class ExceptionInfo : IBusinessEntity
    {

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string MODULE { get; set; }
        public string FUNCTION_NAME { get; set; }
        public string LOG_DESC { get; set; }
        public DateTime LOG_TIME { get; set; }
    }
}
