/*
 * A broadcast schedule entry with id, added time, client, city, job type, date and start/end time
 * strings, plus display helpers. Only IsInterested raises change notification, so it is the one
 * field whose later changes reach bound views.
 */
using System;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model to get the Broadcast Schedule item
    /// </summary>
    public class BroadcastSchedule : BaseModel
    {
        public int ScheduleID { set; get; }
        public DateTime? AddedOn { set; get; }
        public string StartTime { set; get; }
        public string EndTime { set; get; }
        public string JobType { set; get; }
        public string ClientName { set; get; }
        public string ScheduleDate { set; get; }
        public string ClientCity { set; get; }

        public string ClientCityFormat
        {
            get
            {
                // Null, empty or whitespace-only city text shows as "-".
                if (!string.IsNullOrWhiteSpace(ClientCity))
                    return ClientCity;
                else
                    return "-";
            }
        }

        public string TimeInterval
        {
            // For example, start "9:00 AM" and end "11:00 AM" give "(9:00 AM - 11:00 AM)"; null
            // parts leave their slots empty, giving "( - )".
            get { return string.Format("({0} - {1})", StartTime, EndTime); }
        }
        private bool _IsInterested;

        public bool IsInterested
        {
            set
            {
                _IsInterested = value;
                OnPropertyChanged(nameof(IsInterested));
            }
            get
            {
                return _IsInterested;
            }
        }
    }
}
