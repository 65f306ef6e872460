using System;

namespace MelveLin.Utils.CNPComponentes
{
    public static class DateTimeFiltroSqlExtensions
    {
        /// <summary>
        /// The date as a SQL date-time literal of the given database for a period filter: the first
        /// second of the day for the start, the last (23:59:59) when ultimaHora is set, for the end.
        /// </summary>
        public static string DataFiltroSQL(this DateTime data, string bancoDados, bool ultimaHora)
        {
            return (ultimaHora ? data.UltimaHora() : data.PrimeiraHora()).DataHoraPSql(bancoDados);
        }
    }
}
