/*
 * Holds a relative time as a count of microseconds and turns it into a message, a TimeSpan or
 * text. Every conversion back to a TimeSpan multiplies by TimeSpan.TicksPerMicrosecond, which is
 * ten ticks. Its format code is the microsecond code taken from UnixTimeMicroseconds.
 */
using System;
using System.Globalization;
using com.dalleria.satmon.messages;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Duration in microseconds. Its message sets only the durationMicroseconds field and leaves
    /// the type code 0.
    /// </summary>
    internal sealed class DurationMicroseconds : VariantBase<Int64>
    {
        internal DurationMicroseconds(Int64 microseconds)
            : base(microseconds)
        { }

        /// <summary>
        /// Ticks below a microsecond are dropped.
        /// </summary>
        internal DurationMicroseconds(TimeSpan value)
            : this(value.Ticks / TimeSpan.TicksPerMicrosecond)
        { }

        public override PUSVariantMessage ToMessage()
        {
            return new PUSVariantMessage { durationMicroseconds = mValue };
        }

        public override PTCEnum PTC => PTCEnum.PTC_RELATIVETIME;
        public override uint PFC => UnixTimeMicroseconds.PFCMicroseconds;
        public override uint Bits => 64;

        /// <summary>
        /// Returns the same TimeSpan as ToDuration, boxed.
        /// </summary>
        public override object ToObject()
        {
            return TimeSpan.FromTicks(mValue * TimeSpan.TicksPerMicrosecond);
        }

        /// <summary>
        /// Both parameters are ignored: every value has a duration, so invalidValue is never
        /// returned.
        /// </summary>
        public override TimeSpan ToDuration(TimeSpan invalidValue = default(TimeSpan), bool lossless = false)
        {
            return TimeSpan.FromTicks(mValue * TimeSpan.TicksPerMicrosecond);
        }

        /// <summary>
        /// Constant format, for example "1.02:03:04.0000050".
        /// </summary>
        public override string ToString(string invalidValue = "", bool lossless = false)
        {
            return TimeSpan.FromTicks(mValue * TimeSpan.TicksPerMicrosecond).ToString("c", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The format code and the lossless flag are not consulted. Only Duration and String
        /// targets are reported as possible, and DurationMicrosecondsArray gives the same answer.
        /// </summary>
        internal static bool IsConversionPossible(uint pfc, TargetType type, bool lossless)
        {
            return type == TargetType.Duration || type == TargetType.String;
        }
    }
}
