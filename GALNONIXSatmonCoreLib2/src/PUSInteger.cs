using System;

namespace GALNONIX.Satmon.CoreLib2
{
    /// <summary>
    /// Format code table shared by the signed and unsigned integers (PTC 3 and 4): codes 0 to 12
    /// are 4 to 16 bits, then 13 is 24, 14 is 32, 15 is 48 and 16 is 64 bits.
    /// </summary>
    internal abstract class PUSInteger : Variant
    {
        internal static uint BitsFromPFC(uint pfc)
        {
            if (pfc <= 12)
            {
                return pfc + 4;
            }

            switch (pfc)
            {
                case 13: return 24;
                case 14: return 32;
                case 15: return 48;
                case 16: return 64;
                default: throw new ArgumentException("PFC not valid for an integer");
            }
        }

        internal static uint PFCFromBits(uint bits)
        {
            if (bits >= 4 && bits <= 16)
            {
                return bits - 4;
            }

            switch (bits)
            {
                case 24: return 13;
                case 32: return 14;
                case 48: return 15;
                case 64: return 16;
                default: throw new ArgumentException("No integer PFC for " + bits + " bits");
            }
        }

        /// <summary>
        /// Rounds the width up to whole bytes, for example 12 bits gives 2 bytes.
        /// </summary>
        internal static int BytesFromPFC(uint pfc)
        {
            return (int)(BitsFromPFC(pfc) + 7) / 8;
        }
    }
}
