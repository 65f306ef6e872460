using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Profit indicator of the stock and sales analysis (CalculaLucroVeiculos): simple mode ('S')
    /// averages each vehicle's profit percentage, otherwise total profit over total sale value;
    /// a vehicle missing any of the three values counts as zero in all of them.
    /// </summary>
    public class AnaliseEstoqueLucroTests
    {
        private static List<ConsultaAnaliseEstoqueResult> Veiculos() => new()
        {
            new() { Veiculo = "A", Lucro = 1000m, PLucro = 10.5m, ValorVenda = 10000m },
            new() { Veiculo = "B", Lucro = 3010m, PLucro = 20m, ValorVenda = 15000m },
            // Percentage missing: profit and sale value are dropped with it.
            new() { Veiculo = "C", Lucro = 500m, PLucro = null, ValorVenda = 5000m }
        };

        [Fact]
        public void Simple_mode_averages_the_percentages_over_every_vehicle()
        {
            var lista = Veiculos();

            var percentual = new VeiAnaliseEstoqueVendasModulo().CalculaLucroVeiculos(lista, 'S');

            // (10.5 + 20 + 0) / 3 = 10.1666...
            Assert.Equal(10.17m, percentual);
            Assert.Equal(0m, lista[2].Lucro);
            Assert.Equal(0m, lista[2].PLucro);
            Assert.Equal(0m, lista[2].ValorVenda);
        }

        [Fact]
        public void Weighted_mode_divides_total_profit_by_total_sales()
        {
            // (1000 + 3010 + 0) / (10000 + 15000 + 0) * 100 = 16.04
            Assert.Equal(16.04m, new VeiAnaliseEstoqueVendasModulo().CalculaLucroVeiculos(Veiculos(), 'N'));
        }
    }
}
