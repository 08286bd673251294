/*
 * Declares a location source that serves both one-off position requests and continuous listening.
 * Errors arrive through PositionError and updates through PositionChanged. StartListening and
 * StopListening switch the update stream on and off, and IsListening shows its state.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace DraveTo.Forms.NativeServices.INativeService
{
    public interface IGeolocator
    {
        event EventHandler<PositionErrorEventArgs> PositionError;
        event EventHandler<PositionEventArgs> PositionChanged;
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }
        bool SupportsHeading { get; }
        bool IsGeolocationAvailable { get; }
        /// <summary>
        /// IsGeolocationEnabled is an int, unlike the bool IsGeolocationAvailable.
        /// </summary>
        int IsGeolocationEnabled { get; }
        /// <summary>
        /// The six overloads combine a timeout, a cancellation token and an includeHeading flag.
        /// The int timeout sets the time limit, and the token lets the caller cancel.
        /// </summary>
        Task<Position> GetPositionAsync(int timeout);
        Task<Position> GetPositionAsync(int timeout, bool includeHeading);
        Task<Position> GetPositionAsync(CancellationToken cancelToken);
        Task<Position> GetPositionAsync(CancellationToken cancelToken, bool includeHeading);
        Task<Position> GetPositionAsync(int timeout, CancellationToken cancelToken);
        Task<Position> GetPositionAsync(int timeout, CancellationToken cancelToken, bool includeHeading);
        /// <summary>
        /// minTime is unsigned and minDistance a double. The overload with includeHeading also asks
        /// for heading in the updates.
        /// </summary>
        void StartListening(uint minTime, double minDistance);
        void StartListening(uint minTime, double minDistance, bool includeHeading);
        void StopListening();
    }
}
