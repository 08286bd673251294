namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A caregiver account registered on the device (from the master UserAccount table)
    /// </summary>
    public class UserItem : BaseModel
    {
        /// <summary>
        /// Plain values. Setting them raises no change event, even though the class derives from
        /// BaseModel.
        /// </summary>
        public int Id { get; set; }
        public int CaregiverId { get; set; }
        public int ReferenceId { get; set; }
        public string ReferenceDb { get; set; }
        public string UserName { get; set; }
        public string Companyname { get; set; }
        public bool IsHomeWatchuser { get; set; }
    }
}
