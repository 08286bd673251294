/*
 * Stores a patient identification entry, linked to a schedule by SCHEDULE_ID, with a name, a
 * status flag and IsDIrty; SQLite assigns ID on insert.
 */
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class PatientIdentifier1 : IBusinessEntity
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int SCHEDULE_ID { get; set; }
        public string PIName { get; set; }
        public bool status { get; set; }
        public bool IsDIrty { get; set; }
    }
}
