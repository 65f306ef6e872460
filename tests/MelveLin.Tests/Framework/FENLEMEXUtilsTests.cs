/*
 * Tests FENLEMEXUtils helpers: month arithmetic on yyyyMM text, conversion between the Delphi
 * $00BBGGRR colour form and HTML #RRGGBB, a date range check, and the ToInt and Truncate string
 * extensions.
 */
using System;
using System.Globalization;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class FENLEMEXUtilsTests
    {
        [Theory]
        [InlineData("202412", 1, "202501")]
        [InlineData("202403", -3, "202312")]
        [InlineData("202401", 12, "202501")]
        public void SomaMesAnoMes_adds_months_to_a_year_month(string anoMes, int meses, string esperado)
        {
            // Months carry across years both ways: 202412 plus 1 gives 202501, and 202403 minus 3
            // gives 202312.
            Assert.Equal(esperado, FENLEMEXUtils.SomaMesAnoMes(anoMes, meses));
        }

        [Theory]
        [InlineData("$000000FF", "#FF0000")]
        [InlineData("$00FF8000", "#0080FF")]
        [InlineData("$0000FF00", "#00FF00")]
        public void Delphi_colours_swap_blue_and_red_both_ways(string delphi, string html)
        {
            Assert.Equal(html, FENLEMEXUtils.ConverterDelphiHexadecimal(delphi));
            // Rebuilds the Delphi text with a $00 prefix. This equals the input here, since every
            // case already starts with $00.
            Assert.Equal("$00" + delphi.Substring(3), FENLEMEXUtils.ConverterHexadecimalDelphi(html));
        }

        [Fact]
        public void ValidarIntervaloDatas_refuses_a_start_after_the_end()
        {
            // A start equal to the end is accepted. A start after the end, or a missing start,
            // throws.
            FENLEMEXUtils.ValidarIntervaloDatas(new DateTime(2024, 1, 1), new DateTime(2024, 1, 1));
            Assert.ThrowsAny<Exception>(() => FENLEMEXUtils.ValidarIntervaloDatas(new DateTime(2024, 1, 2), new DateTime(2024, 1, 1)));
            Assert.ThrowsAny<Exception>(() => FENLEMEXUtils.ValidarIntervaloDatas(null, new DateTime(2024, 1, 1)));
        }

        [Theory]
        [InlineData("42", 42)]
        [InlineData(" 7 ", 7)]
        [InlineData("", 0)]
        [InlineData(null, 0)]
        [InlineData("12.9", 12)]
        public void ToInt_reads_texts_and_takes_empty_as_zero(string texto, int esperado)
        {
            // The program's start makes pt-BR every thread's default culture, and a test that
            // starts it may run at the same time, so the cases are read in a fixed culture.
            var cultura = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Surrounding spaces are ignored, empty text and null give 0, and 12.9 loses its
                // fraction to give 12 rather than rounding up.
                Assert.Equal(esperado, texto.ToInt());
            }
            finally
            {
                CultureInfo.CurrentCulture = cultura;
            }
        }

        [Theory]
        [InlineData("abcdef", 3, "abc")]
        [InlineData("ab", 3, "ab")]
        [InlineData(null, 3, null)]
        public void Truncate_cuts_to_the_size(string texto, int tamanho, string esperado)
        {
            // Text at or under the size is returned unchanged, and null stays null.
            Assert.Equal(esperado, texto.Truncate(tamanho));
        }
    }
}
