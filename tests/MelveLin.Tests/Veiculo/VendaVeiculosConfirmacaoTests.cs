/*
 * Tests for the private sale-confirmation steps of VendaVeiculosApplicationModulo, reached by
 * reflection because they are not public. One test calls the brand-specific trade-in check
 * directly and reads the missing-field list it fills. The other test runs the proposal update and
 * then the trade-in title save on one recording context. It then checks that every bind in the
 * executed SQL has a matching property on that command's parameters object. The order matters only
 * because the asserted count of three covers the statements of both calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle sale confirmation (VendaVeiculosApplicationModulo): the Renault/Nissan trade-in
    /// checks, and the updates of the proposal and of its trade-in titles, read without a database.
    /// </summary>
    public class VendaVeiculosConfirmacaoTests
    {
        /// <summary>
        /// One set of flags finds both private static and private instance methods, so it serves
        /// the static check invoked with a null target and the instance updates invoked on the
        /// module.
        /// </summary>
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        [Fact]
        public void A_Renault_trade_in_with_year_and_Molicar_code_lacks_nothing_while_a_year_alone_lacks_the_code()
        {
            // Builds a minimal request that changes only the trade-in year and code, and runs the
            // check with the brand set to RENA.
            List<string> Faltas(int? ano, string molicar)
            {
                var model = new RequestConfimarVendaModel
                {
                    DadosAdicionais = new ConfirmarVendaDadosAdicionaisModel
                    {
                        Crm = new ConfimarVendaDadosCrmModel { FormaAquisicao = "1", AnoVeiculoTroca = ano, CodigoMolicarVeiculoTroca = molicar }
                    }
                };
                var args = new object[] { model, new GerRevendaDadosMarcaModel { Marca = "RENA" }, new List<string>() };
                typeof(VendaVeiculosApplicationModulo).GetMethod("OutrasValidacoesDrabetixRenault", Privado).Invoke(null, args);
                // The method adds to the list it is given, so the result is read back from the
                // same array slot after the call.
                return (List<string>)args[2];
            }

            Assert.Empty(Faltas(2019, "012345-6"));
            // A year without a code must add exactly one missing item.
            Assert.Equal(new[] { "Cód Molicar" }, Faltas(2019, null));
        }

        [Fact]
        public void A_sale_with_a_trade_in_title_binds_every_parameter_its_updates_name()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<VendaVeiculosApplicationModulo>(contexto.Contexto);

            // One payment carries a trade-in title, so the title save has a row to write.
            var model = new RequestConfimarVendaModel
            {
                Empresa = 1,
                Revenda = 2,
                Proposta = 300,
                Veiculo = new ConfimarVendaDadosVeiculoModel { CodigoTributacaoVeiculo = 7 },
                DadosAdicionais = new ConfirmarVendaDadosAdicionaisModel { OutrasInformacoes = new ConfimarVendaDadosOutrasInformacoesModel { DataSaidaNfe = DateTime.Today } },
                DadosNegociacao = new ConfirmarVendaDadosNegociacaoModel
                {
                    FormaPagamento = new ConfirmarVendaDadosFormaPagamentoModel
                    {
                        FormasPagamento = new[]
                        {
                            new ConfirmarVendaFormaPagamentoModel { NumeroPagamento = 2, Avaliacao = 9, UsadoCpTitulo = 4455, UsadoCpDuplicata = "1", UsadoCpCliente = 88, UsadoCpTipo = "DP" }
                        }
                    }
                }
            };

            typeof(VendaVeiculosApplicationModulo).GetMethod("AtualizarDadosProposta", Privado).Invoke(modulo, new object[] { model, null });
            // Runs on the same context as the proposal update, so Comandos holds the statements of
            // both calls.
            typeof(VendaVeiculosApplicationModulo).GetMethod("SalvarTituloVeiculoDadoTroca", Privado).Invoke(modulo, new object[] { model, 1, null });

            // Only Execute calls are kept, so reads made along the way do not count toward the
            // three statements.
            var comandos = contexto.Comandos.Where(c => c.Metodo == nameof(IMelveLinDbContext.Execute)).Select(c => (c.Sql, c.Parametros)).ToList();
            Assert.Equal(3, comandos.Count);
            foreach (var (sql, parametros) in comandos)
            {
                var nomes = parametros.GetType().GetProperties().Select(p => p.Name).ToList();
                foreach (Match nome in Regex.Matches(sql, @":(\w+)"))
                    Assert.Contains(nomes, p => string.Equals(p, nome.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
