/*
 * Each test seeds ContextoGravado with canned rows by result type, or with empty lists and
 * objects, builds one module on it and checks the returned value or the recorded statement and
 * parameters. Private state and methods are reached by reflection where a case depends on them. A
 * few static helpers are called directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Updates;
using MelveLin.DTO.Requests.Geral.RelatoriosApollo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.RelatoriosApollo;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// General modules read without a database: the recording context answers the rows a test
    /// sets, and the test reads the result or the statement sent.
    /// </summary>
    public class GeralOrcamentoGrupoEconomicoDemandaTests
    {
        [Fact]
        public void Two_quotes_of_a_contact_carrying_its_payment_total_match_that_total()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<NumeroOrcamentoModel>)] = new List<NumeroOrcamentoModel>
            {
                new NumeroOrcamentoModel { NumeroOrcamento = 1, ValorLiquido = 150 },
                new NumeroOrcamentoModel { NumeroOrcamento = 2, ValorLiquido = 150 }
            };
            var modulo = ContextoGravado.Modulo<ManipulaOrcamentoModulo>(contexto.Contexto);

            // Both quotes carry the same net value as the payment total passed, 150, so there is
            // no earlier quote with a different value and the result is false.
            Assert.False(modulo.TemOrcamentoAnteriorComValolrDiferente(new DadosIdentificacaoAtendimentoModel { Empresa = 1, Revenda = 1 }, 150));
        }

        [Fact]
        public void A_stored_error_without_the_details_marker_is_listed_as_it_is()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<GerSqlExecutadoErroModel>)] = new List<GerSqlExecutadoErroModel>
            {
                new GerSqlExecutadoErroModel { GuidSql = "GUID_1", Erro = "ORA-00942" }
            };

            var lista = ContextoGravado.Modulo<GerSqlExecutadoErroModulo>(contexto.Contexto).ObterScriptsComErroFormatados();

            Assert.Equal("ORA-00942", Assert.Single(lista).Erro);
        }

        [Fact]
        public void A_null_date_in_a_separated_layout_prints_the_zeroed_pattern()
        {
            // A null date renders each pattern position as zero: eight characters for ddmmyyyy.
            Assert.Equal("00000000", RegistroLayout.FormataValorDate(null, "ddmmyyyy"));
        }

        [Fact]
        public void A_store_whose_code_only_starts_a_branch_code_is_not_a_branch_of_the_group()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(List<GrupoEconomicoModel>)] = new List<GrupoEconomicoModel>
            {
                new GrupoEconomicoModel { GrpEcoMatriz = "1.1", GrpEcoFiliais = "1.31,1.4" }
            };
            var modulo = ContextoGravado.Modulo<ProjetoAtivoGerProjetoModulo>(contexto.Contexto);
            // The current branch lives in a private field, so reflection sets it to 3.
            typeof(ProjetoAtivoGerProjetoModulo).GetField("revenda", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(modulo, 3);

            // Branch 3 of company 1 is neither the head 1.1 nor a listed branch, and 1.31, which
            // only starts with the same text as 1.3, must not count as a match, so the
            // configuration-error marker comes back.
            Assert.Equal("ttrErroConfiguracao", modulo.RevendaPertenceGrupoEconomico(1).RevendaAtualGrupoEconomico);
        }

        [Fact]
        public void The_whatsapp_link_carries_the_message_url_encoded()
        {
            var modulo = ContextoGravado.Modulo<WhatsappModulo>(ContextoGravado.Novo().Contexto);

            // Country, area and number are joined into the path, and the message is
            // percent-encoded: space to %20, & to %26, # to %23.
            Assert.Equal("https://wa.me/5511988887777/?text=Oleo%20%26%20filtro%20%232", modulo.GetURLWhatsApp(55, 11, 988887777, "Oleo & filtro #2"));
        }

        [Fact]
        public void A_sales_visit_schedule_is_not_held_back_by_the_person_type()
        {
            Assert.True(GravaContatoPosVenda.GeraContatoTipoPessoa("T", new CacAgendaPesquisaModel(), new FatClienteResult { Fisjur = "F" }));
        }

        [Fact]
        public void The_mechanic_report_without_mechanic_or_team_filter_adds_no_IN_list()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<RelComissaoMecanicoHorasTrabalhadasAnaliticoModulo>(contexto.Contexto);

            modulo.GetRelComissaoMecanicoHorastrabalhadasAnalitico(new ComissaoMecanicoHorasTrabalhadasRequest
            {
                Empresa = 1, Revenda = "1", DataInicio = new DateTime(2024, 3, 1), DataFim = new DateTime(2024, 3, 31)
            });

            // With no mechanic or team list, the query must leave out the IN clause instead of
            // sending an empty one.
            Assert.DoesNotContain(" in ()", Assert.Single(contexto.Sql));
        }

        [Fact]
        public void The_demand_of_a_past_month_is_rebuilt_from_the_invoices_of_day_1_on()
        {
            var contexto = ContextoGravado.Novo();
            // Empty lists and objects let every read inside the private method finish without
            // canned rows.
            contexto.ListasVazias = true;
            contexto.ObjetosVazios = true;
            var modulo = ContextoGravado.Modulo<MovimentaItemModulo>(contexto.Contexto);

            typeof(MovimentaItemModulo).GetMethod("AtualizaPecDemandaHistoricaPelaFatMovimentoItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(modulo, new object[] { 1, 1, 10, 2024, 3, null });

            // Only the parameter object that has dtaInicioMes is checked, and Single fails if more
            // than one statement carries it.
            var parametros = contexto.Parametros.Single(p => p?.GetType().GetProperty("dtaInicioMes") != null);
            Assert.Equal(new DateTime(2024, 3, 1), parametros.GetType().GetProperty("dtaInicioMes").GetValue(parametros));
        }
    }
}
