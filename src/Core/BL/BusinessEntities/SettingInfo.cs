/*
 * Holds one local SQLite row of per-user settings, tied to a user through USERNO and keyed by an
 * ID the caller supplies. It has no behaviour, only columns for the schedule day window, session
 * limit, mileage editing and location checks.
 */
#region Namespaces

using SQLite;

#endregion Namespaces
namespace DraveTo.Core.BL.BusinessEntities
{
    /// <summary>
    /// Business Entity Setting Info
    /// </summary>
    public class SettingInfo : IBusinessEntity
    {
        [PrimaryKey]
        public int ID { get; set; }
        public int USERNO { get; set; }
        public int PAST_DAY_SCHEDULES { get; set; }
        public int FUTURE_DAY_SCHEDULES { get; set; }
        public int SESSION_TIME_LIMIT { get; set; }
        public bool CHECK_LOCATION_SERVICE { get; set; }
        public bool CAN_EDIT_MILEAGE { get; set; }
        public int MAX_DISTANCE_RANGE { get; set; }
        public bool CLIENT_LOC_VALIDATION_REQUIRED { get; set; }
    }
}
