/*
 * Each test runs one stock, cost or analysis module on a recording context with canned answers and
 * checks a computed value or the SQL it issued. Two modules share one context in the first test,
 * so the shared module's state can be read after the cost step throws. Some tests stop the module
 * early with PararEm. Others split the single recorded statement into parts to see where a filter
 * lands. The profit tests call the analysis module directly, with no context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle stock: sale value of a negotiation without payments, revenue codes of the
    /// expense query, profit of an empty analysis, colour of a resale vehicle, stock days and colour of the vehicle's own
    /// company, and stored photos removed by the user.
    /// </summary>
    public class VeiEstoqueCustoAnaliseFotosTests
    {
        [Fact]
        public void Negotiation_without_payment_rows_keeps_the_computed_sale_value()
        {
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(VeiNegociacaoAux)] = new VeiNegociacaoAux { ValVeiculo = 60000m };
            // SUM over no rows: one row whose value is null.
            contexto.Respostas[typeof(VeiPagamentoAux)] = new VeiPagamentoAux();
            // Both modules run on the same recording context, and the shared module is passed in
            // so its DPbValorVenda can be read once the call has thrown.
            var compartilhado = ContextoGravado.Modulo<VeiculoCompartilhadoModulo>(contexto.Contexto);
            var modulo = ContextoGravado.Modulo<CalculoCustoVeiculoModulo>(contexto.Contexto);

            // The step stops after the negotiation, at the proposal lookup of the vehicle not read here.
            Assert.ThrowsAny<Exception>(() => modulo.ProcessaNotaFiscalSaidaZero(
                new RetornoSqlVeiculo { NotificacaoCredito = 1, ValCompra = 50000m }, 1, 1, 7, 1, compartilhado));

            // The expected value is the input's ValCompra of 50000, not the negotiation's
            // ValVeiculo of 60000: the null payment sum must not replace it.
            Assert.Equal(50000m, compartilhado.DPbValorVenda);
        }

        [Fact]
        public void Chosen_revenue_codes_narrow_the_revenue_sum_and_not_the_expense_sum()
        {
            var contexto = ContextoGravado.Novo();
            contexto.ListasVazias = true;
            var modulo = ContextoGravado.Modulo<ConsultaDespesasVeiculosModulo>(contexto.Contexto);

            // TotalizarDespesasReceitas 'N' with revenue code "7" selects the query path checked
            // below.
            modulo.ObterListaConsultaDespesasVeiculos(new ConsultaDespesasVeiculosRequest { TotalizarDespesasReceitas = 'N', Receitas = "7" });

            var sql = contexto.Sql.Single();
            // The statement is split at the ValReceitas and ValDespesas aliases: text before
            // ValReceitas is the revenue sum, text between the two is the expense sum. This relies
            // on ValReceitas coming first, or the length passed to Substring would be negative.
            var receitas = sql.Substring(0, sql.IndexOf("ValReceitas"));
            var despesas = sql.Substring(sql.IndexOf("ValReceitas"), sql.IndexOf("ValDespesas") - sql.IndexOf("ValReceitas"));
            Assert.Contains("vdv.DESPESA in (", receitas);
            Assert.DoesNotContain("vdv.DESPESA in (", despesas);
        }

        [Fact]
        public void Simple_average_profit_of_an_empty_list_is_zero()
        {
            // An empty list with 'S', the simple average, must give 0 rather than divide by zero.
            Assert.Equal(0m, new VeiAnaliseEstoqueVendasModulo().CalculaLucroVeiculos(new List<ConsultaAnaliseEstoqueResult>(), 'S'));
        }

        [Fact]
        public void Weighted_profit_with_no_sale_value_is_zero()
        {
            var lista = new List<ConsultaAnaliseEstoqueResult> { new() { Veiculo = "A", Lucro = 0m, PLucro = 0m, ValorVenda = 0m } };

            // With 'N', the weighted form, a total sale value of 0 must also yield 0.
            Assert.Equal(0m, new VeiAnaliseEstoqueVendasModulo().CalculaLucroVeiculos(lista, 'N'));
        }

        [Fact]
        public void Resale_vehicle_update_writes_the_new_colour()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiBolsaVeiculoModulo>(contexto.Contexto);

            modulo.AlteraRegistroVeiBolsaVeiculo(new BolsaVeiculoBaseModel { Empresa = 1, Placa = "ABC1234", Cor = "PRETO" }, 1, "ABC1234");

            // The last recorded command is split into its SQL and parameters, and must set COR to
            // "PRETO".
            var (_, sql, parametros) = contexto.Comandos.Last();
            Assert.Contains("COR = :Cor", sql);
            Assert.Equal("PRETO", parametros.GetType().GetProperty("Cor")?.GetValue(parametros));
        }

        [Fact]
        public void Stock_days_read_the_vehicle_of_the_given_company()
        {
            var contexto = ContextoGravado.Novo();
            // The run stops at the first Obter, so only the vehicle read is recorded, and it must
            // bind company 3.
            contexto.PararEm = "Obter";
            var modulo = ContextoGravado.Modulo<VeiVeiculoModulo>(contexto.Contexto);

            Assert.Throws<ContextoGravado.Parada>(() => modulo.CalculaDiasEstoque(3, 1, "V1", new DateTime(2024, 5, 1)));

            Assert.Contains("EMPRESA = :empresa", contexto.Sql[0]);
            Assert.Equal(3, contexto.Parametros[0].GetType().GetProperty("empresa")?.GetValue(contexto.Parametros[0]));
        }

        [Fact]
        public void Negotiation_vehicle_colour_is_joined_on_the_vehicle_company()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VeiVeiculoModulo>(contexto.Contexto);

            modulo.ProcurarVeiculoNegociacao(1, "V1");

            // The colour join must match on the vehicle's own company, not on a fixed or
            // caller-given one.
            Assert.Contains("VC.EMPRESA = V.EMPRESA", contexto.Sql.Single());
        }

        [Fact]
        public void Stored_photos_removed_by_the_user_are_marked_for_removal()
        {
            var foto = new byte[] { 1, 2, 3 };
            var contexto = ContextoGravado.Novo();
            contexto.Respostas[typeof(FotosVeiculoModel)] = new FotosVeiculoModel
            {
                Empresa = 1, Veiculo = "V1", FotoFrente = foto, FotoTraseira = foto, FotoLateral = foto, FotoInterna = foto, FotoDocumento = foto
            };
            var modulo = ContextoGravado.Modulo<VeiVeiculoModulo>(contexto.Contexto);

            // The stored record has all five photos while the request has none, so every
            // STATUS_FOTO column must be set to 'E', and FOTO_DOCUMENTO must also be written from
            // the request.
            modulo.SalvaFotosVeiculo(new FotosVeiculoModel { Empresa = 1, Veiculo = "V1" });

            foreach (var status in new[] { "FRENTE", "TRASEIRA", "LATERAL", "INTERNA", "DOCUMENTO" })
                Assert.Contains(contexto.Sql, s => s.Contains($"STATUS_FOTO_{status} = 'E'"));
            Assert.Contains(contexto.Sql, s => s.Contains("FOTO_DOCUMENTO = :FotoDocumento"));
        }
    }
}
