/*
 * Stores one address for a client, linked by CLIENT_NO, with coordinates, address type, phone and
 * notes; SQLite assigns ID on insert.
 */
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class ClientAddress : IBusinessEntity
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int CLIENT_NO { get; set; }
        [MaxLength(500)]
        public string CLIENT_FULL_ADDRESS { get; set; }
        /// <summary>
        /// Latitude and longitude are strings, so they must be parsed before use as numbers.
        /// </summary>
        [MaxLength(50)]
        public string CLIENT_LATUTUDE { get; set; }
        [MaxLength(50)]
        public string CLIENT_LONGITUDE { get; set; }
        [MaxLength(100)]
        public string ADDRESS_TYPE { get; set; }
        [MaxLength(20)]
        public string PHONE { get; set; }

        [MaxLength(100)]
        public string NOTES { get; set; }
    }
}
