/*
 * Caches a client profile in SQLite: names, gender, birth date, address, contact details,
 * coordinates, address notes, directions and case manager. ID is the caller-set key, while
 * CLIENT_ID is a separate text column.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class ClientsInfo : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        /// <summary>
        /// sqlite-net turns MaxLength into the declared column size, but SQLite does not enforce
        /// it, so longer text is still stored.
        /// </summary>
        [MaxLength(30)]
        public string CLIENT_ID { get; set; }
        [MaxLength(40)]
        public string FIRST_NAME { get; set; }
        [MaxLength(40)]
        public string LAST_NAME { get; set; }
        [MaxLength(60)]
        public string FULL_NAME { get; set; }
        [MaxLength(20)]
        public string GENDER { get; set; }
        /// <summary>
        /// Birth date is text, not DateTime, so its format is whatever the writer supplies.
        /// </summary>
        [MaxLength(20)]
        public string DOB { get; set; }
        [MaxLength(500)]
        public string ADDRESS_L1 { get; set; }
        [MaxLength(500)]
        public string ADDRESS_L2 { get; set; }
        [MaxLength(30)]
        public string CITY { get; set; }
        [MaxLength(30)]
        public string STATE { get; set; }
        [MaxLength(20)]
        public string ZIP { get; set; }
        [MaxLength(20)]
        public string PHONE { get; set; }
        [MaxLength(20)]
        public string MOBILE { get; set; }
        [MaxLength(100)]
        public string EMAIL { get; set; }
        [MaxLength(40)]
        public string CLIENT_LATITUDE { get; set; }
        [MaxLength(40)]
        public string CLIENT_LONGITUDE { get; set; }
        [MaxLength(5)]
        public byte CLIENT_POC { get; set; }
        public DateTime? TIME_STAMP { get; set; }
        [MaxLength(3000)]
        public string CLIENT_ADRES_NOTES { get; set; }
        [MaxLength(800)]
        public string CLIENT_DIRECTION { get; set; }
        /// <summary>
        /// Case manager number, code and names sit directly on the client row, with no link to
        /// another table here.
        /// </summary>
        public int CaseManagerNo { get; set; }
        public string CaseManagerCode { get; set; }
        public string CaseManagerFirstName { get; set; }
        public string CaseManagerLastName { get; set; }
        
    }
}
