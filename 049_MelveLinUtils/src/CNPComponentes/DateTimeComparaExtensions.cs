using System;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// The date helpers of <see cref="DateTimeExtensions"/> and <see cref="CNPUtils"/> in the
    /// extension form, called on the first date: data.ComparaDatasDatime(outra),
    /// data.CompareDateTime(outra), data.MinutesBetween(outra), data.HoursBetween(outra) and
    /// data.IsSameDay(outra).
    /// </summary>
    public static class DateTimeComparaExtensions
    {
        public static int ComparaDatasDatime(this DateTime inicial, DateTime final)
        {
            return DateTimeExtensions.ComparaDatasDatime(inicial, final);
        }

        public static double CompareDateTime(this DateTime inicial, DateTime final)
        {
            return CNPUtils.CompareDateTime(inicial, final);
        }

        public static int MinutesBetween(this DateTime inicial, DateTime final)
        {
            return DateTimeExtensions.MinutesBetween(inicial, final);
        }

        public static double HoursBetween(this DateTime inicial, DateTime final)
        {
            return DateTimeExtensions.HoursBetween(inicial, final);
        }

        public static bool IsSameDay(this DateTime data1, DateTime data2)
        {
            return DateTimeExtensions.IsSameDay(data1, data2);
        }
    }
}
