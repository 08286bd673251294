/*
 * Holds app version and update settings as one SQLite row; its ID key has no AutoIncrement, so the
 * caller must set it.
 */
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class AppConfig : IBusinessEntity
    {

        [PrimaryKey]
        public int ID { get; set; }
        [MaxLength(10)]
        public string CURRENT_APP_VERSION { get; set; }
        public bool IS_NEW_VERSION_AVAILABLE { get; set; }
        [MaxLength(20)]
        public string NEW_APP_VERSION { get; set; }
        public bool IS_APP_UPDATE_MANDATORY { get; set; }
        /// <summary>
        /// A bool column, so it stores only true or false.
        /// </summary>
        public bool UPDATE_WARNING_COUNTER { get; set; }
        [MaxLength(500)]
        public string APP_UPDATE_MESSAGE { get; set; }

    }
}
