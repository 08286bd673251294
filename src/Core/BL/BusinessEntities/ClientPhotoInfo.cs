/*
 * Stores one client photo, linked by Client_No, as base64 text and as raw bytes, with the date
 * taken kept as a string.
 */
using System;
using SQLite;
namespace DraveTo.Core.BL.BusinessEntities
{
    public class ClientPhotoInfo : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        public int Client_No { get; set; }
        [MaxLength(500)]
        public string ClientPhotoBase64 { get; set; }
        public Byte[] ClientImagesByte { get; set; }
        public string PhotoTakenDate { get; set; }
    }
}
