using System;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The hour helpers of <see cref="DateTimeExtensions"/> in the extension form, called on the
    /// first hour: hora.MinutesBetween(outra) and hora.CompareTime(outra).
    /// </summary>
    public static class TimeSpanExtensions
    {
        public static double MinutesBetween(this TimeSpan inicial, TimeSpan final)
        {
            return DateTimeExtensions.MinutesBetween(inicial, final);
        }

        public static double CompareTime(this TimeSpan inicial, TimeSpan final)
        {
            return DateTimeExtensions.CompareTime(inicial, final);
        }
    }
}
