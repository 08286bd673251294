using System;
using DraveTo.Core.Utility;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A row of the schedule lists
    /// </summary>
    public class SchedueleItem : BaseModel
    {
        public int ScheduleNo { get; set; }
        public string ClientName { get; set; }
        // "M/d/yyyy" as the server sends it
        public string Date { get; set; }
        public string TimeSpan { get; set; }
        public string JobType { get; set; }
        public int status { get; set; }
        public DateTime TimeSpanOrderBy { get; set; }

        // the cells show day, month (converter) and year of the date
        public DateTime ScheduleDate => string.IsNullOrEmpty(Date) ? DateTime.MinValue : Date.ConvertDate();
        /// <summary>
        /// Holds the four-digit year of ScheduleDate. A missing date gives DateTime.MinValue, so
        /// '0001'.
        /// </summary>
        public string ScheduleMonth => ScheduleDate.ToString("yyyy");
    }
}
