using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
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

            Assert.Equal(1015, modulo.AdicionaIntervalo(945, 30));
            Assert.Equal(1000, modulo.AdicionaIntervalo(830, 90));
            Assert.Equal(15, modulo.AdicionaIntervalo(2345, 30));
            Assert.Equal(30, modulo.AdicionaIntervalo(2330, 60));
            Assert.Equal(1200, modulo.AdicionaIntervalo(1200, 0));
        }

        [Fact]
        public void Status_filter_maps_selections_to_visit_situations_joined_with_OR()
        {
            // Nothing selected, or "all" (0) among the selections: no filter.
            Assert.Equal("", OfiAtendimentoModulo.FiltroSituacoes(" "));
            Assert.Equal("", OfiAtendimentoModulo.FiltroSituacoes("0,1,3"));

            // Open (1) and service order (3) become situations 0 and 1, front-counter visits left out.
            var abertoOs = OfiAtendimentoModulo.FiltroSituacoes("1,3");
            Assert.StartsWith(" AND ((OA.SITUACAO in (0, 1) AND (coalesce(OOS.SERVICO_EXTERNO,0) <> 8))", abertoOs);

            // Closed (4) and cancelled (5) become 9 and 8; budgeted (2) is an OR with the quote join.
            var outros = OfiAtendimentoModulo.FiltroSituacoes("4,5,2");
            Assert.Contains("OA.SITUACAO in (8, 9)", outros);
            Assert.Contains(" OR (OA.SITUACAO = 0 AND OO.NRO_ORCAMENTO IS NOT NULL)", outros);

            // Front counter (6) alone, opening a WHERE clause: only the "= 8" condition, no AND.
            var frenteCaixa = OfiAtendimentoModulo.FiltroSituacoes("6", false);
            Assert.StartsWith(" (((coalesce(OOS.SERVICO_EXTERNO,0) = 8) OR", frenteCaixa);
            Assert.DoesNotContain("SITUACAO", frenteCaixa);
        }

        [Fact]
        public void Checklist_with_more_than_seven_categories_is_refused_before_saving()
        {
            var registro = new OfiChkChecklistResultModel
            {
                ListaItem = Enumerable.Range(1, 8).Select(i => new OfiChkItemResultModel { ItemChecklist = i, Categoria = i }).ToList()
            };

            var erro = Assert.Throws<BeltaroException>(() => new OfiChkChecklistModulo().CriaRegistroChecklist(registro));

            Assert.Equal("Nenhum registro inserido. Limite máximo de categorias (7) atingido, verifique!", erro.Message);
        }

        [Fact]
        public void Advisor_agenda_query_on_Oracle_pads_the_advisor_key_with_single_quoted_zeros()
        {
            var contexto = DispatchProxy.Create<IMelveLinDbContext, ContextoSql>();
            ((ContextoSql)(object)contexto).Oracle = true;

            new global::MelveLin.Application.Oficina.Modulo.AgendamentoModulo(contexto).ObterAgendaConsultor(new ObterAgendaConsultorRequest
            {
                EmpresaRevenda = "1.1", DataInicial = new DateTime(2024, 5, 10), DataFinal = new DateTime(2024, 5, 10)
            });

            var sql = ((ContextoSql)(object)contexto).Sql;
            Assert.Contains("lpad(OAT.EMPRESA,2,'0') || lpad(OAT.REVENDA,2,'0') || lpad(OAT.VENDEDOR_AGENDADO,7,'0') as empresaRevendaVendedor", sql);
            Assert.DoesNotContain("''", sql);
        }

        /// <summary>
        /// Keeps the text of the last statement run; IsOracle answers with the chosen provider and
        /// any other call gets the default of its type.
        /// </summary>
        public class ContextoSql : DispatchProxy
        {
            public bool Oracle;
            public string Sql;

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                if (metodo.Name == nameof(IMelveLinDbContext.IsOracle))
                    return Oracle;
                if (args?.Length > 0 && args[0] is string texto)
                    Sql = texto;
                return metodo.ReturnType.IsValueType && metodo.ReturnType != typeof(void) ? Activator.CreateInstance(metodo.ReturnType) : null;
            }
        }
    }
}
