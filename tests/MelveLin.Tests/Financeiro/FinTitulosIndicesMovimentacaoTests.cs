/*
 * Checks title, index and cash-movement modules. The DTEF and card-payment builders return SQL
 * text, which the tests match with regular expressions. The other methods run on recorded
 * contexts, whose statements and bound parameters are read afterwards. Two FinTituloModulo classes
 * live in different namespaces, so the one in Financeiro.Compartilhado.Modulo is named in full
 * with global:: to keep it apart from the one in Financeiro.Modulos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Xunit;

namespace MelveLin.Tests.Financeiro
{
    /// <summary>Title, index and cash-flow modules: the DTEF and card payment title queries, an index call after a refused one, the cash basis period and the shared title value and paid-by-account checks.</summary>
    public class FinTitulosIndicesMovimentacaoTests
    {
        /// <summary>
        /// This shared DTEF request uses branch list "1.1", bank "5" and layout 0. It is static and
        /// shared by several tests, so no test may change it.
        /// </summary>
        private static readonly InicialImportacaoRequest Dtef = new InicialImportacaoRequest { Filiais = "1.1", Banco = "5", Layout = 0 };

        [Fact]
        public void A_dtef_payment_id_without_transaction_id_opens_the_filter_with_the_payment()
        {
            var modulo = ContextoGravado.Modulo<FinTituloModulo>(ContextoGravado.Novo().Contexto);

            // The NSU-per-store flag is set, the transaction ID is empty and a payment ID is
            // given. The filter must open with PAYMENT_ID and an OR group, not with an empty
            // branch.
            var sql = modulo.MontaSqlObterTitulosDTEF(Dtef, new ParametrosDtef { BoLcNSULoja = true, SLcTransactionID = "", SLcPaymentID = "P1" });

            Assert.Matches(@"AND \(\s*T\.PAYMENT_ID = :sLcPayment_ID\s+or \(\(", sql);
        }

        [Fact]
        public void A_dtef_network_nsu_case_checks_the_network_nsu_for_zeros()
        {
            var modulo = ContextoGravado.Modulo<FinTituloModulo>(ContextoGravado.Novo().Contexto);

            // Only the network NSU flag is set, so the zero-trimmed check must use NSU_REDE and
            // never the plain NSU column.
            var sql = modulo.MontaSqlObterTitulosDTEF(Dtef, new ParametrosDtef { BoLcNSURede = true, SLcNSURede = "123" });

            Assert.Contains("Ltrim(T.NSU_REDE,0) is not null", sql);
            Assert.DoesNotContain("Ltrim(T.NSU,0)", sql);
        }

        [Fact]
        public void A_card_payment_without_authorization_or_host_nsu_builds_a_query_that_runs()
        {
            var modulo = ContextoGravado.Modulo<FinTituloModulo>(ContextoGravado.Novo().Contexto);

            // An empty authorisation and an empty host NSU must not leave "and ( )" in the query,
            // because that text would not parse.
            var sql = modulo.MontaSqlObterTitulosBeltaroPay("", "", "", "0", "1.1", "5");

            Assert.DoesNotMatch(@"and \(\s*\)", sql);
        }

        [Fact]
        public void An_index_call_after_a_refused_one_runs_with_its_own_valid_input()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = new FinValorIndiceModulo(contexto.Contexto);

            Assert.Throws<BeltaroParametrosRequestInvalidos>(() => modulo.ObterListaFinValorIndice(0, 1));

            // The refusal of the first call must leave nothing behind that makes this valid call
            // fail.
            Assert.Empty(modulo.ObterListaFinValorIndice(1, 1));
        }

        [Fact]
        public void A_cash_basis_query_without_a_period_binds_today_as_the_period()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            // This is set together with ListasVazias, so the consultation runs to its end with no
            // canned answers at all.
            contexto.ObjetosVazios = true;
            // Reading the date before and after the call keeps the check valid even if the call
            // crosses midnight.
            var antes = DateTime.Now.Date;

            new MovimentacaoFinanceiraModulo(contexto.Contexto).MovimentacaoFinanceiraConsulta(
                new MovimentacaoFinanceiraRequestModel { Empresa = 1, Revenda = 1, Tipo = "'CX'", RegimeCaixa = true });

            var depois = DateTime.Now.Date;
            // The UNION statement binds its parameters as a dictionary. With RegimeCaixa set and
            // no period given, both DataInicial and DataFim must be today's date.
            var parametros = (IDictionary<string, object>)contexto.Comandos.Last(c => c.Sql.Contains("UNION")).Parametros;
            Assert.InRange(Assert.IsType<DateTime>(parametros["DataInicial"]), antes, depois);
            Assert.InRange(Assert.IsType<DateTime>(parametros["DataFim"]), antes, depois);
        }

        [Fact]
        public void A_title_key_that_matches_no_title_gives_no_value()
        {
            var modulo = new global::MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo(ContextoGravado.Novo().Contexto);

            // The recorded context returns nothing for this key, so the value must be null and not
            // zero.
            Assert.Null(modulo.ObterValorTituloPorFiltros(1, 1, 10, "01", 7, "CR"));
        }

        [Fact]
        public void The_paid_by_account_check_counts_the_matching_payments()
        {
            var contexto = ContextoGravado.Novo();

            new global::MelveLin.Financeiro.Compartilhado.Modulo.FinTituloModulo(contexto.Contexto).TituloPagoTotalmentePorConta(1, 1, 100);

            // The check must run exactly one statement, and that statement counts the matching
            // rows.
            Assert.StartsWith("select count(*)", contexto.Sql.Single());
        }
    }
}
