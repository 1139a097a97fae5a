/*
 * Scales a TimeSpan by multiplying its tick count; with a double factor the product is truncated
 * toward zero, so 10 ticks times 0.25 gives 2.
 */
using System;

namespace AppService.Frameworks.Core.Extensions
{
    public static class TimeSpanExtensions
    {
        public static TimeSpan Multiply(this TimeSpan multiplicand, int multiplier)
        {
            // Beware of negatives!
            return TimeSpan.FromTicks(multiplicand.Ticks*multiplier);
        }

        public static TimeSpan Multiply(this TimeSpan multiplicand, double multiplier)
        {
            // Beware of double overflows!
            return TimeSpan.FromTicks((long)((double)multiplicand.Ticks * (double)multiplier));
        }
    }
}
