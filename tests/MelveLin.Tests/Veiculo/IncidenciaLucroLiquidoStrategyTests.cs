using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies;
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies.Implementation;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Net profit incidence ("K") of the vehicle costing: sale minus historic cost, present value
    /// minus present cost, both scaled by the variable percentage unless it is the "absent" marker.
    /// </summary>
    public class IncidenciaLucroLiquidoStrategyTests
    {
        [Theory]
        [InlineData(10000, 8000, 9000, 8500, 30, 150, 600)]
        [InlineData(10000, 8000, 9000, 8500, -999999999, 500, 2000)]
        [InlineData(7000, 8000, 8000, 9000, 50, -500, -500)]
        public void CalculaIncidenciaSobreLucro(decimal venda, decimal custoHistorico, decimal valorPresente, decimal custoPresente,
                                               decimal percentual, decimal esperadoPI, decimal esperadoVenda)
        {
            IVeiculoIncidenciaCalculoStrategy estrategia = new VeiculoIncidenciaLucroLiquidoStrategy(new VeiculoIncidenciaLucroLiquidoData
            {
                ValorVenda = venda,
                CustoHistoricoCusteio = custoHistorico,
                ValorPresenteCusteio = valorPresente,
                CustoPresenteCusteio = custoPresente,
                PercentualVariavel = percentual
            });

            var (valorPI, valorVenda) = estrategia.Execute();

            Assert.Equal(esperadoPI, valorPI);
            Assert.Equal(esperadoVenda, valorVenda);
        }
    }
}
