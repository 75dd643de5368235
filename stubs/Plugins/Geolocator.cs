// Stand-in for Plugin.Geolocator: the phone's GPS. Location is off until the stand-in phone gives it a fix.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Geolocator
    {
        /// <summary>How long the GPS takes to fix a position; a request with a shorter timeout times out.</summary>
        static readonly TimeSpan TimeToFix = TimeSpan.FromSeconds(1);

        Position fix, lastKnown;

        /// <summary>
        /// Where the phone is; null while location is off. Location just turned on has no last known
        /// position until the GPS fixes one; while it is on, the last known position follows the phone.
        /// </summary>
        public Position Fix
        {
            get => fix;
            set
            {
                lastKnown = fix == null ? null : value;
                fix = value;
            }
        }

        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => Fix != null;
        public bool IsListening => false;
        public double DesiredAccuracy { get; set; }

        public Task<bool> StopListeningAsync() => Task.FromResult(true);

        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(lastKnown);

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            if (timeout < TimeToFix)
                return Task.FromCanceled<Position>(new CancellationToken(true));
            lastKnown = Fix;
            return Task.FromResult(Fix);
        }
    }

    public static class CrossGeolocator
    {
        public static bool IsSupported => true;
        public static Geolocator Current { get; } = new Geolocator();
    }
}
