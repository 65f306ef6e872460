/*
 * Each test runs the rebate incidence strategy against a fake shared module. The fake returns a
 * fixed amount and keeps the request it received. This lets each test check both halves of the
 * returned pair and the exact query the strategy built from its own data. The theory rows cover
 * plain scaling, the marker percentage that leaves the amount unscaled, and a negative rebate. A
 * separate test requires the module argument to be non-null.
 */
using System;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies;
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies.Implementation;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Rebate incidence ("8") of the vehicle costing: the amount comes from the shared vehicle
    /// module, is scaled by the variable percentage unless it is the "absent" marker, and the sale
    /// side is always zero.
    /// </summary>
    public class IncidenciaRebateStrategyTests
    {
        /// <summary>
        /// BuscaIncidencia stores its argument in Pedido and returns Valor. The date and
        /// present-value members hand back their input unchanged, so nothing but Valor and the
        /// percentage shapes the result.
        /// </summary>
        private sealed class ModuloFake : IVeiculoCompartilhadoModulo
        {
            public decimal Valor { get; init; }
            public BuscaIncidenciaData Pedido { get; private set; }
            public ParametroCompartilhado Parametro { get; set; }
            public DateTime BuscaReferencia(string pfVeiculo, string pfFormula, int pfEmpresa, int pfLinha, DateTime pfDataProcessamento) => pfDataProcessamento;
            public decimal BuscaIncidencia(BuscaIncidenciaData data) { Pedido = data; return Valor; }
            public decimal CalculaValorPresente(CalculaValorPresenteData data) => data.Valor;
        }

        /// <summary>
        /// The key fields are fixed here and repeated in the expected BuscaIncidenciaData below, so
        /// only the percentage varies between rows.
        /// </summary>
        private static VeiculoIncidenciaRebateStrategy Estrategia(decimal percentual) => new(new VeiculoIncidenciaRebateStrategyData
        {
            Empresa = 1,
            Revenda = 2,
            Veiculo = "V123",
            Formula = "F1",
            LinhaFormula = 7,
            ValorPercentualVariavel = percentual,
            DataProcessamento = new DateTime(2024, 5, 31)
        });

        /// <summary>
        /// Rows: 1000 at 30% gives 300; at -999999999 the 1000 passes through unscaled; -200 at 50%
        /// gives -100, keeping its sign.
        /// </summary>
        [Theory]
        [InlineData(1000, 30, 300)]
        [InlineData(1000, -999999999, 1000)]
        [InlineData(-200, 50, -100)]
        public void EscalaRebatePeloPercentualVariavel(decimal rebate, decimal percentual, decimal esperado)
        {
            var modulo = new ModuloFake { Valor = rebate };

            var (valorPI, valorVenda) = Estrategia(percentual).Execute(modulo);

            Assert.Equal(esperado, valorPI);
            Assert.Equal(0m, valorVenda);
            // The query must carry the strategy's vehicle, formula, company, resale, formula line,
            // percentage and date in that order, with false, an empty string and null in the last
            // three places.
            Assert.Equal(new BuscaIncidenciaData("V123", "F1", 1, 2, 7, percentual, new DateTime(2024, 5, 31), false, "", null), modulo.Pedido);
        }

        [Fact]
        public void ExigeModuloCompartilhado()
        {
            // A null module must throw ArgumentNullException rather than fail later inside the
            // call.
            Assert.Throws<ArgumentNullException>(() => Estrategia(10).Execute(null));
        }
    }
}
