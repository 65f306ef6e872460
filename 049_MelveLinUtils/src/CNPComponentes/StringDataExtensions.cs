using System;
using System.Globalization;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Dates written in the fiscal XML files (NF-e, CT-e): "AAAA-MM-DD", or a date and time
    /// "AAAA-MM-DDThh:mm:ssTZD" whose date part is taken.
    /// </summary>
    public static class StringDataExtensions
    {
        /// <summary>
        /// The day (year, month, day) the text starts with, without the time of day.
        /// </summary>
        public static DateTime ObterDataAnoMesDia(this string data)
        {
            return DateTime.ParseExact(data.Trim().Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
