using MelveLin.Utils.Extensions;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MelveLin.Utils.CNPComponentes
{
    public static partial class DateTimeExtensions
    {
        /// <summary>
        /// Revisa se duas datas sao no mesmo dia
        /// </summary>
        public static bool IsSameDay(DateTime date1, DateTime date2)
        {
            return date1.Date == date2.Date;
        }

        /// <summary>
        /// Retorna o primeiro dia do mês da data
        /// </summary>
        /// <param name="dt">Data Base</param>
        /// <returns>Data do primeiro dia do mês</returns>
        public static DateTime PrimeiroDia(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        /// <summary>
        /// Retorna o último dia do mês da data
        /// </summary>
        /// <param name="dt">Data Base</param>
        /// <returns>Data do último dia do mês</returns>
        public static DateTime UltimoDia(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month));
        }

        /// <summary>
        /// Retorna o primeiro dia do ano da data
        /// </summary>
        /// <param name="dt">Data Base</param>
        /// <returns>Data do primeiro dia do ano</returns>
        public static DateTime PrimeiroDiaMesAno(this DateTime dt)
        {
            return new DateTime(dt.Year, 1, 1);
        }

        /// <summary>
        /// Retorna a data com a Hora zerada
        /// </summary>
        /// <param name="ano">Ano Desejado</param>
        /// <param name="mes">Mes Desejado</param>
        /// <param name="dia">Dia Desejado</param>
        public static DateTime EncodeDate(int ano, int mes, int dia)
        {
            // This always sets DateTimeKind.Local, unlike PrimeiraHora and UltimaHora, which leave
            // the Kind Unspecified.
            return new DateTime(ano, mes, dia, 0, 0, 0, DateTimeKind.Local);
        }

        /// <summary>
        /// Separa uma data em ano, mês e dia para serem usados fora deste método
        /// </summary>
        public static void DecodeDate(this DateTime dt, out int Ano, out int Mes, out int Dia)
        {
            Ano = dt.Year;
            Mes = dt.Month;
            Dia = dt.Day;
        }

        /// <summary>
        /// Retorna o numero de minutos entre duas horas
        /// </summary>
        /// <param name="inicial">Hora Final</param>
        /// <param name="final">Hora Inicial</param>
        /// <returns>Minutos entre duas datas</returns>
        public static double MinutesBetween(TimeSpan inicial, TimeSpan final)
        {
            return (inicial - final).TotalMinutes;
        }

        /// <summary>
        /// Retorna o numero de minutos entre duas datas
        /// </summary>
        public static int MinutesBetween(DateTime start, DateTime end)
        {
            return (int)(end - start).TotalMinutes;
        }

        /// <summary>
        /// Retorna o numero de horas entre duas datas
        /// </summary>
        public static double HoursBetween(DateTime inicial, DateTime final)
        {
            return final.Subtract(inicial).TotalHours;
        }

        /// <summary>
        /// Comparar duas horas, sem consixderar a data.
        /// </summary>
        /// <param name="inicial">Hora Inicio</param>
        /// <param name="final">Hora Final</param>
        public static double CompareTime(TimeSpan inicial, TimeSpan final)
        {
            if (inicial < final)
            {
                return -1;
            }

            if (inicial > final)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Retorna o numero de dias entre duas datas
        /// </summary>
        public static double DaysBetween(this DateTime StartDate, DateTime EndDate)
        {
            return (EndDate - StartDate).TotalDays;
        }

        /// <summary>
        /// Retorna a data que foi enviada como ultima hora do dia e minuto e segundo
        /// </summary>
        /// <param name="dt">Data Base</param>
        /// <param name="minuto">Minuto que sera usado</param>
        /// <param name="segundo">Segundo que sera aplicado</param>
        /// <returns>Retorna uma data com a hora padronizada</returns>
        public static DateTime UltimaHoraAjustada(this DateTime dt, int minuto, int segundo)
        {
            // minuto and segundo must be 0..59, or the DateTime constructor throws
            // ArgumentOutOfRangeException. The result has Kind Unspecified.
            return new DateTime(dt.Year, dt.Month, dt.Day, 23, minuto, segundo);
        }

        /// <summary>
        /// Retorna a data do inicio da semana
        /// </summary>
        /// <param name="dt"> Data que sera buscada a semana</param>
        /// <param name="inicioDaSemana">por padrão começa na segunda feira</param>
        /// <returns>Data do inicio da semana</returns>
        public static DateTime InicioDaSemana(this DateTime dt, DayOfWeek inicioDaSemana = DayOfWeek.Monday)
        {
            // Adding 7 before the modulo keeps the result in 0..6, because C# % keeps the sign of
            // a negative left operand. For example, a Sunday (0) with a Monday (1) start gives (7
            // - 1) % 7 = 6, so the date moves back six days.
            int diff = ((7 + ((int)dt.DayOfWeek - (int)inicioDaSemana)) % 7);
            return dt.AddDays(-1 * diff).Date;
        }

        /// <summary>
        /// Retorna o numero da semana conforme ISO8601
        /// </summary>
        /// <param name="time">Data que pegaremos a semana</param>
        /// <returns>Retorna o número da semana conforme ISO8601</returns>
        public static int SemanaDoAnoISO8601(this DateTime time)
        {
            // FirstFourDayWeek alone can number late-December days differently from ISO 8601.
            // Moving Monday through Wednesday forward three days lands them on Thursday through
            // Saturday of the same week, and those days get the ISO number.
            var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(time);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                time = time.AddDays(3);
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Retorna a data com primeira hora do dia 00:00:00
        /// </summary>
        /// <param name="dt">Data que sera ajustada a hora</param>
        /// <returns>Retorna a data com primeira hora do dia 00:00:00</returns>
        public static DateTime PrimeiraHora(this DateTime dt)
        {
            // The time is dropped and the Kind becomes Unspecified.
            return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
        }

        /// <summary>
        /// Retorna a data com a ultima hora do dia 23:59:59
        /// </summary>
        /// <param name="dt">Data que sera ajustada a hora </param>
        /// <returns>Retorna a data com a ultima hora do dia 23:59:59</returns>
        public static DateTime UltimaHora(this DateTime dt)
        {
            // Ticks after 23:59:59 are dropped, so 23:59:59.500 is later than this value.
            return new DateTime(dt.Year, dt.Month, dt.Day, 23, 59, 59);
        }

        /// <summary>
        /// Retorna o nome do dia da semana
        /// </summary>
        /// <param name="dt">Data do dia que queremos o nome</param>
        /// <returns>Retorna o nome do dia da semana</returns>
        public static string DiaDaSemana(this DateTime? dt)
        {
            // A null date gives an empty string. The pt-BR name is in lower case, for example
            // "segunda-feira".
            return dt.HasValue ? new CultureInfo("pt-BR").DateTimeFormat.GetDayName(dt.Value.DayOfWeek) : "";
        }

        /// <summary>
        /// Retorna o nome do dia da semana
        /// </summary>
        /// <param name="dt">Data do dia que queremos o nome</param>
        /// <returns>Retorna o nome do dia da semana</returns>
        public static string DiaDaSemana(this DateTime dt)
        {
            return new CultureInfo("pt-BR").DateTimeFormat.GetDayName(dt.DayOfWeek);
        }

        /// <summary>
        /// Retorna qual mês esta sendo usando em extenso conforme cultura
        /// </summary>
        /// <param name="dt">Data que queremos saber o mês</param>
        /// <returns>Retorna qual mês está sendo usado</returns>
        public static string NomeMes(this DateTime? dt)
        {
            return dt.HasValue ? new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(dt.Value.Month) : "";
        }

        /// <summary>
        /// Retorna qual mês esta sendo usando em extenso conforme cultura
        /// </summary>
        /// <param name="dt">Data que queremos saber o mês</param>
        /// <returns>Retorna qual mês está sendo usado</returns>
        public static string NomeMes(this DateTime dt)
        {
            return new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(dt.Month);
        }

        /// <summary>
        /// Retorna qual mês esta sendo usando em extenso conforme cultura
        /// </summary>
        /// <param name="mes">Numero do mês que queremos saber o nome</param>
        /// <returns>Retorna o nome do mês do número enviado</returns>
        public static string NomeMes(this int mes)
        {
            // mes must be 1..13. 13 gives an empty name in the Gregorian calendar, and any other
            // value throws.
            return new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(mes);
        }

        /// <summary>
        /// Soma um mês na data, levando em consideração o mês correto
        /// </summary>
        /// <param name="dt">Data que queremos somar o mês</param>
        /// <param name="Mes">Numero de meses que queremos somar</param>
        /// <returns>Retorna a data com os meses somados corretamente</returns>
        public static DateTime SomaMes(this DateTime dt, int Mes)
        {
            // AddMonths clamps to the last valid day, so 31 Jan + 1 gives 28 or 29 Feb.
            DateTime SomaMes = dt.AddMonths(Mes);
            int Dia = dt.Day;
            int MesAno = dt.Month;

            // Only negative offsets are snapped to the month end. For example, 30 Apr - 1 gives 30
            // Mar from AddMonths, and this step moves it to 31 Mar.
            if (Mes < 0)
            {
                if ((Dia == 30 || Dia == 31) && MesAno != 2 || Dia == DateTime.DaysInMonth(dt.Year, 2) && MesAno == 2)
                {
                    SomaMes = new DateTime(SomaMes.Year, SomaMes.Month, DateTime.DaysInMonth(SomaMes.Year, SomaMes.Month));
                }

            }

            return SomaMes;
        }

        /// <summary>
        /// Retornar o próximo domingo
        /// </summary>
        public static DateTime ProximoDomingo(this DateTime dt)
        {
            // A Sunday gives the following Sunday (+7), never the same day. The time of day is
            // kept.
            return dt.AddDays(7 - (int)dt.DayOfWeek);
        }

        /// <summary>
        /// Zera as horas 0 minutos e 0 segungos de uma data
        /// </summary>
        /// <param name="data">data que sera ajustada</param>
        public static DateTime? ZeraHora(this DateTime? data)
        {
            // A null date is returned unchanged.
            if (data != null)
            {
                var novaHora = new TimeSpan(0, 0, 0);
                var novaData = data.Value.Date + novaHora;

                return novaData;
            }

            return data;
        }

        /// <summary>
        /// Zera os segundos de uma data
        /// </summary>
        /// <param name="data">data que sera ajustada</param>
        public static DateTime ZeraSegundos(this DateTime data)
        {
            var novaHora = new TimeSpan(data.Hour, data.Minute, 0);
            var novaData = data.Date + novaHora;

            return novaData;
        }

        /// <summary>
        /// Retorna a quantidade de meses entre duas datas
        /// </summary>
        public static int DifMeses(this DateTime dt, DateTime dataReferencia)
        {
            return CNPUtils.AjustaMesAno(dt) - CNPUtils.AjustaMesAno(dataReferencia);
        }

        /// <summary>
        /// Retorna uma lista com mês e ano
        /// </summary>
        /// <param name="DataInicial">Mes/ano inicial</param>
        /// <param name="quantidadeMesAnterior">Quantidade de meses que deseje anterior</param>
        /// <param name="quantidadeMesPosterior">Quantidade de meses posterior</param>
        public static List<ListaMesAnoModel> ListaMesAno(this DateTime DataInicial, int quantidadeMesAnterior, int quantidadeMesPosterior)
        {
            var lstMesAno = new List<ListaMesAnoModel>();
            // The list is inclusive at both ends, so it holds anterior + posterior + 1 months. For
            // example, 2 and 1 give four items.
            var mesanoInicio = DataInicial.AddMonths(-quantidadeMesAnterior);
            var quantidaMes = quantidadeMesAnterior + quantidadeMesPosterior;

            for (int i = 0; i <= quantidaMes; i++)
            {
                var item = new ListaMesAnoModel
                {
                    DataInicialMes = mesanoInicio.AddMonths(i).PrimeiroDia(),
                    DataFinalMes = mesanoInicio.AddMonths(i).UltimoDia().UltimaHora(),
                    DescricaoMesAno = string.Format("{0}/{1}", DateTimeFormatInfo.CurrentInfo.GetMonthName(mesanoInicio.AddMonths(i).Month), mesanoInicio.AddMonths(i).Year)
                };

                lstMesAno.Add(item);
            }

            return lstMesAno;
        }

        /// <summary>
        /// Busca a hora atual com 10 minutos de antecedencia
        /// </summary>
        /// <param name="dataDesejada">data que será buscada a hora</param>
        public static DateTime BuscaHoraAnterior(this DateTime dataDesejada)
        {
            // Only the time of day is taken from the local clock, and the date always comes from
            // dataDesejada. If the clock reads 00:05, the result is 23:55 on dataDesejada, not on
            // the day before.
            var dataAtual = DateTime.Now;

            dataAtual = dataAtual.AddMinutes(-10);

            var retorno = new DateTime(dataDesejada.Year, dataDesejada.Month, dataDesejada.Day, dataAtual.Hour, dataAtual.Minute, dataAtual.Second);

            return retorno;
        }

        /// <summary>
        /// Busca data baseada em ano na semana desejado
        /// </summary>
        /// <param name="year">ano que sera buscado a semana</param>
        /// <param name="week">semana do ano que deseja buscar</param>
        /// <param name="dayWeek">uma semana pode contar os dias de 2-pra-2 ou 1-pra-1</param>
        public static DateTime? StartOfAWeek(this int year, int week, int dayWeek = 1)
        {
            var gc = new GregorianCalendar();

            // The year is scanned day by day, and the first day reporting that week number is
            // returned. Early January days can report the last week of the previous year, so a
            // high week number may match there first.
            for (var date = new DateTime(year, 1, 1); date.Year == year; date = date.AddDays(1))
            {
                if (gc.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday) == week)
                {
                    // dayWeek 1 returns the first matching day itself. Higher values move forward
                    // by dayWeek - 1 days.
                    return date.AddDays(dayWeek - 1);
                }
            }

            // If no day of the year reports the week, as with 0 or 54, the result is null.
            return null;
        }

        /// <summary>
        /// Método usado para encontrar o número da semana de acordo com a data
        /// </summary>
        public static int WeekOfTheYear(this DateTime dt)
        {
            var gc = new GregorianCalendar();

            return gc.GetWeekOfYear(dt, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// Busca a data com a última hora do ano na semana escolhida
        /// </summary>
        /// <param name="year">ano que sera buscado a semana</param>
        /// <param name="week">semana do ano que deseja buscar</param>
        /// <param name="dayWeek">uma semana pode contar os dias de 2-pra-2 ou 1-pra-1</param>
        public static DateTime EndOfAWeek(this int year, int week, int dayWeek = 1)
        {
            var startDate = StartOfAWeek(year, week, dayWeek);

            // A null start becomes DateTime.MinValue at 23:59:59, not an error.
            return startDate.GetValueOrDefault().UltimaHora();
        }

        /// <summary>
        /// Método usado ára comparar duas datas apenas no formato datetime
        /// </summary>
        /// <param name="inicial">Data inicial</param>
        /// <param name="final">Data final</param>
        /// <returns>Retorna com int -1 para inicial menor .1 para inicial maior e 0 para igualdade</returns>
        public static int ComparaDatasDatime(DateTime inicial, DateTime final)
        {
            if (inicial < final)
            {
                return -1;
            }
            else if (inicial > final)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Realiza a validação do formato de data conforme definido pela SEFAZ AAAA-MM-DDTHH:mm:ss-Fuso/+Fuso
        /// </summary>
        /// <param name="data">Data que será validada</param>
        public static bool ValidarDataPadraoSefaz(string data)
        {
            // Only years 2000..2099 are accepted. 29 Feb is accepted only in leap years, and the
            // offset must be whole hours from -11 to +11, or +12. The pattern has no ^ or $
            // anchors.
            var padrao = @"(((20(([02468][048])|([13579][26]))-02-29))|(20[0-9][0-9])-((((0[1-9])|(1[0-2]))-((0[1-9])|(1\d)|(2[0-8])))|((((0[13578])|(1[02]))-31)|(((0[1,3-9])|(1[0-2]))-(29|30)))))T(20|21|22|23|[0-1]\d):[0-5]\d:[0-5]\d([\-,\+](0[0-9]|10|11):00|([\+](12):00))";

            return data.IsMatch(padrao, RegexOptions.None);
        }

        /// <summary>
        /// Diferença em meses entre 2 datas
        /// </summary>
        /// <param name="ANow">Data mais recente</param>
        /// <param name="AThen">Data mais antiga</param>
        public static int MonthsBetween(DateTime ANow, DateTime AThen)
        {
            // A month is counted only once the day of the month is reached. For example, 31 Jan to
            // 28 Feb gives 1 - 1 = 0.
            int MonthsBetween = (ANow.Year - AThen.Year) * 12 + ANow.Month - AThen.Month;

            if (ANow.Day < AThen.Day)
            {
                MonthsBetween--;
            }

            return MonthsBetween;
        }

        /// <summary>
        /// The date as a SQL date literal of the given database (see CNPUtils.DataPSql), written
        /// after the value: data.DataPSql(bancoDados).
        /// </summary>
        public static string DataPSql(this DateTime data, string bancoDados)
        {
            return CNPUtils.DataPSql(data, bancoDados);
        }

        public static string DataPSql(this DateTime? data, string bancoDados)
        {
            return CNPUtils.DataPSql(data, bancoDados);
        }

        /// <summary>
        /// The date and time as a SQL literal of the given database (see CNPUtils.DataHoraPSql).
        /// </summary>
        public static string DataHoraPSql(this DateTime data, string bancoDados)
        {
            return CNPUtils.DataHoraPSql(data, bancoDados);
        }

        public static string DataHoraPSql(this DateTime? data, string bancoDados)
        {
            return CNPUtils.DataHoraPSql(data, bancoDados);
        }
    }
}
