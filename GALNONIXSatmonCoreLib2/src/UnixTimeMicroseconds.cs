using System;
using System.Globalization;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Absolute time as microseconds since 1970-01-01 UTC. Its message sets only the
    /// unixTimeMicroseconds field and leaves the type code 0.
    /// </summary>
    internal sealed class UnixTimeMicroseconds : VariantBase<Int64>
    {
        internal const uint PFCMicroseconds = 0x7F;

        internal static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal UnixTimeMicroseconds(Int64 microseconds)
            : base(microseconds)
        { }

        /// <summary>
        /// A local time is taken to UTC first; other kinds count as UTC. Ticks below a
        /// microsecond are dropped.
        /// </summary>
        internal UnixTimeMicroseconds(DateTime value)
            : this(ToMicroseconds(value))
        { }

        internal static Int64 ToMicroseconds(DateTime value)
        {
            if (value.Kind == DateTimeKind.Local)
            {
                value = value.ToUniversalTime();
            }

            return (value.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMicrosecond;
        }

        internal static DateTime ToDateTime(Int64 microseconds)
        {
            return new DateTime(Epoch.Ticks + microseconds * TimeSpan.TicksPerMicrosecond, DateTimeKind.Utc);
        }

        public override PUSVariantMessage ToMessage()
        {
            return new PUSVariantMessage { unixTimeMicroseconds = mValue };
        }

        public override PTCEnum PTC => PTCEnum.PTC_ABSOLUTETIME;
        public override uint PFC => PFCMicroseconds;
        public override uint Bits => 64;

        public override object ToObject()
        {
            return ToDateTime(mValue);
        }

        public override DateTime ToTime(DateTime invalidValue = default(DateTime), bool lossless = false)
        {
            return ToDateTime(mValue);
        }

        /// <summary>
        /// ISO 8601 round-trip text, for example "2020-01-02T03:04:05.0000060Z".
        /// </summary>
        public override string ToString(string invalidValue = "", bool lossless = false)
        {
            return ToDateTime(mValue).ToString("o", CultureInfo.InvariantCulture);
        }

        internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return type == TargetType.Time || type == TargetType.String;
        }
    }
}
