using System;

namespace GALNONIX.Satmon.CoreLib2 {
    public static class DateTimeExtensions
    {
        //Rounding to nearest millisecond is required to match application behavior as .NET rounds time written into Protocol Buffers to nearest millisecond.
        public static DateTime RoundToNearestMillisecond(this DateTime date)
        {
            // Adds half a millisecond (5000 ticks) before truncating, so 12345 ticks becomes 10000
            // and 15000 becomes 20000.
            return new DateTime(((date.Ticks + 5000L) / TimeSpan.TicksPerMillisecond) * TimeSpan.TicksPerMillisecond, date.Kind);
        }
    }
}
