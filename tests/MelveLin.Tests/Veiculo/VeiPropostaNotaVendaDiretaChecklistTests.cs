/*
 * Tests for the vehicle proposal modules that have no database behind them. They cover the
 * direct-sale commission invoice, the order-vehicle link, the financing summaries and the
 * checklist import. Each test builds a fresh recording context and sets Respostas for the rows and
 * the transaction that reads should return. It drives the module through ContextoGravado.Modulo,
 * then inspects Sql, Comandos or Parametros. The invoice tests share ContextoDaNota and
 * NotaDeDuasPropostas, so both tests run the same two-proposal invoice and differ only in what
 * they check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle proposals: the direct-sale commission invoice (one line a proposal, with
    /// its own commission and order, and the cashier entry under the direct-sale transaction), the
    /// order-vehicle link of the proposals, the financing summaries' filters and the checklist
    /// import that leaves other users' items alone.
    /// </summary>
    public class VeiPropostaNotaVendaDiretaChecklistTests
    {
        /// <summary>
        /// A transaction that does nothing and has no connection. It is handed back for
        /// IDbTransaction reads and passed straight to the checklist import, so commits and
        /// rollbacks have no effect on the recorded commands.
        /// </summary>
        private class TransacaoFalsa : IDbTransaction
        {
            public IDbConnection Connection => null;
            public IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
            public void Commit() { }
            public void Rollback() { }
            public void Dispose() { }
        }

        private static ContextoGravado ContextoDaNota()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(IDbTransaction)] = new TransacaoFalsa();
            // The direct-sale transaction type differs from the ordinary one, so the cashier test
            // can tell which of the two the entry used.
            contexto.Respostas[typeof(VeiParametroGeralModel)] = new VeiParametroGeralModel
            {
                TipoTransacao = "V01",
                TipoTransacaoCvd = "D01",
                DesIntermediacaoCvd = "Intermediacao",
                ClienteCvd = 1,
                TributaCvd = 2,
                CodfiscalOperacaoCvd = 3,
                TipoContatoCvd = 4,
                SubTipoContatoCvd = 5,
                FormaContatoCvd = 6,
                OrigemTrafegoCvd = 7
            };
            return contexto;
        }

        /// <summary>
        /// The revenues are listed in the opposite order to the proposals, so matching invoice
        /// lines show that lines follow the proposal list and pick up each proposal's own
        /// commission rather than list position.
        /// </summary>
        private static VeiGravacaoNotaFiscalPropostasModel NotaDeDuasPropostas() => new VeiGravacaoNotaFiscalPropostasModel
        {
            Empresa = 1,
            Revenda = 1,
            Contato = 50,
            Departamento = 3,
            Propostas = new List<VeiPropostaControleFinanceiroVendaDiretaModel>
            {
                new VeiPropostaControleFinanceiroVendaDiretaModel { Empresa = 1, Revenda = 1, Proposta = "10", Veiculo = "A" },
                new VeiPropostaControleFinanceiroVendaDiretaModel { Empresa = 1, Revenda = 1, Proposta = "11", Veiculo = "B" }
            },
            Receitas = new List<VeiDetalhePropostaControleFinanceiroVendaDiretaModel>
            {
                new VeiDetalhePropostaControleFinanceiroVendaDiretaModel { Proposta = 11, DesReceita = "R11", ValComissao = 200m },
                new VeiDetalhePropostaControleFinanceiroVendaDiretaModel { Proposta = 10, DesReceita = "R10", ValComissao = 100m }
            }
        };

        [Fact]
        public void Commission_invoice_of_two_proposals_numbers_its_lines_from_one_with_each_proposals_own_commission()
        {
            var contexto = ContextoDaNota();
            var modulo = ContextoGravado.Modulo<VeiPropostaControleFinanceiroVendaDiretaModulo>(contexto.Contexto);

            var retorno = modulo.GravarNotaFiscal(NotaDeDuasPropostas());

            // The module's message is passed as the failure text, so a refused invoice shows why.
            Assert.True(retorno.Sucesso, retorno.Mensagem);
            // Each insert's recorded parameters object is cast to the line model. Any other
            // parameter type for that insert fails the test with an InvalidCastException.
            var linhas = contexto.Comandos.Where(c => c.Sql.Contains("INSERT INTO FAT_MOVIMENTO_DESC_LIVRE"))
                .Select(c => (FatMovimentoDescLivreModel)c.Parametros).ToList();
            Assert.Equal(new[] { 1, 2 }, linhas.Select(l => l.Ordem));
            Assert.Equal(new[] { "A", "B" }, linhas.Select(l => l.CodigoItem));
            // Proposal 10 (vehicle A) must carry 100 and proposal 11 (vehicle B) 200, even though
            // 200 comes first in Receitas.
            Assert.Equal(new[] { 100m, 200m }, linhas.Select(l => l.ValTotalNotaItem));
            Assert.Equal(new[] { "R10", "R11" }, linhas.Select(l => l.Descricao));
        }

        [Fact]
        public void Commission_invoice_queues_its_cashier_entry_under_the_direct_sale_transaction()
        {
            var contexto = ContextoDaNota();
            var modulo = ContextoGravado.Modulo<VeiPropostaControleFinanceiroVendaDiretaModulo>(contexto.Contexto);

            modulo.GravarNotaFiscal(NotaDeDuasPropostas());

            // OfType searches every recorded parameters object, and Single requires exactly one
            // cashier entry for the whole invoice.
            var caixa = contexto.Parametros.OfType<FatFrenteCaixaModel>().Single();
            Assert.Equal("D01", caixa.TipoTransacao);
        }

        [Fact]
        public void Linking_an_order_vehicle_and_its_company_keeps_the_vehicle_in_the_update()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiPropostaModulo>(contexto.Contexto);

            modulo.AtualizaPropostaVeiculo(1, "V1", 77, null, true);

            // Single also requires that linking a vehicle issues exactly one statement.
            var sql = contexto.Sql.Single();
            Assert.Contains("VEICULO = :veiculo", sql);
            Assert.Contains("EMPRESA_VEICULO = :empresa", sql);
        }

        [Fact]
        public void Linking_nothing_to_an_order_runs_no_update()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiPropostaModulo>(contexto.Contexto);

            // The empty vehicle string combined with false must leave the context without any
            // recorded SQL.
            modulo.AtualizaPropostaVeiculo(1, "", 77, null, false);

            Assert.Empty(contexto.Sql);
        }

        [Fact]
        public void Financing_summaries_keep_the_period_and_the_chosen_filters()
        {
            // One array of delegates lets the same request and asserts run against all four
            // summary queries.
            var consultas = new Func<VeiPropostaModulo, ParametrosConsultaPropostaPorFinanceira, List<ConsultaPropostaPorFinanceiraResult>>[]
            {
                (m, p) => m.ConsultaResumoDeVendedorEmPropostaPorFinanceira(p),
                (m, p) => m.ConsultaResumoDeFinanceiraEmPropostaPorFinanceira(p),
                (m, p) => m.ConsultaResumoDeCaixaEmPropostaPorFinanceira(p),
                (m, p) => m.ConsultaResumoDeDepartamentosEmPropostaPorFinanceira(p)
            };

            foreach (var consulta in consultas)
            {
                // A new context on each pass means Single sees only the statement of the query
                // under test.
                var contexto = ContextoGravado.Novo();
                contexto.Oracle = true;
                var modulo = ContextoGravado.Modulo<VeiPropostaModulo>(contexto.Contexto);

                consulta(modulo, new ParametrosConsultaPropostaPorFinanceira
                {
                    Empresa = 1,
                    Revendas = "1",
                    DataIni = new DateTime(2026, 1, 1),
                    DataFim = new DateTime(2026, 1, 31),
                    Cliente = 9
                });

                var sql = contexto.Sql.Single();
                Assert.Contains("FMC.DTA_DOCUMENTO BETWEEN", sql);
                Assert.Contains("FMC.CLIENTE = :Cliente", sql);
            }
        }

        [Fact]
        public void Confirming_an_empty_checklist_selection_keeps_items_answered_by_other_users()
        {
            var contexto = ContextoGravado.Novo();
            // Item 1 was answered by user 7 and item 2 by user 3. These rows are what the import
            // reads back for the proposal.
            contexto.Respostas[typeof(List<VeiPropostaCheckListModel>)] = new List<VeiPropostaCheckListModel>
            {
                new VeiPropostaCheckListModel { Empresa = 1, Revenda = 1, Proposta = 5, Sequencia = 1, Tipo = 'E', Checklist = 1, Usuario = 7 },
                new VeiPropostaCheckListModel { Empresa = 1, Revenda = 1, Proposta = 5, Sequencia = 2, Tipo = 'E', Checklist = 2, Usuario = 3 }
            };
            var modulo = ContextoGravado.Modulo<VeiPropostaCheckListModulo>(contexto.Contexto);

            // User 3 confirms with nothing selected.
            modulo.ConfirmarImportacaoChecklist(new ConfirmarImportacaoChecklistModel { Empresa = 1, Revenda = 1, Proposta = 5, Usuario = 3, Selecionados = "" }, new TransacaoFalsa());

            var excluidos = contexto.Comandos.Where(c => c.Sql.Contains("DELETE FROM VEI_PROPOSTA_CHECK_LIST"))
                .Select(c => ((VeiPropostaCheckListModel)c.Parametros).Sequencia).ToList();
            // Only sequence 2, user 3's own item, is deleted, and user 7's item is kept.
            Assert.Equal(new[] { 2 }, excluidos);
        }
    }
}
