using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Mechanic working time: the gap between the two shifts is taken off a job that
    /// spans it, and real hours are still worked out for a mechanic with no schedule.
    /// </summary>
    public class MecanicoTempoTrabalhoTests
    {
        [Fact]
        public void Job_spanning_the_gap_between_shifts_counts_the_gap_out_of_its_minutes()
        {
            // Shifts 08:00 to 12:00 and 13:00 to 18:00; the job runs from 11:00 to 14:00 on a Monday.
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<ObterOfiMecanico>)] = new List<ObterOfiMecanico> { new ObterOfiMecanico { Empresa = 1, Revenda = 1, Mecanico = 7, HorarioOficina = 1 } };
            contexto.Respostas[typeof(List<ObterOfiHorarioMecanico>)] = new List<ObterOfiHorarioMecanico>
            {
                new ObterOfiHorarioMecanico
                {
                    Empresa = 1, Revenda = 1, HorarioOficina = 1,
                    InicioTurno1 = new DateTime(2000, 1, 1, 8, 0, 0), FinalTurno1 = new DateTime(2000, 1, 1, 12, 0, 0),
                    InicioTurno2 = new DateTime(2000, 1, 1, 13, 0, 0), FinalTurno2 = new DateTime(2000, 1, 1, 18, 0, 0)
                }
            };
            var modulo = ContextoGravado.Modulo<OfiMecanicoModulo>(contexto.Contexto);

            var minutos = modulo.ContabilizaMinutosServicoMecanico(1, 1, 7, new DateTime(2026, 3, 2, 11, 0, 0), new DateTime(2026, 3, 2, 14, 0, 0));

            // Three hours on the clock, less the hour between the shifts.
            Assert.Equal(120d, minutos);
        }

        [Fact]
        public void Real_hours_of_a_mechanic_without_a_schedule_are_the_plain_span()
        {
            // The schedule queries find no row for the mechanic.
            var modulo = ContextoGravado.Modulo<OfiHorarioMecanicoModulo>(ContextoGravado.Novo().Contexto);

            var horas = modulo.CalculaHoraReal(1, 1, 7, new DateTime(2026, 3, 2, 8, 0, 0), new DateTime(2026, 3, 2, 10, 30, 0));

            Assert.Equal(2.5, horas);
        }

        [Fact]
        public void A_job_of_a_mechanic_without_a_timetable_ends_after_its_plain_minutes()
        {
            // The timetable query finds no row, so there is no day end for the job to run past.
            var modulo = ContextoGravado.Modulo<MntProgramacaoMecanicoModulo>(ContextoGravado.Novo().Contexto);

            var fim = modulo.CalculaTerminoAgendamento(new DateTime(2026, 3, 2, 10, 0, 0), 90, false, 1, 1, 7);

            Assert.Equal(new DateTime(2026, 3, 2, 11, 30, 0), fim);
        }
    }
}
