using System;

namespace ralderix
{
    /// <summary>
    /// The clocks: time since this machine booted, and the server's time in seconds. The game's server is not
    /// part of this build, so the server's time is this machine's clock (Unix seconds, UTC).
    /// </summary>
    public class TimeManager
    {
        public long getMillisSinceBoot()
        {
            return Environment.TickCount64;
        }

        public long getCurrentServerSeconds()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
