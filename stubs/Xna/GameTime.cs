// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.GameTime): real and game time, total and elapsed.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Unlike XNA 3.1's GameTime, this stub has no IsRunningSlowly flag.
    /// </summary>
    public class GameTime
    {
        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.TotalRealTime = totalRealTime;
            this.ElapsedRealTime = elapsedRealTime;
            this.TotalGameTime = totalGameTime;
            this.ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalRealTime { get; private set; }
        public TimeSpan ElapsedRealTime { get; private set; }
        public TimeSpan TotalGameTime { get; private set; }
        public TimeSpan ElapsedGameTime { get; private set; }
    }
}
