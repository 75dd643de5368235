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
        /// <summary>The phone's fix, both last known and current; null while location is off.</summary>
        public Position Fix { get; set; }

        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => Fix != null;
        public bool IsListening => false;
        public double DesiredAccuracy { get; set; }

        public Task<bool> StopListeningAsync() => Task.FromResult(true);

        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(Fix);

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) => Task.FromResult(Fix);
    }

    public static class CrossGeolocator
    {
        public static bool IsSupported => true;
        public static Geolocator Current { get; } = new Geolocator();
    }
}
