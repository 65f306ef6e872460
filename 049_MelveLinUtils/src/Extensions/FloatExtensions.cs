/*
 * These are float versions of the tolerance comparisons. A pair within tolerancia counts as equal,
 * and neither is greater nor less than the other; only a gap beyond tolerancia makes one of them
 * greater.
 */
using System;

namespace MelveLin.Utils.Extensions
{
    public static class FloatExtensions
    {
        public static bool IsEqual(this float a, float b, float tolerancia = 0.000001f)
        {
            return (Math.Abs(a - b) <= tolerancia);
        }

        public static bool GreaterThan(this float a, float b, float tolerancia = 0.000001f)
        {
            return ((a - b) > tolerancia);
        }

        public static bool LessThan(this float a, float b, float tolerancia = 0.000001f)
        {
            return ((b - a) > tolerancia);
        }
    }
}
