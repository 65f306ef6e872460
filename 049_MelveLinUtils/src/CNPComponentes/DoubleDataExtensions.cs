using System;

namespace MelveLin.Utils.CNPComponentes
{
    public static class DoubleDataExtensions
    {
        /// <summary>
        /// The date of an OLE Automation date number (as DateTime.ToOADate gives it).
        /// </summary>
        public static DateTime ToDateTime(this double valor)
        {
            return DateTime.FromOADate(valor);
        }
    }
}
