namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// used for CDS client item model
    /// </summary>
    public class CDSClientItem : BaseModel
    {
        public int ClientNo { set; get; }
        public int ClientId { set; get; }
        public int ClientName { set; get; }
    }
}
