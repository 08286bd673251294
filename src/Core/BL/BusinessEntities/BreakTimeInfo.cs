/*
 * Stores one row per break, with start and end times as text. BREAK_NO, not ID, is the
 * auto-assigned key, so several rows may share an ID.
 */
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class BreakTimeInfo : IBusinessEntity 
    {
        [PrimaryKey, AutoIncrement]
        public int BREAK_NO { get; set; }
        public int ID { get; set; }
        [MaxLength(50)]
        public string BREAK_START_TIME { get; set; }
        [MaxLength(50)]
        public string BREAK_END_TIME { get; set; }
        
    }
}
