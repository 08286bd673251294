namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// used for  location information
    /// </summary>
    public class LocationInfo
    {
        public bool LocationEnabled;

        /// <summary>
        /// Coordinates are whole numbers, so fractional degrees cannot be held.
        /// </summary>
        public long Latitude;

        public long longitude;
    }
}
