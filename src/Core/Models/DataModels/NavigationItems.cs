namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used for the navigation Item
    /// </summary>
    public class NavigationItems
    {
        /// <summary>
        /// This is not a BaseModel, so changes after binding raise no notification.
        /// </summary>
        public string ImageSource { set; get; }
        public string Item { set; get; }
        public string Description { set; get; }
    }
}
