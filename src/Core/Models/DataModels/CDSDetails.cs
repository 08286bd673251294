/*
 * Holds one CDS entry's start date, client name and number, job code and start and end times as
 * plain strings.
 */
namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// used for CDS details model
    /// </summary>
    public class CDSDetails :BaseModel
    {
        public string StartDate { set; get; }
        public string Client { set; get; }
        public int ClientNo { set; get; }
        public string JobCode { set; get; }
        public string StartTime { set; get; }
        public string EndTime { set; get; }
    }
}
