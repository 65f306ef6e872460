/*
 * Compares doubles within an absolute tolerance. IsEqual allows a gap up to tolerancia, while
 * GreaterThan and LessThan need the gap to exceed it, so 1.0000005 and 1.0 are equal and neither
 * is greater.
 */
using System;

namespace MelveLin.Utils.Extensions
{
    public static class DoubleExtensions
    {
        public static bool IsEqual(this double a, double b, double tolerancia = 0.000001f)
        {
            return (Math.Abs(a - b) <= tolerancia);
        }

        public static bool GreaterThan(this double a, double b, double tolerancia = 0.000001f)
        {
            return ((a - b) > tolerancia);
        }

        public static bool LessThan(this double a, double b, double tolerancia = 0.000001f)
        {
            return ((b - a) > tolerancia);
        }
    }
}
