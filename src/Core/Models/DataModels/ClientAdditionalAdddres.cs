namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used to get client additional address
    /// </summary>
    public class ClientAdditionalAdddres : BaseModel
    {
        /// <summary>
        /// Coordinates are stored as strings, so they must be parsed before numeric use.
        /// </summary>
        public string CLIENT_LATITUDE { get; set; }

        public string CLIENT_LONGITUDE { get; set; }

        public string ADDRESS_TYPE { get; set; }

        public string PHONE { get; set; }

        public int CLIENT_NO { get; set; }

        public string FULL_ADDRESS { get; set; }

        public string NOTES { get; set; }
    }
}
