using MelveLin.DTO.Models.Geral;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    // Price policy on a part: an individual policy value wins, promotions get no markup, and the ABC
    // percentage beats the warranty and public-price markups (the public one is a factor, not a percentage).
    public class PecPrecoPoliticaTests
    {
        [Fact]
        public void An_individualized_policy_returns_its_own_value_or_0_or_the_price_when_not_forced()
        {
            var modulo = new PecPrecoCustoModulo();
            var politica = new PoliticaPrecoModel { CodigoPolitica = 3, PercentualSobrePrecoPublico = 0.5 };

            Assert.Equal(80.0, modulo.CalculaPrecoPolitica(100, politica, "N", "P", 10, true, new PecItemEstoquePoliticaModel { ValorPolitica = 80 }));
            Assert.Equal(0.0, modulo.CalculaPrecoPolitica(100, politica, "N", "P", null, true, new PecItemEstoquePoliticaModel { ValorPolitica = 0 }));
            Assert.Equal(100.0, modulo.CalculaPrecoPolitica(100, politica, "N", "P", null, true, null, forcarPolitica: false));
        }

        [Theory]
        [InlineData("S", "P", null, "100.12")]   // promotion: truncated to 2 places, no markup
        [InlineData("N", "G", 10.0, "110.13")]   // ABC 10% of 100.12 = 10.012 -> 10.01, before the warranty markup
        [InlineData("N", "G", null, "105.13")]   // warranty 5% of 100.12 = 5.006 -> 5.01
        [InlineData("N", "P", null, "120.14")]   // public factor 0.2 of 100.12 = 20.024 -> 20.02
        public void The_markup_follows_promotion_ABC_warranty_and_public_in_that_order(string emPromocao, string valorizacao, double? pctAbc, string esperado)
        {
            var politica = new PoliticaPrecoModel { CodigoPolitica = 3, PercentualSobrePrecoGarantia = 5, PercentualSobrePrecoPublico = 0.2 };

            double preco = new PecPrecoCustoModulo().CalculaPrecoPolitica(100.129, politica, emPromocao, valorizacao, pctAbc);

            Assert.Equal(double.Parse(esperado, System.Globalization.CultureInfo.InvariantCulture), preco, 6);
        }

        [Fact]
        public void A_warranty_valuation_with_no_warranty_markup_keeps_the_price_and_ignores_the_public_factor()
        {
            var politica = new PoliticaPrecoModel { PercentualSobrePrecoGarantia = 0, PercentualSobrePrecoPublico = 0.2 };

            Assert.Equal(100.0, new PecPrecoCustoModulo().CalculaPrecoPolitica(100, politica, "N", "G", null), 6);
        }
    }
}
