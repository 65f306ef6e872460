using System;

namespace MelveLin.Utils.CNPComponentes
{
    public static partial class DateTimeExtensions
    {
        /// <summary>
        /// UltimaHoraAjustada with no minute and second given: the last second of the day,
        /// 23:59:59 (as UltimaHora).
        /// </summary>
        public static DateTime UltimaHoraAjustada(this DateTime dt)
        {
            return dt.UltimaHoraAjustada(59, 59);
        }
    }
}
