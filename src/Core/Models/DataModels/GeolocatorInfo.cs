/*
 * Holds a geolocation fix with latitude, longitude, accuracy, an optional timestamp and an attempt
 * count. A coordinate of exactly 0 on either axis is read as no fix, both by Location and by
 * HasLocation.
 */
using DraveTo.Core.Infras;
using System;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// The model used to get the Geolocator iformation 
    /// </summary>
    public class GeolocatorInfo
    {
        public double Lat { set; get; }
        public double Long { set; get; }
        public double Accuracy { set; get; }
        public DateTime? TimeStamp { set; get; }
        public int Attempts { set; get; }

        public string Location
        {
            get
            {
                if (this.Lat != 0 && this.Long != 0)
                    return this.Lat.ToString() + "," + this.Long.ToString();
                else
                    return string.Empty;
            }
        }

        public bool HasLocation
        {
            get
            {
                return (this.Lat != 0 && this.Long != 0);
            }
        }

        /// <summary>
        /// True when there is no timestamp or more than sec seconds have passed since it, judged
        /// against DateTime.Now, the local clock; a fix 30 seconds old with sec 20 gives true.
        /// </summary>
        public bool IsPreviousTimeStampOlderThanSecound(int sec)
        {
            if (this.TimeStamp.HasValue)
            {
                double totalSeconds = (DateTime.Now.Subtract(this.TimeStamp.Value)).TotalSeconds;
                return totalSeconds > sec;
            }
            else
                return true;
        }
    }
}
