/*
 * Computes the reference dates offered as search periods: today and its neighbours, bounds of the
 * current and previous week, fortnight and month, the current year's bounds, and fixed numbers of
 * days back, each read from DateTime.Now at call time. Each public method takes no arguments,
 * returns a DateTime and carries a PesquisaFiltroDias attribute naming its period, so callers can
 * find and invoke them by reflection and map each result to an enum value. Methods that start from
 * DateTime.Now keep the current time of day, while those built from day/month/year text come out
 * at midnight.
 */
using MelveLin.Utils.Attributes;
using MelveLin.Utils.Enums;

namespace MelveLin.Utils.Geral
{
    internal class CalendarioPesquisa
    {

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Hoje)]
        public DateTime RetornarHoje()
        {
            DateTime data = DateTime.Now;

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Ontem)]
        public DateTime RetornarOntem()
        {
            DateTime data = DateTime.Now.AddDays(-1);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Amanha)]
        public DateTime RetornarAmanha()
        {
            var data= DateTime.Now.AddDays(1);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioSemanaAtual)]
        public DateTime RetorarInicioSemanaAtual()
        {
            var data = DateTime.Now;
            // Weeks run Monday to Sunday: the loop steps back a day at a time until Monday, so on
            // a Monday it returns today unchanged and on a Sunday it goes back six days.
            while (data.DayOfWeek != DayOfWeek.Monday)
            {
                data = data.AddDays(-1);
            }

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimSemanaAtual)]
        public DateTime RetornarFimSemanaAtual()
        {
            var data = DateTime.Now;
            // Steps forward to the coming Sunday; on a Sunday no step runs and today is returned,
            // while on a Monday six days are added.
            while (data.DayOfWeek != DayOfWeek.Sunday)
            {
                data = data.AddDays(1);
            }

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioSemanaAnterior)]
        public DateTime RetornarInicioSemanaAnterior()
        {
            // Starting seven days back lands inside last week, and the loop then moves to that
            // week's Monday; on a Wednesday it starts at last Wednesday and steps back two days.
            var data = DateTime.Now.AddDays(-7);
            while (data.DayOfWeek != DayOfWeek.Monday)
            {
                data = data.AddDays(-1);
            }

            return data;   
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimSemanaAnterior)]
        public DateTime RetornarFimSemanaAnterior()
        {
            // Same start as the previous method but stepping forward to Sunday, so the two bound
            // the same Monday-to-Sunday span.
            var data = DateTime.Now.AddDays(-7);
            while (data.DayOfWeek != DayOfWeek.Sunday)
            {
                data = data.AddDays(1);
            }

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioQuinzenaAtual)]
        public DateTime RetornarInicioQuinzenaAtual()
        {
            // Days 1 to 15 are the first fortnight of the month, the rest the second.
            if (DateTime.Now.Day <= 15)
            {
                // The text is day first, then month and year, and Convert.ToDateTime reads it with
                // the current culture's date settings.
                return Convert.ToDateTime($"01/{DateTime.Now.Month}/{DateTime.Now.Year}");
            }

            return Convert.ToDateTime($"16/{DateTime.Now.Month}/{DateTime.Now.Year}");
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimQuinzenaAtual)]
        public DateTime RetornarFimQuinzenaAtual()
        {
            // diasMes is 28 to 31 and is the end when today falls in the second half, so day 20 of
            // a 30-day month gives day 30.
            int diasMes = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);

            if (DateTime.Now.Day <= 15)
            {
                return Convert.ToDateTime($"15/{DateTime.Now.Month}/{DateTime.Now.Year}");
            }

            return Convert.ToDateTime($"{diasMes}/{DateTime.Now.Month}/{DateTime.Now.Year}");
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioQuinzenaAnterior)]
        public DateTime RetornarInicioQuinzenaAnterior()
        {
            // In the first half, the previous fortnight is the second half of last month, starting
            // on the 16th; AddMonths(-1) turns month 1 into month 12 of the prior year.
            if (DateTime.Now.Day <= 15)
            {
                return Convert.ToDateTime($"16/{DateTime.Now.AddMonths(-1).Month}/{DateTime.Now.AddMonths(-1).Year}");
            }

            // From day 16 on, the previous fortnight is days 1 to 15 of this month.
            return Convert.ToDateTime($"01/{DateTime.Now.Month}/{DateTime.Now.Year}");
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimQuinzenaAnterior)]
        public DateTime RetornarFimQuinzenaAnterior()
        {
            if (DateTime.Now.Day <= 15)
            {
                // In month 1 the previous month is month 12 of the prior year, so the year drops
                // by one; otherwise it stays, and DaysInMonth gives that month's last day, 28 or
                // 29 when today is in month 3.
                int ano = DateTime.Now.Month != 1 ? DateTime.Now.Year : DateTime.Now.AddYears(-1).Year;

                return Convert.ToDateTime($"{DateTime.DaysInMonth(ano, DateTime.Now.AddMonths(-1).Month)}/{DateTime.Now.AddMonths(-1).Month}/{ano}");
            }

            // From day 16 on, the previous fortnight ends on the 15th of this month.
            return Convert.ToDateTime($"15/{DateTime.Now.Month}/{DateTime.Now.Year}");
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioMesAtual)]
        public DateTime RetornarInicioMesAtual()
        {
            var data = Convert.ToDateTime($"01/{DateTime.Now.Month}/{DateTime.Now.Year}");

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimMesAtual)]
        public DateTime RetornarFimMesAtual()
        {
            // DaysInMonth supplies the last day, so month length and leap years are accounted for.
            var data = Convert.ToDateTime($"{DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month)}/{DateTime.Now.Month}/{DateTime.Now.Year}");

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioAnoAtual)]
        public DateTime RetornarInicioAnoAtual()
        {
            // Year bounds are fixed day and month text with only the year taken from today.
            var data = Convert.ToDateTime($"01/01/{DateTime.Now.Year}");

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimAnoAtual)]
        public DateTime RetornarFimAnoAtual()
        {
            var data = Convert.ToDateTime($"31/12/{DateTime.Now.Year}");

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.InicioMesAnterior)]
        public DateTime RetornarInicioMesAnterior()
        {
            // AddMonths(-1) carries the year change, so in month 1 this is month 12 of the prior
            // year; only its month and year are used.
            var mesAnterior = DateTime.Now.AddMonths(-1).Date;
            var data = Convert.ToDateTime($"01/{mesAnterior.Month}/{mesAnterior.Year}");

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.FimMesAnterior)]
        public DateTime RetornarFimMesAnterior()
        {
            var mesAnterior = DateTime.Now.AddMonths(-1).Date;
            // The day count uses the previous month's own year, so a leap-year month 2 yields 29.
            var data = Convert.ToDateTime($"{DateTime.DaysInMonth(mesAnterior.Year, mesAnterior.Month)}/{mesAnterior.Month}/{mesAnterior.Year}");

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Anterior30Dias)]
        public DateTime Retornar30DiasAnterior()
        {
            // The day-count methods subtract whole days from the current moment and keep its time
            // of day.
            var data = DateTime.Now.AddDays(-30);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Anterior60Dias)]
        public DateTime Retornar60DiasAnterior()
        {
            var data = DateTime.Now.AddDays(-60);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Anterior90Dias)]
        public DateTime Retornar90DiasAnterior()
        {
            var data = DateTime.Now.AddDays(-90);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Anterior120Dias)]
        public DateTime Retornar120DiasAnterior()
        {
            var data = DateTime.Now.AddDays(-120);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Anterior180Dias)]
        public DateTime Retornar180DiasAnterior()
        {
            var data = DateTime.Now.AddDays(-180);

            return data;
        }

        [PesquisaFiltroDias(PesquisaFiltroDiasEnum.Anterior365Dias)]
        public DateTime Retornar360DiasAnterior()
        {
            var data = DateTime.Now.AddDays(-360);

            return data;
        }
    }
}
