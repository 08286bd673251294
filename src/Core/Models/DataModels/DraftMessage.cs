namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A message the caregiver saved as draft (stored as DraftMessage1)
    /// </summary>
    public class DraftMessage
    {
        /// <summary>
        /// Plain data with no change events, unlike the list items.
        /// </summary>
        public int ID { get; set; }
        public string Title { get; set; }
        public string MESSAGE_CONTENTS { get; set; }
    }
}
