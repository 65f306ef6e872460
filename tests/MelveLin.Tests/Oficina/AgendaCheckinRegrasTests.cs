/*
 * Mixes plain checks on module methods with modules built on a recording context that answers as
 * Oracle. For the latter, the test reads back the SQL text and the parameter object of each
 * command from Comandos. Private methods are reached through reflection, and the transaction cases
 * use a fake that reports whether it was committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AtendimentoOficinaModulo = MelveLin.Application.Oficina.Modulo.AtendimentoOficinaModulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Oficina.ProgramacaoOficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using Xunit;

namespace MelveLin.Tests.Oficina
{
    /// <summary>
    /// Reception agenda and check-in rules: agenda slot times as HHmm integers, the visit status
    /// filter the listings add to their SQL, and the category limit of a vehicle checklist.
    /// </summary>
    public class AgendaCheckinRegrasTests
    {
        [Fact]
        public void Agenda_interval_adds_minutes_to_an_HHmm_time_carrying_hours_and_wrapping_midnight()
        {
            var modulo = new CheckinOficinaMetodosModulo();

            // 9:45 plus 30 minutes carries into the hour, giving 10:15.
            Assert.Equal(1015, modulo.AdicionaIntervalo(945, 30));
            // 8:30 plus 90 minutes adds an hour and a half, giving 10:00.
            Assert.Equal(1000, modulo.AdicionaIntervalo(830, 90));
            // 23:45 plus 30 minutes passes midnight to 00:15. As an integer that is 15, with no
            // leading zeros.
            Assert.Equal(15, modulo.AdicionaIntervalo(2345, 30));
            // 23:30 plus 60 minutes becomes 00:30, which is 30.
            Assert.Equal(30, modulo.AdicionaIntervalo(2330, 60));
            // Zero minutes leaves the time unchanged.
            Assert.Equal(1200, modulo.AdicionaIntervalo(1200, 0));
        }

        [Fact]
        public void Status_filter_maps_selections_to_visit_situations_joined_with_OR()
        {
            // Nothing selected, or "all" (0) among the selections: no filter.
            Assert.Equal("", OfiAtendimentoModulo.FiltroSituacoes(" "));
            // "0" means all, so it drops every filter even when other codes come with it.
            Assert.Equal("", OfiAtendimentoModulo.FiltroSituacoes("0,1,3"));

            // Open (1) and service order (3) become situations 0 and 1, front-counter visits left out.
            var abertoOs = OfiAtendimentoModulo.FiltroSituacoes("1,3");
            // By default the filter begins with " AND", so it is appended after conditions already
            // in the WHERE.
            Assert.StartsWith(" AND ((OA.SITUACAO in (0, 1) AND (coalesce(OOS.SERVICO_EXTERNO,0) <> 8))", abertoOs);

            // Closed (4) and cancelled (5) become 9 and 8; budgeted (2) is an OR with the quote join.
            var outros = OfiAtendimentoModulo.FiltroSituacoes("4,5,2");
            // The situations appear as 8 then 9, even though closed (4) was selected before
            // cancelled (5).
            Assert.Contains("OA.SITUACAO in (8, 9)", outros);
            Assert.Contains(" OR (OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL)", outros);

            // Front counter (6) alone, opening a WHERE clause: only the "= 8" condition, no AND.
            var frenteCaixa = OfiAtendimentoModulo.FiltroSituacoes("6", false);
            Assert.StartsWith(" (((coalesce(OOS.SERVICO_EXTERNO,0) = 8) OR", frenteCaixa);
            // The front-counter filter does not restrict the visit situation at all.
            Assert.DoesNotContain("SITUACAO", frenteCaixa);
        }

        [Fact]
        public void Checklist_with_more_than_seven_categories_is_refused_before_saving()
        {
            // Eight items, each with its own category from 1 to 8, give eight distinct categories:
            // one over the limit.
            var registro = new OfiChkChecklistResultModel
            {
                ListaItem = Enumerable.Range(1, 8).Select(i => new OfiChkItemResultModel { ItemChecklist = i, Categoria = i }).ToList()
            };

            // The module is created with new and no recording context. The exact message below
            // holds only if the limit check throws before any database use.
            var erro = Assert.Throws<BeltaroException>(() => new OfiChkChecklistModulo().CriaRegistroChecklist(registro));

            Assert.Equal("Nenhum registro inserido. Limite máximo de categorias (7) atingido, verifique!", erro.Message);
        }

        [Fact]
        public void Advisor_agenda_query_on_Oracle_pads_the_advisor_key_with_single_quoted_zeros()
        {
            var contexto = Contexto();

            // Here the recording context goes in through the constructor, not through
            // ContextoGravado.Modulo.
            new global::MelveLin.Application.Oficina.Modulo.AgendamentoModulo(contexto.Contexto).ObterAgendaConsultor(new ObterAgendaConsultorRequest
            {
                EmpresaRevenda = "1.1", DataInicial = new DateTime(2024, 5, 10), DataFinal = new DateTime(2024, 5, 10)
            });

            // The agenda query is the last statement recorded.
            var sql = contexto.Sql.Last();
            // The Oracle form pads company and branch to two digits and the advisor to seven, each
            // with '0', and joins them with ||.
            Assert.Contains("lpad(OAT.EMPRESA,2,'0') || lpad(OAT.REVENDA,2,'0') || lpad(OAT.VENDEDOR_AGENDADO,7,'0') as empresaRevendaVendedor", sql);
            // No doubled single quote may appear anywhere in the statement.
            Assert.DoesNotContain("''", sql);
        }

        [Fact]
        public void Advisor_slot_check_binds_every_parameter_its_query_names()
        {
            var (modulo, contexto) = Atendimento();

            // Company 1, branch 1, value 5 and Monday 2 March 2026 at 09:00 are passed to the
            // private method.
            typeof(AtendimentoOficinaModulo).GetMethod("VerificaAtendimento", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { 1, 1, 5, new DateTime(2026, 3, 2, 9, 0, 0) });

            // Single fails unless the check sent exactly one command.
            var (_, sql, parametros) = contexto.Comandos.Single();
            var nomes = parametros.GetType().GetProperties().Select(p => p.Name).ToList();
            // Each distinct :name in the SQL must match a property of the parameter object,
            // ignoring case. A name the query uses but the object lacks fails here.
            foreach (var nome in Regex.Matches(sql, @":(\w+)").Select(m => m.Groups[1].Value).Distinct())
                Assert.Contains(nomes, n => string.Equals(n, nome, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void Booking_split_across_days_cuts_the_first_day_at_the_shift_end_and_times_each_part()
        {
            // One shift from 08:00 to 17:00; the booking runs from Monday 15:00 to Tuesday 11:00.
            var (modulo, contexto) = Atendimento();
            // When the module reads the stored booking, it gets this row, the same span as the
            // request.
            contexto.Respostas[typeof(OfiProgramacaoOficinaDividrAgendaMecanico)] = new OfiProgramacaoOficinaDividrAgendaMecanico
            {
                Empresa = 1, Revenda = 1, Mecanico = 7, DataAgendamento = new DateTime(2026, 3, 2, 15, 0, 0), DataEncerramento = new DateTime(2026, 3, 3, 11, 0, 0)
            };

            modulo.DividirAgendamentoMecanico(new DividirAgendamentoMecanicoRequest
            {
                Empresa = 1, Revenda = 1, Mecanico = 7, DataAgendamento = new DateTime(2026, 3, 2, 15, 0, 0), DataEncerramento = new DateTime(2026, 3, 3, 11, 0, 0)
            });

            // The original row now ends at 17:00 on Monday and holds 2 hours; the new row, 08:00 to
            // 11:00 on Tuesday, holds 3.
            var corte = Assert.Single(contexto.Comandos, c => c.Sql.TrimStart().StartsWith("update", StringComparison.OrdinalIgnoreCase));
            // The cut comes at the shift end, 17:00 on Monday. From 15:00 to 17:00 that is 2
            // hours, and Tempo is passed as a double of hours.
            Assert.Equal(new DateTime(2026, 3, 2, 17, 0, 0), Valor(corte.Parametros, "PrimeiraDataEncerramento"));
            Assert.Equal(2d, Valor(corte.Parametros, "Tempo"));
            // Tuesday from the 08:00 shift start to 11:00 gives 3. Assert.Single also fails if a
            // second insert or update was sent.
            var novaParte = Assert.Single(contexto.Comandos, c => c.Sql.TrimStart().StartsWith("insert", StringComparison.OrdinalIgnoreCase));
            Assert.Equal(3d, Valor(novaParte.Parametros, "Tempo"));
        }

        [Fact]
        public void Price_policy_change_of_a_visit_leaves_the_callers_transaction_uncommitted()
        {
            var (modulo, contexto) = Atendimento();
            // Any query typed int? answers 2.
            contexto.Respostas[typeof(int?)] = (int?)2;
            var transacao = new OfiServicosRegrasTests.TransacaoFalsa();

            typeof(AtendimentoOficinaModulo).GetMethod("TrocarPoliticaPrecoAtendimento", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { new AlteraTipoAtendimentoRequest { Empresa = 1, Revenda = 1, Contato = 300 }, 2, transacao });

            // The new policy, 2, is written into the statement text itself.
            Assert.Contains(contexto.Sql, s => s.StartsWith("UPDATE OFI_ATENDIMENTO SET POLITICA_PRECO = 2"));
            // The method uses the caller's transaction and must leave the commit to the caller.
            Assert.False(transacao.Confirmada);
        }

        [Fact]
        public void Contact_transaction_type_change_leaves_the_callers_transaction_uncommitted()
        {
            var (modulo, contexto) = Atendimento();
            var transacao = new OfiServicosRegrasTests.TransacaoFalsa();

            // "E01" is the new transaction type passed to the private method.
            typeof(AtendimentoOficinaModulo).GetMethod("TrocarTipoTransacaoContato", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { new AlteraTipoAtendimentoRequest { Empresa = 1, Revenda = 1, Contato = 300 }, "E01", transacao });

            // Nothing is committed here either; only the update on CAC_CONTATO is expected.
            Assert.Contains(contexto.Sql, s => s.StartsWith("UPDATE CAC_CONTATO SET TIPO_TRANSACAO"));
            Assert.False(transacao.Confirmada);
        }

        /// <summary>
        /// A missing property gives null, so Assert.Equal reports a mismatch instead of throwing a
        /// NullReferenceException.
        /// </summary>
        private static object Valor(object parametros, string nome) => parametros.GetType().GetProperty(nome)?.GetValue(parametros);

        /// <summary>
        /// The module made without its constructor, whose modules would open the configured
        /// database, on the context of <see cref="Contexto"/>.
        /// </summary>
        private static (AtendimentoOficinaModulo, ContextoGravado) Atendimento()
        {
            var contexto = Contexto();
            return (ContextoGravado.Modulo<AtendimentoOficinaModulo>(contexto.Contexto), contexto);
        }

        /// <summary>
        /// A recording context that answers as Oracle, with mechanic 7 on schedule 1 and that
        /// schedule's single shift from 08:00 to 17:00.
        /// </summary>
        private static ContextoGravado Contexto()
        {
            var contexto = ContextoGravado.Novo();
            // Oracle is what makes the agenda query use lpad and ||.
            contexto.Oracle = true;
            // Mechanic 7 is tied to schedule 1, whose shift is given in the next list.
            contexto.Respostas[typeof(List<ObterOfiMecanico>)] = new List<ObterOfiMecanico> { new ObterOfiMecanico { Empresa = 1, Revenda = 1, Mecanico = 7, HorarioOficina = 1 } };
            // The shift times carry a fixed date. The split test still expects 17:00 and 08:00 on
            // the booking's own days, so only their time of day reaches the result.
            contexto.Respostas[typeof(List<ObterOfiHorarioMecanico>)] = new List<ObterOfiHorarioMecanico> { new ObterOfiHorarioMecanico { Empresa = 1, Revenda = 1, HorarioOficina = 1, InicioTurno1 = new DateTime(2000, 1, 1, 8, 0, 0), FinalTurno1 = new DateTime(2000, 1, 1, 17, 0, 0) } };
            return contexto;
        }
    }
}
