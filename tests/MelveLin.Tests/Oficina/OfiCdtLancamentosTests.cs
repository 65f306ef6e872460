/*
 * Checks mechanic time entries on OfiCdtModulo with a recording context, calling its private steps
 * through reflection where needed. The tests read the returned values, the executed commands with
 * their parameter objects, and the SQL recorded before a stop.
 */
using System;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Mechanic time (CDT) entries: the last closed entry of a mechanic without one, the open row
    /// written after an idle gap, the next free sequence when closing, and the first start of an
    /// order line without entries.
    /// </summary>
    public class OfiCdtLancamentosTests
    {
        [Fact]
        public void A_mechanic_without_a_closed_entry_has_no_last_closed_time()
        {
            var modulo = ContextoGravado.Modulo<OfiCdtModulo>(ContextoGravado.Novo().Contexto);

            // With nothing found the method returns default(DateTime) and not an error.
            Assert.Equal(default(DateTime), modulo.PegaUltimoCdt(1, 1, 7));
        }

        [Fact]
        public void The_open_row_after_an_idle_gap_starts_at_the_new_start_and_has_no_end()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<OfiCdtModulo>(contexto.Contexto);
            var inicio = new DateTime(2026, 3, 2, 10, 0, 0);
            var request = new GravaInicioCdtRequest
            {
                DadosPrincipais = new GravaCdtRequest { Empresa = 1, Revenda = 1, Mecanico = 7, DtaInicio = inicio, TipoHora = "N", HoraMaquina = "N" },
                UltimoCdt = new DateTime(2026, 3, 2, 9, 0, 0),
                ServicoImprodutivo = "IMP"
            };

            typeof(OfiCdtModulo).GetMethod("GravaCdtDois", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { request, new TorreUmaHora(), null });

            // The gap row and then the open row are inserted from one object; the last state is
            // the open row's.
            Assert.Equal(2, contexto.Comandos.Count(c => c.Metodo == "Execute"));
            // The gap row and the open row are the same object, so the last command's parameters
            // show the state it ended in.
            var aberto = (InsereOfiCdt)contexto.Comandos.Last().Parametros;
            Assert.Equal('A', aberto.Situacao);
            Assert.Equal(inicio, aberto.DtaInicio);
            Assert.Null(aberto.DtaEncerramento);
        }

        [Fact]
        public void A_taken_sequence_moves_past_the_highest_one_of_that_start()
        {
            var contexto = ContextoGravado.Novo();
            // A non-null answer makes the looked-up sequence count as already taken.
            contexto.Respostas[typeof(OfiCdtCompletoModel)] = new OfiCdtCompletoModel();
            // The first scalar read throws the stop, right after the MAX query is recorded.
            contexto.PararEm = "ExecuteScalar";
            var modulo = ContextoGravado.Modulo<OfiCdtModulo>(contexto.Contexto);
            var tipoContexto = typeof(OfiCdtModulo).GetNestedType("EncerramentoCdtContexto", BindingFlags.NonPublic);
            var inicio = new DateTime(2026, 3, 2, 12, 0, 0);

            var erro = Assert.Throws<TargetInvocationException>(() => typeof(OfiCdtModulo).GetMethod("GravaRegistroCdt", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { 1, 1, 7, 1, 0, 0, 1, 0, 0, 0, inicio, inicio.AddHours(1), 'N', "LANCHE", 'F', 0.0, Activator.CreateInstance(tipoContexto) }));
            Assert.IsType<ContextoGravado.Parada>(erro.InnerException);

            var maior = contexto.Sql.Last();
            Assert.Contains("MAX(SEQUENCIA)", maior);
            // The next sequence comes from MAX(SEQUENCIA) over the start and not from a query for
            // one particular sequence.
            Assert.DoesNotContain("SEQUENCIA =", maior);
        }

        [Fact]
        public void An_order_line_without_entries_has_no_first_start()
        {
            var modulo = ContextoGravado.Modulo<OfiCdtModulo>(ContextoGravado.Novo().Contexto);

            Assert.Null(modulo.DataInicioCdt(1, 1, 10, 1));
        }

        private class TorreUmaHora : IOfiTorreControleInterface
        {
            /// <summary>
            /// Always one hour, whatever the interval.
            /// </summary>
            public double CalculaHoraReal(int empresa, int revenda, decimal codigoMecanico, DateTime horaInicial, DateTime horaFinal) => 1;
        }
    }
}
