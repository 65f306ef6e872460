/*
 * Covers several parts modules through a DispatchProxy context and checks either the value
 * computed, the SQL text, or the parameters handed to the context. Two subclasses shape the
 * answers. One lets only the first counter-item lookup find an item. The other answers the
 * integrated-group read only when that read runs in a given transaction. Each test builds its own
 * context, so no state is shared between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// Parts registers and prices: discount blocking of a counter sale, PCC taxes at
    /// closing, promotion selection SQL, counter line totals, promotion entries of a visit and
    /// the integrated group read inside a caller's transaction.
    /// </summary>
    public class PecDescontoImpostosPromocaoTests
    {
        /// <summary>Answers the first list of counter items with one item and every later one empty.</summary>
        public class ContextoComItensNaPrimeiraBusca : ContextoGravado
        {
            /// <summary>
            /// Counts the lookups that return a counter-item list, across every call made on this
            /// proxy instance.
            /// </summary>
            private int buscas;

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                if (metodo.ReturnType == typeof(List<ItemAtendimentoModel>))
                {
                    // The base call still runs so it sees the call, but its result is discarded.
                    base.Invoke(metodo, args);
                    // Pre-increment: the first lookup gets one item for company 1, branch 1,
                    // contact "9", and every later lookup gets an empty list.
                    return ++buscas == 1
                        ? new List<ItemAtendimentoModel> { new ItemAtendimentoModel { Empresa = 1, Revenda = 1, Contato = "9", ItemEstoque = "5", Ordem = "1" } }
                        : new List<ItemAtendimentoModel>();
                }
                return base.Invoke(metodo, args);
            }
        }

        /// <summary>Finds the integrated group row only when the read runs in the given transaction.</summary>
        public class ContextoComLinhaNaTransacao : ContextoGravado
        {
            public IDbTransaction Transacao;

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                // The base runs first for every call. For the group type only, its answer is
                // replaced.
                var resposta = base.Invoke(metodo, args);
                if (metodo.ReturnType == typeof(PecGruposIntegradosModel))
                    return args.Contains(Transacao) ? new PecGruposIntegradosModel { Empresa = 1, Revenda = 2, IdGrupo = "3" } : null;
                return resposta;
            }
        }

        [Fact]
        public void Counter_sale_with_only_items_of_conditions_without_reference_is_reported_blocked()
        {
            var contexto = (ContextoComItensNaPrimeiraBusca)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComItensNaPrimeiraBusca>();
            // Every char answer is 'S'.
            contexto.Respostas[typeof(char)] = 'S';
            var modulo = ContextoGravado.Modulo<PecPagtoDescGrpdptoModulo>(contexto.Contexto);

            var bloqueio = modulo.BloquearVendaPercentualDescontoCondicaoPagamento(new DadosAtendimentoModel { Empresa = 1, Revenda = 1, Contato = 9, TipoOperacao = 'P' });

            Assert.True(bloqueio.AtendimentoBloqueado);
        }

        [Fact]
        public void Pcc_taxes_above_the_order_value_are_worked_back_from_the_order_value()
        {
            var contexto = ContextoGravado.Novo();
            // Every list query answers empty.
            contexto.ListasVazias = true;
            contexto.Respostas[typeof(AliquotasPccRevendaModel)] = new AliquotasPccRevendaModel { AliquotaPis = 0.65m, AliquotaCofins = 3m, AliquotaCsll = 1m };
            var modulo = ContextoGravado.Modulo<PecImpostosFechamentoModulo>(contexto.Contexto);
            var cliente = new ClienteAtendimentoModel { IncidePisSt = true, IncideCofinsSt = true, IncideCsll = true };

            // The combined rate of 0.65 + 3 + 1 = 4.65% on the 10000 base would be 465, more than
            // the order value of 100, so the taxes are worked back from 100 instead.
            var imposto = modulo.CalculaPccNoEncerramentoDaOsPelaAnaliseDoFaturamento(
                new PecFiltroPesquisaFaturamentoPccModel { Empresa = 1, Revenda = 1 }, cliente,
                valorTotal: 100m, icmsRetidoParaSomarNaBasePcc: 0m, totalAuxiliarServico: 0m,
                new ValoresFranquiaPayhub(), basePccPisCofinsStTg: 10000m, servicoFora: false);

            // Bases of 100 / 4.65% - 1 = 2149.54: PIS 13.97 + COFINS 64.49 + CSLL 21.50.
            Assert.Equal(99.96, imposto, 2);
        }

        [Fact]
        public void Exit_movement_selection_uses_the_end_date_and_appends_no_bare_number()
        {
            var modulo = ContextoGravado.Modulo<PecItemPromocaoModulo>(ContextoGravado.Novo().Contexto);
            // The end date is rendered with CNPUtils.DataPSql, so the expected text matches
            // whatever literal form the query embeds.
            var fim = new DateTime(2026, 3, 31);
            var filtro = new MovimentoSaidaFiltroModel { DtaUltimaSaidaIni = new DateTime(2026, 1, 1), DtaUltimaSaidaFim = fim, PorcentagemSaida = 10 };

            var sql = modulo.MovimentoSaida("1", 'S', 6, filtro, new PorDemandaFiltroModel());

            Assert.Contains("PIR.DTA_SAIDA > " + CNPUtils.DataPSql(fim, null), sql);
            // Ending at the closing parenthesis shows that nothing, such as a stray number,
            // follows the last condition.
            Assert.EndsWith(")", sql.TrimEnd());
        }

        [Fact]
        public void Demand_selection_of_the_third_and_fourth_tiers_closes_the_criterion_literal()
        {
            var modulo = ContextoGravado.Modulo<PecItemPromocaoModulo>(ContextoGravado.Novo().Contexto);
            var demanda = new PorDemandaFiltroModel { NroDemanda3 = 2, NroDemanda4 = 4 };

            // Both criteria run with the same demand tiers 2 and 4 and the two trailing flags set.
            var sql43 = modulo.MovimentoSaida("43", 'S', null, new MovimentoSaidaFiltroModel(), demanda, true, true);
            var sql44 = modulo.MovimentoSaida("44", 'S', null, new MovimentoSaidaFiltroModel(), demanda, true, true);

            // Each criterion's code must appear as a closed quoted literal directly before the
            // Criterio alias.
            Assert.Contains("'43' Criterio", sql43);
            Assert.Contains("'44' Criterio", sql44);
        }

        [Fact]
        public void Counter_line_total_is_the_used_quantity_times_the_unit_price()
        {
            var contexto = ContextoGravado.Novo();
            var repositorio = ContextoGravado.Modulo<PecPecaDuasTributacoesRepositoryModulo>(contexto.Contexto);
            // Trace: 2 used × unit price 10 = 20. The balance of 5 must play no part in the total.
            var nota = new ListaItensNotasEntrada { QuantidadeUtilizada = 2, QuantidadeSaldo = 5 };

            repositorio.AtualizarDadosNoRegistroExistenteDaBalcao(nota, new PecPecaBalcaoModel { ValUnitario = 10m });

            var parametros = contexto.Parametros[0];
            // The parameter object is anonymous, so valTotal is read by reflection and must box as
            // the double 20.
            Assert.Equal(20d, parametros.GetType().GetProperty("valTotal").GetValue(parametros));
        }

        [Fact]
        public void Visit_entries_with_only_the_selected_sequence_leave_that_sequence_out()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<NorvinoPromoPecaModulo>(contexto.Contexto);

            // ItemSel 3 is the selected sequence, and the query must exclude it through a bound
            // parameter.
            modulo.ObterIdsAtendimentoNorvinoPromoPecaDesconsiderandoPecaSelecionada(new BeltaroPromoBaseRequest { Empresa = 1, Revenda = 1, Contato = 9, CodigoOrigem = 7, ItemSel = 3 });

            Assert.Contains("SEQUENCIA != :ItemSel", contexto.Sql[0]);
        }

        [Fact]
        public void Deleting_an_integrated_group_reads_the_row_in_the_callers_transaction()
        {
            var contexto = (ContextoComLinhaNaTransacao)(object)DispatchProxy.Create<IMelveLinDbContext, ContextoComLinhaNaTransacao>();
            // A second proxy gives the test a unique IDbTransaction reference to pass in and match
            // against.
            contexto.Transacao = DispatchProxy.Create<IDbTransaction, ContextoGravado>();
            // Every int answer is 1.
            contexto.Respostas[typeof(int)] = 1;
            var modulo = ContextoGravado.Modulo<PecGruposIntegradosModulo>(contexto.Contexto);

            var retorno = modulo.DeleteIntegracaoEcommerceGrupo(new DeleteIntegracaoEcommerceGrupoRequestModel { Empresa = 1, IdGrupoIntegrado = 7 }, contexto.Transacao);

            // The success text is expected only because the group row was found through the passed
            // transaction.
            Assert.Equal("Registro excluído com sucesso", retorno);
        }
    }
}
