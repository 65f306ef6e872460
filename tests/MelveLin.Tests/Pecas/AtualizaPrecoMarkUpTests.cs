/*
 * Checks price helpers as pure static functions. A markup is applied from the first matching
 * interval and then rounded up by the band that holds the price, and two parsers turn free-form
 * lists into groups and interval codes. Values travel as strings and are parsed with the invariant
 * culture, because decimal is not allowed as an attribute argument.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    public class AtualizaPrecoMarkUpTests
    {
        /// <summary>
        /// No band applies between 100 and 100.01, and prices below 10 fall outside both bands.
        /// </summary>
        private static readonly List<PecArredondamentoPrecoMarkupModel> Faixas = new()
        {
            new PecArredondamentoPrecoMarkupModel { valor1 = 10m, valor2 = 100m, arredondaPara = 0.50m },
            new PecArredondamentoPrecoMarkupModel { valor1 = 100.01m, valor2 = 1000m, arredondaPara = 5m },
        };

        [Theory]
        [InlineData("12.30", "12.50")]   // up to the next 0,50 in the 10..100 band
        [InlineData("12.50", "12.50")]   // already a multiple
        [InlineData("101.00", "105")]    // the 100..1000 band rounds to 5
        [InlineData("5.23", "5.23")]     // outside every band: unchanged
        public void Arredonda_rounds_up_to_the_step_of_the_band_holding_the_price(string preco, string esperado)
        {
            // Invariant parsing keeps the dot as the decimal separator whatever the machine's
            // culture.
            Assert.Equal(decimal.Parse(esperado, System.Globalization.CultureInfo.InvariantCulture),
                AtualizaPrecoMarkUpModulo.Arredonda(decimal.Parse(preco, System.Globalization.CultureInfo.InvariantCulture), Faixas));
        }

        [Theory]
        [InlineData('P', "50", "40", "55.00")]  // 10% over the public price 50 = 55, already a 0,50 multiple
        [InlineData('V', "50", "40", "44.00")]  // 10% over the cash price 40 = 44
        [InlineData('P', "0", "40", null)]      // zero base price: not adjusted
        [InlineData('P', "500", "40", null)]    // no interval holds the base price
        public void CalculaPrecoMarkup_applies_the_first_interval_that_holds_the_base_price(char precoBase, string publico, string aVista, string esperado)
        {
            // Both intervals cover 1 to 100, so the expected values prove the first one, at 10
            // percent, is used and the 50 percent one never is.
            var reajustes = new List<PecReajusteMarkupModel>
            {
                new PecReajusteMarkupModel { valor1 = 1m, valor2 = 100m, pctReajuste = 10m, precoBase = precoBase },
                new PecReajusteMarkupModel { valor1 = 1m, valor2 = 100m, pctReajuste = 50m, precoBase = precoBase },
            };
            var ic = System.Globalization.CultureInfo.InvariantCulture;

            decimal? novo = AtualizaPrecoMarkUpModulo.CalculaPrecoMarkup(decimal.Parse(publico, ic), decimal.Parse(aVista, ic), reajustes, Faixas);

            Assert.Equal(esperado == null ? (decimal?)null : decimal.Parse(esperado, ic), novo);
        }

        [Fact]
        public void LeGrupos_reads_marca_grupo_records_and_skips_non_numeric_and_repeated_ones()
        {
            var grupos = AtualizaPrecoMarkUpModulo.LeGrupos("VW-10 FORD-20;30,VW-10 XX-abc");

            // Space, semicolon and comma all separate records. "30" with no hyphen gives an empty
            // Marca, the repeated first record is dropped, and the record whose group is not
            // numeric is skipped.
            Assert.Equal(new[] { "VW:10", "FORD:20", ":30" }, grupos.Select(g => $"{g.Marca}:{g.Grupo}"));
        }

        [Fact]
        public void LeIntervalos_keeps_only_the_distinct_codes_before_the_hyphen()
        {
            // "3-De1a10" yields 3, the second 3 is dropped as a repeat, and "x" is skipped,
            // leaving 3, 7 and 9 in first-seen order.
            Assert.Equal(new[] { 3, 7, 9 }, AtualizaPrecoMarkUpModulo.LeIntervalos("3-De1a10,7;9 3 x"));
        }

        [Theory]
        [InlineData(null, null, "N", "N")]
        [InlineData("S", "S", "S", "S")]
        public void ValidaEstrategia_defaults_the_flags_to_N(string padraoOficina, string inativo, string padraoEsperado, string inativoEsperado)
        {
            var model = new PecEstrategiaExpedicaoWmsModel { DescEstrategia = "Expressa", PadraoOficina = padraoOficina, Inativo = inativo };

            // The model is changed in place: null flags become "N", while "S" is kept.
            PecEstrategiaExpedicaoWmsModulo.ValidaEstrategia(model);

            Assert.Equal(padraoEsperado, model.PadraoOficina);
            Assert.Equal(inativoEsperado, model.Inativo);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("  ")]
        public void ValidaEstrategia_requires_a_description(string descricao)
        {
            // ThrowsAny accepts any exception type for a null or blank description.
            Assert.ThrowsAny<System.Exception>(() =>
                PecEstrategiaExpedicaoWmsModulo.ValidaEstrategia(new PecEstrategiaExpedicaoWmsModel { DescEstrategia = descricao }));
        }
    }
}
