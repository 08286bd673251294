/*
 * A location lookup result that adds a status and coordinates to TResult; Location gives
 * "latitude,longitude" when both are nonzero, else an empty string.
 */
using DraveTo.Core.Infras;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used to get the Location result information
    /// </summary>
    public class LocationResult : TResult
    {
        public LocationStatus status { get; set; }

        public double Latitude { set; get; }
        public double Longitude { set; get; }

        public string Location
        {
            get
            {
                if (this.Latitude != 0 && this.Longitude != 0)
                    return this.Latitude.ToString() + "," + this.Longitude.ToString();
                else
                    return string.Empty;
            }
        }

    }
}
