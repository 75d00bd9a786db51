/*
 * Limits a double to the range min to max; 5 clamped to 0..3 gives 3.
 */
using System;

namespace EbysNetMobile.Core
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
