/*
 * Holds one WEIGHT_VALUE reading per row as text. ADDED_ON may be null, and CLIENT_NO names the
 * client.
 */
#region Namespaces

using System;
using SQLite;

#endregion Namespaces
namespace DraveTo.Core.BL.BusinessEntities
{
    public class VitalWeight : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }

        public string WEIGHT_VALUE { get; set; }
        public DateTime? ADDED_ON { get; set; }

        public int CLIENT_NO { get; set; }
    }
}
