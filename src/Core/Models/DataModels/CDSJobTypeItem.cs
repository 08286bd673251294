namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// used for CDS job type model
    /// </summary>
    public class CDSJobTypeItem : BaseModel
    {
        public int AgentNo { set; get; }
        /// <summary>
        /// JobType is numeric, while JobCode holds the text code.
        /// </summary>
        public int JobType { set; get; }
        public string payerName { set; get; }
        public string JobCode { set; get; }
    }
}
