/*
 * Plain data types for geolocation: a Position holding one fix with its optional readings, event
 * argument wrappers for a new position or an error, an exception carrying a GeolocationError, and
 * a bare latitude/longitude pair. Within this namespace the name Position refers to the class
 * declared here, not to any same-named type brought in by the using directives.
 */
using DraveTo.Forms.Helpers;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Forms;

namespace DraveTo.Forms.NativeServices
{
    // Geolocation
    public class Position
    {
        public Position()
        {
        }
        /// <summary>
        /// Copies all eight values from another instance, including the nullable readings, so a
        /// missing Altitude or Speed stays null in the copy.
        /// </summary>
        public Position(Position position)
        {
            if (position == null)
                throw new System.ArgumentNullException("position");

            Timestamp = position.Timestamp;
            Latitude = position.Latitude;
            Longitude = position.Longitude;
            Altitude = position.Altitude;
            AltitudeAccuracy = position.AltitudeAccuracy;
            Accuracy = position.Accuracy;
            Heading = position.Heading;
            Speed = position.Speed;
        }
        public System.DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// Optional readings are nullable so that a value the source did not supply stays null
        /// rather than 0; Latitude and Longitude are plain doubles and read 0 when never set.
        /// </summary>
        public double? Altitude { get; set; }
        public double? Accuracy { get; set; }
        public double? AltitudeAccuracy { get; set; }
        public double? Heading { get; set; }
        public double? Speed { get; set; }


    }
    public class PositionEventArgs : System.EventArgs
    {
        public PositionEventArgs(Position position)
        {
            if (position == null)
                throw new System.ArgumentNullException("position");

            this.Position = position;
        }
        public Position Position { get; private set; }
    }
    public class GeolocationException : System.Exception
    {
        /// <summary>
        /// The base message is built before the body runs. Enum.IsDefined then rejects any value
        /// that is not a named member, such as an arbitrary integer cast to GeolocationError, by
        /// throwing an ArgumentException.
        /// </summary>
        public GeolocationException(GeolocationError error)
            : base("A geolocation error occured: " + error)
        {
            if (!System.Enum.IsDefined(typeof(GeolocationError), error))
                throw new System.ArgumentException("error is not a valid GelocationError member", "error");

            this.Error = error;
        }
        public GeolocationException(GeolocationError error, System.Exception innerException)
            : base("A geolocation error occured: " + error, innerException)
        {
            if (!System.Enum.IsDefined(typeof(GeolocationError), error))
                throw new System.ArgumentException("error is not a valid GelocationError member", "error");

            this.Error = error;
        }
        public GeolocationError Error { get; private set; }
    }
    public class PositionErrorEventArgs : System.EventArgs
    {
        /// <summary>
        /// Unlike the exception, this stores the error without checking that it is a defined
        /// member.
        /// </summary>
        public PositionErrorEventArgs(GeolocationError error)
        {
            this.Error = error;
        }
        public GeolocationError Error { get; private set; }
    }

    public class Locationpoints
    {
        public Locationpoints()
        {
        }

        /// <summary>
        /// Two public fields rather than properties, both 0 until assigned.
        /// </summary>
        public double Latitude;
        public double Longitude;

    }
}
