using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using Xunit;

namespace MelveLin.Tests.Selrozo
{
    public class ToyDataSemanaModuloTests
    {
        // Calendar of 30 weeks, Monday to Sunday, from Monday 2024-07-01 (week 27) to 2025-01-26
        // (week 4 of 2025): the week of 2024-12-30 is numbered 1, as the new year's first week.
        private static List<ToyDataSemanaModel> Calendario()
        {
            var inicio = new DateTime(2024, 7, 1);
            return Enumerable.Range(0, 30 * 7).Select(d =>
            {
                int semana = 27 + (d / 7);
                return new ToyDataSemanaModel { data = inicio.AddDays(d), semana = semana > 52 ? semana - 52 : semana };
            }).ToList();
        }

        [Theory]
        // Mid-week reference: the current week counts only with semanaAtual.
        [InlineData("2025-01-22", true, 24, "2024-08-12", "2025-01-26", 202433, 202504, 202445)]
        [InlineData("2025-01-22", false, 24, "2024-08-05", "2025-01-19", 202432, 202503, 202444)]
        // The week's last day: that week is already over, so both choices end at it.
        [InlineData("2025-01-19", false, 24, "2024-08-05", "2025-01-19", 202432, 202503, 202444)]
        // The week across the new year takes the year of its first day at the start, of its last at the end.
        [InlineData("2025-01-02", true, 2, "2024-12-23", "2025-01-05", 202452, 202501, 202452)]
        public void MontaPeriodo_ends_at_the_reference_week_or_the_last_finished_one(string referencia, bool semanaAtual, int qtdSemanas,
            string dataIni, string dataFim, int semanaIni, int semanaFim, int semanaIni12)
        {
            var semanas = ToyDataSemanaModulo.AgrupaSemanas(Calendario());

            var periodo = ToyDataSemanaModulo.MontaPeriodo(semanas, DateTime.Parse(referencia), qtdSemanas, semanaAtual);

            Assert.False(periodo.temErro, periodo.msgErro);
            Assert.Equal((DateTime.Parse(dataIni), DateTime.Parse(dataFim)), (periodo.dataIni, periodo.dataFim));
            Assert.Equal((semanaIni, semanaFim, semanaIni12, semanaFim), (periodo.semanaIni, periodo.semanaFim, periodo.semanaIni12, periodo.semanaFim12));
        }

        [Theory]
        [InlineData("2024-07-20", 24)]   // fewer than 24 weeks in the calendar before this date
        [InlineData("2025-03-01", 4)]    // date after the calendar's end
        public void MontaPeriodo_reports_a_calendar_without_the_weeks(string referencia, int qtdSemanas)
        {
            var periodo = ToyDataSemanaModulo.MontaPeriodo(ToyDataSemanaModulo.AgrupaSemanas(Calendario()), DateTime.Parse(referencia), qtdSemanas, true);

            Assert.True(periodo.temErro);
            Assert.Contains("TOY_DATA_SEMANA", periodo.msgErro);
        }
    }
}
