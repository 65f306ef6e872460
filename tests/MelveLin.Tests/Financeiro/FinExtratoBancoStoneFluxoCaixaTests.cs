/*
 * Tests financial modules, calling private helpers through Privado, which looks up a non-public
 * instance method by name and invokes it. Statement parsing, bank listings, account-request
 * filters and cash-flow column choice are checked in three ways: through returned values, through
 * an ExceptionList passed in, or through the recorded SQL.
 */
using System.Collections.Generic;
using System.Reflection;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Relatorios.Titulos;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils.Geral;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    /// <summary>Financial modules: bank statement upload, bank validations, Stone account requests and the cash flow columns.</summary>
    public class FinExtratoBancoStoneFluxoCaixaTests
    {
        private static object Privado(object modulo, string metodo, params object[] args) =>
            modulo.GetType().GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(modulo, args);

        [Fact]
        public void A_statement_line_dated_february_31_gets_a_message_instead_of_an_error()
        {
            var mensagens = new ExceptionList();
            // The array follows the parameter order of obterDataDaLinha. Read as ddmmaaaa,
            // "31022024" gives day 31 of February, which does not exist. The error must therefore
            // be added to the list, not thrown.
            var args = new object[] { mensagens, "31022024", 0, "Data", 1, 8, new FinMntParametroExtratoModel { FormatoData = "ddmmaaaa" } };

            Privado(new ConciliacaoExtratoBancarioModulo(), "obterDataDaLinha", args);

            Assert.Contains("inválida '31022024'", mensagens.GetMessages());
        }

        [Fact]
        public void A_refused_call_leaves_no_message_for_the_next_valid_call()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = new FinBancoEstabelecimentoModulo(contexto.Contexto);

            // The first call is refused because of its 0 argument. The valid second call must
            // still return an empty list, so messages gathered during a refusal must not stay on
            // the module instance.
            Assert.Throws<BeltaroParametrosRequestInvalidos>(() => modulo.ObterListaFinBancoEstabelecimento(0, 1, 1));

            Assert.Empty(modulo.ObterListaFinBancoEstabelecimento(1, 1, 1));
        }

        [Fact]
        public void The_stone_request_status_filter_compares_the_lowered_status()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;

            ContextoGravado.Modulo<FinContaStoneSolicitadaModulo>(contexto.Contexto)
                .GetSolicitacoes(new FinContaStoneSolicitadaFiltro { Status = new List<string> { "finished" } });

            // The lower-cased column is compared with the list bound as :Status. Status values are
            // therefore passed in lower case, as "finished" is here.
            Assert.Contains("AND LOWER (STATUS_SOLICITACAO) in :Status", contexto.Sql[^1]);
        }

        [Fact]
        public void Payables_by_department_keep_the_chosen_supplier_columns()
        {
            // With MostrarPagarPorDepto set and one supplier given, the supplier column VALP_F01
            // must stay in the list.
            var request = new RelFluxoCaixaRequestModel { MostrarPagarPorDepto = true, Fornecedores = new[] { new FinFluxoDeCaixaFornecedorModel() } };

            var colunas = (List<string>)Privado(new FinFluxoDeCaixaModulo(ContextoGravado.Novo().Contexto), "TiposValP", request);

            Assert.Contains("VALP_F01", colunas);
        }

        [Fact]
        public void Payables_with_no_supplier_list_give_the_general_column()
        {
            // A null supplier list falls back to the general payables column VALP_CPAG.
            var request = new RelFluxoCaixaRequestModel { Fornecedores = null };

            var colunas = (List<string>)Privado(new FinFluxoDeCaixaModulo(ContextoGravado.Novo().Contexto), "TiposValP", request);

            Assert.Contains("VALP_CPAG", colunas);
        }
    }
}
